/*
 * Holds one ChargementOlive record as a flat set of settable properties with no behavior or
 * validation. IdLotOliveHuile has the same name and type as LotOliveHuile's id.
 * id_fournisseur_olive matches Fournisseur_Olive's id property by name and type.
 */
using System;

namespace NorvoRio.Domain.Models
{
    public class ChargementOlive
    {
        /// <summary>
        /// This is the only non-nullable value. Every other value type here is nullable, so an
        /// unset value stays null rather than defaulting to zero, false or DateTime.MinValue.
        /// </summary>
        public int IdChargementOlive { get; set; }
        public string NumQuitance { get; set; }
        public int? NumChargement { get; set; }
        public string Tracteur { get; set; }
        public string Chaffeur { get; set; }
        public string Recolteuse { get; set; }
        public string BlocAgricole { get; set; }
        public string VarieteOlive { get; set; }
        public double? PoidsEntree { get; set; }
        public DateTime? DateEntree { get; set; }
        public double? PoidsSortie { get; set; }
        public DateTime? DateSorite { get; set; }
        /// <summary>
        /// This is a nullable int with the same name as LotOliveHuile's non-nullable
        /// IdLotOliveHuile, so a record can carry no lot at all.
        /// </summary>
        public int? IdLotOliveHuile { get; set; }
        public string StatuOlive { get; set; }
        public double? PoidsNet { get; set; }
        public string Observation { get; set; }
        public int? DureeAvantExtraction { get; set; }
        public int? IdCampagne { get; set; }
        public string Campagne { get; set; }
        public int? IdPpc { get; set; }
        /// <summary>
        /// The Tag properties are bool?, so each can be true, false or unset.
        /// </summary>
        public bool? TagOliveExterne { get; set; }
        public double? SurfaceRecoltee { get; set; }
        public string Matricule { get; set; }
        public double? PrixUnitaireEntree { get; set; }
        public bool? TagLotParent { get; set; }
        public string EmplacementLotOlive { get; set; }
        public double? PrixUnitaireFinal { get; set; }
        public string FournisseurClientOlive { get; set; }
        public double? PoidsImpurete { get; set; }
        public string TypeProduit { get; set; }
        public double? CoutTransport { get; set; }
        public string Transporteur { get; set; }
        public double? PoidsNetRestant { get; set; }
        public double? PoidsOliveTraitee { get; set; }
        public string SourceLotOlive { get; set; }
        public string TypeEntreeLotOlive { get; set; }
        public string TypeEntreeShortLotOlive { get; set; }
        public bool? TagBonManuel { get; set; }
        /// <summary>
        /// The last three properties use snake_case, unlike the rest. This one matches
        /// Fournisseur_Olive.id_fournisseur_olive in name.
        /// </summary>
        public int? id_fournisseur_olive { get; set; }
        public bool? tag_comptabilise { get; set; }
        /// <summary>
        /// This has the same nullable double type as the montantPaye argument of
        /// IChargementOliveRepository.SetTicketStatusCounted.
        /// </summary>
        public double? montant_paye { get; set; }
    }
}
