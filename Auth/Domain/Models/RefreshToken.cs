/*
 * A refresh token tied to one user and one connection, with an expiry and a used flag.
 */
using System;

namespace OilMill_CashBox_Backend.Auth.Domain.Models
{
    public class RefreshToken
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string ConnectionId { get; set; }
        public DateTime ExpirationDate { get; set; }
        public bool Used { get; set; }
    }
}
