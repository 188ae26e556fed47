/*
 * Contract for user sign-in, lookup, creation, update and deletion, plus refresh-token storage and
 * per-user permission grants. Several members are synchronous even where the implementation wraps
 * async Identity calls.
 */
using OilMill_CashBox_Backend.Core.Bus;
using System.Collections.Generic;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using OilMill_CashBox_Backend.Auth.Data.Interfaces;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;

namespace OilMill_CashBox_Backend.Auth.Application.Interfaces
{
    public interface IUsersService
    {
        User Authenticate(string username, string password);
        IEnumerable<User> GetAll();

        IEnumerable<User> GetSiteUsers(int siteId);
        User GetById(string id);
        User GetByUsername(string username);
        Task<IdentityResult> Create(User user);
        /// <summary>
        /// The password is optional; when it is null or empty, the implementation leaves the stored
        /// hash as it is.
        /// </summary>
        Task<IdentityResult> Update(string id, User user, string password = null);

        void Delete(string id);

        /// <summary>
        /// Takes the new token together with the one it replaces, and both go straight to the
        /// repository.
        /// </summary>
        void SaveRefreshToken(RefreshToken refreshToken, RefreshToken old);
        RefreshToken GetLastRefreshToken(string userId, string connectionId);

        Task<IdentityResult> UpdatePassword(string userId, string old, string newPassword);

        void GrantUserPermission(string id, int permissionId);
        void DenyUserPermission(string id, int permissionId);
        void GrantAllPermissions(string id);
    }
}
