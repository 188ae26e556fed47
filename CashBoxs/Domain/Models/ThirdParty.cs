/*
 * Third party entity of Supplier or Partner type with contact, bank and tax details, a running
 * Balance, a site and its operations.
 */
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class ThirdParty
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ThirdPartyType Type { get; set; }
        public string Adress { get; set; }
        public string GsmNumber { get; set; }
        public string PhoneNumber { get; set; }
        public string BankDetails { get; set; }
        public string TaxDetails { get; set; }
        public double Balance { get; set; }
        public int SiteId { get; set; }
        public string CinNumber { get; set; }
        /// <summary>
        /// IsOliveSupplier is a flag separate from Type, so a Supplier and a Partner can each have
        /// it set or unset.
        /// </summary>
        public bool IsOliveSupplier { get; set; }
        public int IdFromAM { get; set; }
        public string codeComptableOliveSupplier { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// A nullable bool, allowing an unknown state besides true and false.
        /// </summary>
        public bool? IsAgriCertified { get; set; }
        public ICollection<Operation> Operations { get; set; }
    }
}
