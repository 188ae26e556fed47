/*
 * An employee with a name, tied to a site by SiteId.
 */
namespace OilMill_CashBox_Backend.Sites.Domain.Models
{
    public class Employee
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int SiteId { get; set; }
    }
}
