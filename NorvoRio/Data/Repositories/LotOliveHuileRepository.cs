/*
 * Reads oil production lots and moves them through the extraction stages. GetAll filters in the
 * database, leaving out lots whose status is "Extrait", then sorts by a named property via
 * reflection and pages in memory. Update loads the stored lot and copies only the fields of the
 * stage named by the incoming lot's status. Once every required field of that stage is non-null,
 * it moves the stored status on: Broyage to Malaxage, Malaxage to Décantation, Décantation to
 * Séparation, and Séparation to Fin séparation.
 */
using NorvoRio.Data.Context;
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorvoRio.Data.Repositories
{
    public class LotOliveHuileRepository : ILotOliveHuileRepository
    {
        private readonly NorvoRioContext _ctx;
        public LotOliveHuileRepository(NorvoRioContext ctx)
        {
            _ctx = ctx;
        }

        public IEnumerable<Domain.Models.LotOliveHuile> GetAll(LotOliveHuileFilter filter, out int count)
        {
            // Lots whose trimmed status is "Extrait" are always excluded. The other criteria are
            // skipped when null or empty. The status and receipt criteria must match exactly, with
            // no trimming.
            var queryResult = _ctx.LotOliveHuiles.Where(l => l.StatuHuile.Trim() != "Extrait" && (!filter.NumLot.HasValue || l.NumLot == filter.NumLot.Value)
            && (string.IsNullOrEmpty(filter.StatuHuile) || l.StatuHuile == filter.StatuHuile)
            && (string.IsNullOrEmpty(filter.NumQuitance) || l.NumQuitance == filter.NumQuitance)).AsEnumerable();

            // Counted before paging, so count is the total across all pages.
            count = queryResult.Count();

            // Only "asc" sorts ascending; any other value, including null, sorts descending.
            if (filter.SortDirection == "asc")
            {
                queryResult = queryResult.OrderBy(x => GetPropertyValue(x, filter.SortColumn));
            }
            else
            {
                queryResult = queryResult.OrderByDescending(x => GetPropertyValue(x, filter.SortColumn));
            }
            // Page is 1-based: page 2 with page size 10 skips 10 rows and takes the next 10.
            queryResult = queryResult.Skip((filter.Page - 1) * filter.PageSize).Take(filter.PageSize);
            return queryResult;
        }


        public Domain.Models.LotOliveHuile GetById(int id)
        {
            // Null when no lot has this id.
            return _ctx.LotOliveHuiles.Where(ot => ot.IdLotOliveHuile == id)
                .FirstOrDefault();
        }

        public Domain.Models.LotOliveHuile Update(Domain.Models.LotOliveHuile lot)
        {
            // Find returns null for an unknown id, and null is returned.
            var lotToUpdate = _ctx.LotOliveHuiles.Find(lot.IdLotOliveHuile);
            if (lotToUpdate == null)
                return null;
            // The branch follows the incoming lot's trimmed status, not the stored one, and that
            // status must be non-null. A status that matches no case copies nothing, so the stored
            // lot is saved unchanged and returned.
            switch (lot.StatuHuile.Trim())
            {
                // A lot still marked as in extraction is handled as the grinding stage.
                case "En Cours d'extraction":
                case "Broyage":
                    {
                        lotToUpdate.NumBroyeur = lot.NumBroyeur;
                        lotToUpdate.HrDebutBroyage = lot.HrDebutBroyage;
                        lotToUpdate.HrFinBroyage = lot.HrFinBroyage;
                        lotToUpdate.TempsBroyage = lot.TempsBroyage;
                        lotToUpdate.VitesseVis = lot.VitesseVis;
                        lotToUpdate.CompteurEauDebutBroyage = lot.CompteurEauDebutBroyage;
                        lotToUpdate.CompteurEauFinBroyage = lot.CompteurEauFinBroyage;

                        // TempsBroyage is copied but is not required. Until all six required
                        // fields are set, the stored status keeps its current value, so partial
                        // stage data can be saved over several calls.
                        lotToUpdate.StatuHuile = (lotToUpdate.NumBroyeur != null && lotToUpdate.HrDebutBroyage != null && lotToUpdate.HrFinBroyage != null
                            && lotToUpdate.VitesseVis != null && lotToUpdate.CompteurEauDebutBroyage != null && lotToUpdate.CompteurEauFinBroyage != null) ? "Malaxage" : lotToUpdate.StatuHuile;
                    }
                    break;
                case "Malaxage":
                    {
                        lotToUpdate.HrDebutMalaxage = lot.HrDebutMalaxage;
                        lotToUpdate.HrFinMalaxage = lot.HrFinMalaxage;
                        lotToUpdate.TempsMalaxage = lot.TempsMalaxage;
                        lotToUpdate.TempsSejour = lot.TempsSejour;
                        lotToUpdate.TemperatureMalaxage = lot.TemperatureMalaxage;
                        lotToUpdate.CompteurEauDebutMalaxage = lot.CompteurEauDebutMalaxage;
                        lotToUpdate.CompteurEauFinMalaxage = lot.CompteurEauFinMalaxage;

                        // TempsMalaxage is copied but not required, while the residence time
                        // TempsSejour is required.
                        lotToUpdate.StatuHuile = (lotToUpdate.HrDebutMalaxage != null && lotToUpdate.HrFinMalaxage != null
                            && lotToUpdate.TempsSejour != null && lotToUpdate.TemperatureMalaxage != null && lotToUpdate.CompteurEauDebutMalaxage != null && lotToUpdate.CompteurEauFinMalaxage != null) ? "Décantation" : lotToUpdate.StatuHuile;
                    }
                    break;
                case "Décantation":
                    {
                        lotToUpdate.DebitPompePatte = lot.DebitPompePatte;
                        lotToUpdate.HrDebutDecontation = lot.HrDebutDecontation;
                        lotToUpdate.HrFinDecontation = lot.HrFinDecontation;
                        lotToUpdate.TempsDecantation = lot.TempsDecantation;
                        lotToUpdate.TemperatureEauPompePatte = lot.TemperatureEauPompePatte;
                        lotToUpdate.CompteurEauDebutPompePatte = lot.CompteurEauDebutPompePatte;
                        lotToUpdate.CompteurEauFinPompePatte = lot.CompteurEauFinPompePatte;
                        lotToUpdate.CompteurEauDebutNettoyage = lot.CompteurEauDebutNettoyage;
                        lotToUpdate.CompteurEauFinNettoyage = lot.CompteurEauFinNettoyage;

                        // Eight fields are required at this stage; TempsDecantation is copied but
                        // not checked.
                        lotToUpdate.StatuHuile = (lotToUpdate.DebitPompePatte != null && lotToUpdate.HrDebutDecontation != null
                            && lotToUpdate.HrFinDecontation != null && lotToUpdate.TemperatureEauPompePatte != null && lotToUpdate.CompteurEauDebutPompePatte != null && lotToUpdate.CompteurEauFinPompePatte != null && lotToUpdate.CompteurEauDebutNettoyage != null && lotToUpdate.CompteurEauFinNettoyage != null) ? "Séparation" : lotToUpdate.StatuHuile;
                    }
                    break;
                case "Séparation":
                    {
                        lotToUpdate.HrDebutSeparation = lot.HrDebutSeparation;
                        lotToUpdate.HrFinSeparation = lot.HrFinSeparation;
                        lotToUpdate.TempsSeparation = lot.TempsSeparation;
                        lotToUpdate.QteHuileProduite = lot.QteHuileProduite;
                        lotToUpdate.CompteurEauDebutSeparation = lot.CompteurEauDebutSeparation;
                        lotToUpdate.CompteurEauFinSeparation = lot.CompteurEauFinSeparation;

                        // TempsSeparation is not required. "Fin séparation" matches no case, so a
                        // later call whose incoming status is "Fin séparation" leaves the lot's
                        // fields unchanged.
                        lotToUpdate.StatuHuile = (lotToUpdate.HrDebutSeparation != null && lotToUpdate.HrFinSeparation != null
                            && lotToUpdate.QteHuileProduite != null && lotToUpdate.CompteurEauDebutSeparation != null && lotToUpdate.CompteurEauFinSeparation != null) ? "Fin séparation" : lotToUpdate.StatuHuile;
                    }
                    break;
            }
            // One SaveChanges stores both the copied fields and any status change.
            _ctx.SaveChanges();
            return lotToUpdate;
        }

        private static object GetPropertyValue(object obj, string property)
        {
            return obj.GetType().GetProperty(property).GetValue(obj, null);
        }
    }
}
