/*
 * Contract for creating, listing and renaming roles and for moving a user into or out of a role;
 * the implementation pairs each membership change with granting or revoking that role's
 * permissions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using OilMill_CashBox_Backend.Auth.Domain.Models;

namespace OilMill_CashBox_Backend.Auth.Application.Interfaces
{
    public interface IRolesService
    {
        IdentityResult CreateRole(string name);
        string[] GetUserRoles(User user);
        void AddUserToRole(User user, string role);
        void ExcludeUserOfRole(User user, string role);

        IList<IdentityRole> GetRoles();

        Task UpdateRole(IdentityRole role);
    }
}
