/*
 * Fields for updating the user picked out by Id. The model carries no username or password; the
 * admin variant adds those on top.
 */
namespace OilMill_CashBox_Backend.Auth.API.CreationModels
{
    public class UserUpdateModel
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string PhoneNumber { get; set; }
        public string Occupation { get; set; }
        public string Address { get; set; }
        public string Site { get; set; }
        public int SiteId { get; set; }
    }
}
