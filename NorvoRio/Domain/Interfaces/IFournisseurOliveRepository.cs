/*
 * Declares lookup by integer id and an update that returns a Fournisseur_Olive.
 */
using NorvoRio.Domain.Models;

namespace NorvoRio.Domain.Interfaces
{
    public interface IFournisseurOliveRepository
    {
        Fournisseur_Olive GetById(int id);
        Fournisseur_Olive Update(Fournisseur_Olive fournisseur);
    }
}
