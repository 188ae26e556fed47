/*
 * An employee as the API returns it: id, name and site id.
 */
namespace OilMill_CashBox_Backend.Sites.API.ViewModels
{
    public class EmployeeVM
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int SiteId { get; set; }
    }
}
