/*
 * Holds one LotOliveHuile record as a flat set of settable properties with no behavior or
 * validation. Apart from IdLotOliveHuile, every value-type property is nullable. NumLot,
 * NumQuitance and StatuHuile share names and types with the criteria in LotOliveHuileFilter.
 */
using System;

namespace NorvoRio.Domain.Models
{
    public class LotOliveHuile
    {
        /// <summary>
        /// This is the only non-nullable value, while ChargementOlive holds a nullable int under
        /// the same name.
        /// </summary>
        public int IdLotOliveHuile { get; set; }
        public int? NumLot { get; set; }
        public string NumQuitance { get; set; }
        public double? PoidsNetOlive { get; set; }
        public DateTime? DateTruturation { get; set; }
        public double? Temperature { get; set; }
        public double? Ph { get; set; }
        public double? Acidite { get; set; }
        public double? K232 { get; set; }
        public double? K270 { get; set; }
        public double? DeltaK { get; set; }
        public double? IndicePeroxide { get; set; }
        public double? PoidsNetHuile { get; set; }
        public double? PoidsMargine { get; set; }
        public double? PoidsNoyau { get; set; }
        public double? PoidsPate { get; set; }
        public double? PoidsFeuilleDechet { get; set; }
        public string StatuHuile { get; set; }
        public string ObservationHuile { get; set; }
        /// <summary>
        /// These tags are int?, not bool? like the tags in ChargementOlive, so any integer or null
        /// can be stored.
        /// </summary>
        public int? TagGraissageLubrification { get; set; }
        public int? TagChangementEau { get; set; }
        public string NumerosCiternesStock { get; set; }
        public int? IdCampagne { get; set; }
        public string Campagne { get; set; }
        public DateTime? DateFinTrituration { get; set; }
        public int? DureeExtractionHuile { get; set; }
        public string QualiteHuile { get; set; }
        /// <summary>
        /// The unit cost and total cost are stored independently, and nothing here keeps the total
        /// in step with the unit cost.
        /// </summary>
        public double? CoutUnitaireHuile { get; set; }
        public double? CoutTotalHuile { get; set; }
        public int? NumBroyeur { get; set; }
        /// <summary>
        /// Start and end times and the matching Temps values are independent settable properties.
        /// Nothing here computes a duration from a pair, so callers keep them consistent.
        /// </summary>
        public DateTime? HrDebutBroyage { get; set; }
        public DateTime? HrFinBroyage { get; set; }
        public int? TempsBroyage { get; set; }
        public double? VitesseVis { get; set; }
        /// <summary>
        /// Each Debut/Fin meter reading pair is two independent doubles, and nothing here computes
        /// the difference between them.
        /// </summary>
        public double? CompteurEauDebutBroyage { get; set; }
        public double? CompteurEauFinBroyage { get; set; }
        public DateTime? HrDebutMalaxage { get; set; }
        public DateTime? HrFinMalaxage { get; set; }
        public int? TempsMalaxage { get; set; }
        public int? TempsSejour { get; set; }
        public double? TemperatureMalaxage { get; set; }
        public double? CompteurEauDebutMalaxage { get; set; }
        public double? CompteurEauFinMalaxage { get; set; }
        public double? DebitPompePatte { get; set; }
        public DateTime? HrDebutDecontation { get; set; }
        public DateTime? HrFinDecontation { get; set; }
        public int? TempsDecantation { get; set; }
        public double? TemperatureEauPompePatte { get; set; }
        public double? CompteurEauDebutPompePatte { get; set; }
        public double? CompteurEauFinPompePatte { get; set; }
        public double? CompteurEauDebutNettoyage { get; set; }
        public double? CompteurEauFinNettoyage { get; set; }
        public DateTime? HrDebutSeparation { get; set; }
        public DateTime? HrFinSeparation { get; set; }
        public int? TempsSeparation { get; set; }
        /// <summary>
        /// This is a separate nullable double next to PoidsNetHuile, and the class does not relate
        /// the two.
        /// </summary>
        public double? QteHuileProduite { get; set; }
        public double? CompteurEauDebutSeparation { get; set; }
        public double? CompteurEauFinSeparation { get; set; }
    }

}
