/*
 * Maps a department, which belongs to exactly one site and one department head.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace OilMill_CashBox_Backend.Sites.Domain.Models
{
    public class Department
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Ties this key to the DepartmentHead navigation property; because it is a non-nullable
        /// int, every department needs a head id.
        /// </summary>
        [ForeignKey("DepartmentHead")]
        public int DepartmentHeadId { get; set; }
        public DepartmentHead DepartmentHead { get; set; }
        [ForeignKey("Site")]
        public int SiteId { get; set; }
        public Site Site { get; set; }
    }
}
