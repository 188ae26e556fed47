/*
 * Identity user extended with names, site name and id, occupation and address; everything else
 * comes from IdentityUser.
 */
using Microsoft.AspNetCore.Identity;

namespace OilMill_CashBox_Backend.Auth.Domain.Models
{
    public class User : IdentityUser
    {
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Site { get; set; }
        public int SiteId { get; set; }
        public string Occupation { get; set; }
        public string Address { get; set; }
    }
}
