/*
 * Event carrying a new site's id and name, plus the names, email and phone that the auth handler
 * turns into that site's Admin user.
 */
using OilMill_CashBox_Backend.Core.Events;

namespace OilMill_CashBox_Backend.Sites.Domain.Events
{
    public class SiteCreatedEvent : Event
    {
        public int SiteId { get; set; }
        public string Site { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
