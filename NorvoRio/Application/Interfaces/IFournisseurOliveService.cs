/*
 * Declares one operation that updates an olive supplier record and returns the result.
 */
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Models;

namespace NorvoRio.Application.Interfaces
{
    public interface IFournisseurOliveService
    {
        Fournisseur_Olive UpdateFromCB(Fournisseur_Olive fournisseur);
    }
}
