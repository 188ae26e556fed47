/*
 * Issues a signed JWT on login. The posted username and password go to the users service, and a
 * null user ends in a 401. Otherwise the user's id, name, site id and site name, plus one role
 * claim per role from the roles service, are signed with HMAC-SHA256 using Jwt:Key. The token is
 * given a lifetime of Jwt:ExpirationHours, and the startup code checks incoming tokens against the
 * same key.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using OilMill_CashBox_Backend.Auth.API.CreationModels;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;

namespace OilMill_CashBox_Backend.Auth.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class AuthController : ControllerBase
    {
        private readonly IUsersService _usersService;
        private readonly IRolesService _rolesService;
        private readonly IConfiguration _config;

        public AuthController(IUsersService usersService, IRolesService rolesService, IConfiguration config)
        {
            _usersService = usersService;
            _rolesService = rolesService;
            _config = config;
        }

        [HttpPost("login")]
        public IActionResult Login([FromBody] LoginModel loginModel)
        {
            var user = _usersService.Authenticate(loginModel.Username, loginModel.Password);

            if (user is null) return Unauthorized();

            // A Claim takes no null value, so a missing site name becomes an empty string, and a
            // SiteId of 1 becomes the string "1".
            var claims = new List<Claim>
            {
                new Claim("UserId", user.Id),
                new Claim("Username", user.UserName),
                new Claim("SiteId", user.SiteId.ToString()),
                new Claim("Site", user.Site ?? string.Empty)
            };

            foreach (var role in _rolesService.GetUserRoles(user))
            {
                claims.Add(new Claim(ClaimTypes.Role, role));
            }

            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_config["Jwt:Key"]));
            // Expiry counts from UtcNow, so an ExpirationHours of 12 ends the token 12 hours
            // later. No issuer or audience is set, and the bearer setup at startup checks neither.
            var token = new JwtSecurityToken(
                claims: claims,
                expires: DateTime.UtcNow.AddHours(Convert.ToDouble(_config["Jwt:ExpirationHours"])),
                signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));

            return Ok(new { token = new JwtSecurityTokenHandler().WriteToken(token) });
        }
    }
}
