/*
 * Enum of resource kinds.
 */
namespace OilMill_CashBox_Backend.Sites.Domain.Models
{
    public enum ResourceType
    {
        /// <summary>
        /// Numbering starts at 1, so default(ResourceType), which is 0, matches no named member.
        /// </summary>
        Man = 1,
        Women = 2
    }
}
