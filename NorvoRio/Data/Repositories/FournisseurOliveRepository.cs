using NorvoRio.Data.Context;
using NorvoRio.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace NorvoRio.Data.Repositories
{
    /// <summary>
    /// Repository for olive suppliers, reading without tracking and saving whole-entity updates.
    /// </summary>
    public class FournisseurOliveRepository : IFournisseurOliveRepository
    {
        private readonly NorvoRioContext _ctx;
        public FournisseurOliveRepository(NorvoRioContext ctx)
        {
            _ctx = ctx;
        }

        public Domain.Models.Fournisseur_Olive GetById(int id)
        {
            // Null when the id does not exist; AsNoTracking lets the returned object be
            // attached later by Update without a tracking conflict.
            return _ctx.Fournisseur_Olives.AsNoTracking()
                .FirstOrDefault(fo => fo.id_fournisseur_olive == id);
        }
        public Domain.Models.Fournisseur_Olive Update(Domain.Models.Fournisseur_Olive fournisseur)
        {
            // Update marks every column as modified, so fields left unset on the passed object are
            // written too.
            _ctx.Attach(fournisseur);
            _ctx.Fournisseur_Olives.Update(fournisseur);
            _ctx.SaveChanges();
            return fournisseur;
        }
    }
}
