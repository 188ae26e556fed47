/*
 * Updates an olive supplier while keeping its stored active flag, by first reading the stored
 * record with the same id.
 */
using NorvoRio.Application.Interfaces;
using NorvoRio.Domain.Interfaces;
using NorvoRio.Domain.Models;

namespace NorvoRio.Application.Services
{
    public class FournisseurOliveService : IFournisseurOliveService
    {
        private readonly IFournisseurOliveRepository _fournisseurOliveRepository;
        public FournisseurOliveService(IFournisseurOliveRepository fournisseurOliveRepository)
        {
            _fournisseurOliveRepository = fournisseurOliveRepository;
        }

        public Fournisseur_Olive UpdateFromCB(Fournisseur_Olive fournisseur)
        {
            Fournisseur_Olive fournisseurFrom = _fournisseurOliveRepository.GetById(fournisseur.id_fournisseur_olive);
            if (fournisseurFrom != null)
            {
                // The active flag sent by the caller is always replaced by the stored one, so this
                // update cannot change it.
                fournisseur.tag_actif = fournisseurFrom.tag_actif;
                return _fournisseurOliveRepository.Update(fournisseur);
            }
            else
            {
                // An id with no stored supplier yields null, and nothing is written.
                return null;
            }
        }
    }
}
