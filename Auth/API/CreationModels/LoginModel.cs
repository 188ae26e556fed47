/*
 * Request body for login: a username and a password.
 */
namespace OilMill_CashBox_Backend.Auth.API.CreationModels
{
    public class LoginModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
