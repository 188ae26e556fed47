/*
 * Serves authenticated HTTP endpoints for creating, updating, listing and reading users and for
 * granting or denying their permissions. Each action reads the caller's identity from claims
 * (UserId, SiteId, Site and role). Admin callers are limited to users of their own site through
 * IsOutsideCallersSite, while SuperAdmin callers may act across sites. Storage and role lookup go
 * to the injected user and role services, and AutoMapper converts between request models, domain
 * users and UserVM responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using OilMill_CashBox_Backend.Auth.API.CreationModels;
using OilMill_CashBox_Backend.Auth.API.ViewModels;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;

namespace OilMill_CashBox_Backend.Auth.API.Controllers
{
    [ApiController]
    [Authorize]
    [Route("api/[controller]")]
    public class UsersController : ControllerBase
    {
        private readonly IRolesService _rolesService;
        private readonly IUsersService _usersService;
        private readonly IMapper _mapper;

        public UsersController(IUsersService usersService, IMapper mapper, IRolesService rolesService)
        {
            _usersService = usersService;
            _mapper = mapper;
            _rolesService = rolesService;
        }

        [HttpPost]
        [Authorize(Roles = "SuperAdmin, Admin")]
        public async Task<IActionResult> CreateUser([FromBody] UserRegistrationModel userRegistrationModel)
        {
            if (!ModelState.IsValid) return BadRequest("Invalid data");

            var user = _mapper.Map<Domain.Models.User>(userRegistrationModel);

            // A SuperAdmin keeps the Site and SiteId mapped from the request body. Any other
            // caller has them overwritten from its own claims, so an Admin can create users only
            // in its own site.
            var isSuperAdmin = User.Claims.Any(c => c.Type == ClaimTypes.Role && c.Value == "SuperAdmin");

            if (!isSuperAdmin)
            {
                // Throws if the SiteId claim is missing or not an integer; a claim value of "3"
                // yields 3.
                var SiteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);
                var Site = User.Claims.First(c => c.Type == "Site").Value;

                user.Site = Site;
                user.SiteId = SiteId;
            }

            var result = await _usersService.Create(user);

            if (result.Succeeded)
                return Ok(_mapper.Map<UserVM>(_usersService.GetByUsername(user.UserName)));

            return BadRequest(result.Errors);
        }

        [Authorize(Roles = "SuperAdmin, Admin")]
        [HttpPut("{id}/admin")]
        public async Task<IActionResult> UpdateUserByAdmin([FromBody] UserAdminUpdateModel userAdminParams)
        {
            if (!ModelState.IsValid) return BadRequest("Invalid data");

            var userId = User.Claims.First(c => c.Type == "UserId").Value;
            var isAdmin = User.Claims.Any(c => c.Type == ClaimTypes.Role && (c.Value == "SuperAdmin" || c.Value == "Admin"));

            var user = _usersService.GetById(userAdminParams.Id);

            // Because && binds tighter than ||, this rejects the request when the target is
            // missing, when a non-admin caller targets another id, or when the target lies outside
            // the caller's site.
            if (user is null || !isAdmin && userId != userAdminParams.Id || IsOutsideCallersSite(user)) return BadRequest("Unauthorized");

            // The Id from the body, not the route id, selects the user to update.
            var result = await _usersService.Update(userAdminParams.Id, _mapper.Map<Domain.Models.User>(userAdminParams), userAdminParams.Password);

            if (result.Succeeded)
                return Ok(result);

            return BadRequest(result.Errors);
        }

        [HttpPut("{id}")]
        public async Task<IActionResult> UpdateUser([FromBody] UserUpdateModel userParams)
        {
            if (!ModelState.IsValid) return BadRequest("Invalid data");

            var userId = User.Claims.First(c => c.Type == "UserId").Value;
            var isAdmin = User.Claims.Any(c => c.Type == ClaimTypes.Role && (c.Value == "SuperAdmin" || c.Value == "Admin"));

            var user = _usersService.GetById(userParams.Id);

            if (user is null || !isAdmin && userId != userParams.Id || IsOutsideCallersSite(user)) return BadRequest("Unauthorized");

            var userModel = _mapper.Map<Domain.Models.User>(userParams);
            // Copies the stored UserName onto the mapped model, so this update keeps the existing
            // username whatever the mapper produced.
            userModel.UserName = user.UserName;

            var result = await _usersService.Update(userParams.Id, userModel);

            if (result.Succeeded)
                return Ok(result);

            return BadRequest(result.Errors);
        }

        [Route("userinfo")]
        [HttpGet]
        public IActionResult UserInfo()
        {
            // Uses the caller's own id from the UserId claim; First throws if that claim is
            // absent.
            var currentUserId = User.Claims.First(c => c.Type == "UserId").Value;

            var user = _usersService.GetById(currentUserId);

            if (user is null) return BadRequest("User not found");

            var vm = _mapper.Map<UserVM>(user);

            // Roles are set from the roles service after mapping and replace whatever the map put
            // in vm.Roles.
            var roles = _rolesService.GetUserRoles(user);

            vm.Roles = roles.ToArray();

            return Ok(vm);
        }

        [Route("{userId}")]
        [HttpGet]
        public IActionResult GetUser([FromRoute] string userId)
        {
            var user = _usersService.GetById(userId);

            // A missing user yields 400, not 404.
            if (user is null) return BadRequest("User not found");

            var vm = _mapper.Map<UserVM>(user);

            var roles = _rolesService.GetUserRoles(user);

            vm.Roles = roles.ToArray();

            return Ok(vm);
        }

        [Authorize(Roles = "SuperAdmin, Admin")]
        [HttpGet]
        public IActionResult GetUsers([FromQuery] int? site)
        {
            var isSuperAdmin = User.Claims.Any(c => c.Type == ClaimTypes.Role && c.Value == "SuperAdmin");
            IEnumerable<Domain.Models.User> users;
            if (isSuperAdmin)
            {
                // A SuperAdmin may filter by the optional site query: ?site=2 calls
                // GetSiteUsers(2), and with no query it gets every user. Other callers always get
                // their own site, and the query is ignored.
                users = site.HasValue ? _usersService.GetSiteUsers(site.Value) : _usersService.GetAll();
            }
            else
            {
                var SiteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);
                users = _usersService.GetSiteUsers(SiteId);
            }

            var userId = User.Claims.First(c => c.Type == "UserId").Value;

            // Leaves the caller out of its own listing by comparing ids.
            users = users.Where(u => u.Id != userId);

            return Ok(_mapper.Map<IEnumerable<UserVM>>(users));
        }

        [Authorize(Roles = "SuperAdmin,Admin")]
        [HttpPost("{id}/GrantPermission/{permissionId}")]
        public IActionResult GrantPermission([FromRoute] string id, int permissionId)
        {
            // The site check runs before the grant; a non-SuperAdmin caller gets 400 Unauthorized
            // when the target is missing or belongs to another site.
            if (IsOutsideCallersSite(_usersService.GetById(id))) return BadRequest("Unauthorized");

            _usersService.GrantUserPermission(id, permissionId);
            return Ok();
        }

        [Authorize(Roles = "SuperAdmin,Admin")]
        [HttpPost("{id}/GrantAllPermissions")]
        public async Task<IActionResult> GrantAllPermission([FromRoute] string id)
        {
            if (IsOutsideCallersSite(_usersService.GetById(id))) return BadRequest("Unauthorized");

            _usersService.GrantAllPermissions(id);
            return Ok();
        }

        [Authorize(Roles = "SuperAdmin,Admin")]
        [HttpDelete("{id}/DenyPermission/{permissionId}")]
        public IActionResult DenyPermission([FromRoute] string id, [FromRoute] int permissionId)
        {
            // The same site check as for granting runs before the permission is removed.
            if (IsOutsideCallersSite(_usersService.GetById(id))) return BadRequest("Unauthorized");

            _usersService.DenyUserPermission(id, permissionId);
            return Ok();
        }

        /// <summary>
        /// Returns true when the caller is not a SuperAdmin and the user's SiteId differs from the
        /// caller's SiteId claim. A null user gives a null SiteId that never equals the claim, so
        /// it counts as outside. The SiteId claim is read even for a SuperAdmin, and First throws
        /// if it is missing.
        /// </summary>
        private bool IsOutsideCallersSite(Domain.Models.User user)
        {
            var isSuperAdmin = User.Claims.Any(c => c.Type == ClaimTypes.Role && c.Value == "SuperAdmin");
            var siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            return !isSuperAdmin && user?.SiteId != siteId;
        }
    }
}
