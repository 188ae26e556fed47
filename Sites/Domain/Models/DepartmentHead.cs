/*
 * A department head with only an id and a name.
 */
namespace OilMill_CashBox_Backend.Sites.Domain.Models
{
    public class DepartmentHead
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
