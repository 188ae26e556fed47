/*
 * The user update fields, plus a username and a password.
 */
namespace OilMill_CashBox_Backend.Auth.API.CreationModels
{
    public class UserAdminUpdateModel : UserUpdateModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
