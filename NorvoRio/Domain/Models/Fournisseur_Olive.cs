/*
 * Holds one Fournisseur_Olive record as snake_case settable properties. Most are strings, with an
 * integer id_fournisseur_olive and no behavior.
 */
namespace NorvoRio.Domain.Models
{
    public class Fournisseur_Olive
    {
        public int id_fournisseur_olive { get; set; }
        public string nom_fournisseur_olive { get; set; }
        public string adresse_fournisseur_olive { get; set; }
        public string code_comptable_fournisseur_olive { get; set; }
        public string tel_fournisseur_olive { get; set; }
        /// <summary>
        /// Unlike in ChargementOlive, these value types are non-nullable. When unset, tag_actif
        /// defaults to false and siteId_huilerie to zero.
        /// </summary>
        public bool tag_actif { get; set; }
        public string code_tva_fournisseur_olive { get; set; }
        public string num_cin_fournisseur_olive { get; set; }
        public int siteId_huilerie { get; set; }
        public string mail_fournisseur_olive { get; set; }
        public string num_carte_fournisseur_olive { get; set; }
    }
}
