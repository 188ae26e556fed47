/*
 * Handles user accounts on top of ASP.NET Core Identity's UserManager. The users repository covers
 * site filtering, deletion, refresh tokens, permission grants and the last-username lookup.
 * Sign-in checks the password through UserManager and returns either the user or null. Creation
 * builds a unique lower-case username from the person's names and uses the phone number as the
 * starting password.
 */
using OilMill_CashBox_Backend.Core.Bus;
using System;
using System.Collections.Generic;
using System.Text;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using System.Text.RegularExpressions;
using OilMill_CashBox_Backend.Auth.Data.Interfaces;
using System.Threading.Tasks;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;
using Microsoft.AspNetCore.Identity;

namespace OilMill_CashBox_Backend.Auth.Application.Services
{
    public class UsersService : IUsersService
    {
        private readonly IUsersRepository _usersRepository;
        private readonly UserManager<User> _userManager;
        private readonly IEventBus _bus;

        public UsersService(IUsersRepository usersRepository,
                          UserManager<User> userManager,
                          IEventBus bus
                          )
        {
            _usersRepository = usersRepository;
            _userManager = userManager;
            _bus = bus;
        }

        /// <summary>
        /// Returns null for every failure (empty input, unknown username or wrong password), so a
        /// caller cannot tell which check failed.
        /// </summary>
        public User Authenticate(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                return null;

            var user = _userManager.FindByNameAsync(username).Result;

            // check if username exists
            if (user == null)
                return null;

            // check if password is correct
            if (!_userManager.CheckPasswordAsync(user, password).Result)
                return null;

            // authentication successful
            return user;
        }

        public IEnumerable<User> GetAll()
        {
            return _usersRepository.GetAll();
        }

        public IEnumerable<User> GetSiteUsers(int siteId)
        {
            return _usersRepository.GetSiteUsers(siteId);
        }

        public User GetById(string id)
        {
            return _userManager.FindByIdAsync(id).Result;
        }

        public User GetByUsername(string username)
        {
            return _userManager.FindByNameAsync(username).Result;
        }

        /// <summary>
        /// PhoneNumber is required because it becomes the initial password; a blank one throws
        /// before any username or hash work begins.
        /// </summary>
        public async Task<IdentityResult> Create(User user)
        {
            var phoneNumber = user.PhoneNumber;

            if (string.IsNullOrWhiteSpace(user.PhoneNumber))
                throw new ArgumentNullException("PhoneNumber");

            // Spaces are removed from both names before they are joined with a dot. For example,
            // Firstname "Ab Cd" and Lastname "Ef" give the base "AbCd.Ef", which GetUniqueUsername
            // then numbers if needed and lowercases.
            var username = GetUniqueUsername(user.Firstname.Replace(" ", "") + "." + user.Lastname.Replace(" ", ""));
            user.UserName = username;

            string passwordHash, passwordSalt;
            CreatePasswordHash(phoneNumber, out passwordHash, out passwordSalt);

            user.PasswordHash = passwordHash;
            user.SecurityStamp = passwordSalt;


            // CreateAsync receives the phone number as the password. Validation failures come back
            // in the returned IdentityResult rather than as exceptions.
            return await _userManager.CreateAsync(user, phoneNumber);
        }

        /// <summary>
        /// Copies each editable field from userParams, null values included. The exceptions are
        /// Site and SiteId, which change only when a non-empty Site is given.
        /// </summary>
        public async Task<IdentityResult> Update(string id, User userParams, string password = null)
        {
            var user = await _userManager.FindByIdAsync(id);
            if (user == null)
                return IdentityResult.Failed(new IdentityError { Description = "User not found" });

            user.Email = userParams.Email;
            user.UserName = userParams.UserName;
            user.Firstname = userParams.Firstname;
            user.Lastname = userParams.Lastname;
            user.PhoneNumber = userParams.PhoneNumber;
            user.Occupation = userParams.Occupation;
            user.Address = userParams.Address;
            if (!string.IsNullOrEmpty(userParams.Site))
            {
                user.Site = userParams.Site;
                user.SiteId = userParams.SiteId;
            }

            if (!string.IsNullOrEmpty(password))
            {
                // The hash is replaced in place and saved together with the other fields by the
                // single UpdateAsync call below.
                user.PasswordHash = _userManager.PasswordHasher.HashPassword(user, password);

            }

            return await _userManager.UpdateAsync(user);
        }

        /// <summary>
        /// Unlike Update, an unknown id throws here instead of returning a failed result.
        /// </summary>
        public void Delete(string id)
        {
            var user = _userManager.FindByIdAsync(id).Result;
            if (user == null)
                throw new InvalidOperationException("User not found");
            else
                _usersRepository.DeleteUser(user);
        }

        public void SaveRefreshToken(RefreshToken refreshToken, RefreshToken old)
        {
            _usersRepository.SaveRefreshToken(refreshToken, old);
        }

        public RefreshToken GetLastRefreshToken(string userId, string connectionId)
        {
            return _usersRepository.GetLastRefreshToken(userId, connectionId);
        }

        public void GrantUserPermission(string id, int permissionId)
        {
            _usersRepository.GrantUserPermission(id, permissionId);
        }

        public void DenyUserPermission(string id, int permissionId)
        {
            _usersRepository.DenyUserPermission(id, permissionId);
        }

        public void GrantAllPermissions(string id)
        {
            _usersRepository.GrantAllPermissions(id);
        }

        /// <summary>
        /// ChangePasswordAsync checks the old password itself, so a wrong old password comes back
        /// as a failed IdentityResult.
        /// </summary>
        public Task<IdentityResult> UpdatePassword(string userId, string old, string newPassword)
        {
            var user = GetById(userId);
            if (user == null)
                return Task.FromResult(IdentityResult.Failed(new IdentityError { Description = "User not found" }));

            return _userManager.ChangePasswordAsync(user, old, newPassword);
        }

        /// <summary>
        /// A null password raises ArgumentNullException, and an empty or whitespace one raises
        /// ArgumentException. The parameterless HMACSHA512 constructor creates a fresh random key
        /// on each call.
        /// </summary>
        private static void CreatePasswordHash(string password, out string passwordHash, out string passwordSalt)
        {
            if (password == null) throw new ArgumentNullException("password");
            if (string.IsNullOrWhiteSpace(password)) throw new ArgumentException("Value cannot be empty or whitespace only string.", "password");

            using (var hmac = new System.Security.Cryptography.HMACSHA512())
            {
                passwordSalt = hmac.Key.ToString();
                passwordHash = hmac.ComputeHash(Encoding.ASCII.GetBytes(password)).ToString();
            }
        }

        /// <summary>
        /// Picks the next username for a base name from the last stored one the repository returns
        /// for it. With last "abcd.ef.2", the dot-digit pattern matches, the third dot-separated
        /// part parses to 2, and the result is "abcd.ef.3". With last "abcd.ef", there is no dot
        /// followed by a digit, so the result is "abcd.ef.1". With no last, the base is used
        /// unchanged.
        /// </summary>
        private string GetUniqueUsername(string search)
        {
            var last = _usersRepository.GetLastUsername(search);

            string username;

            if (last == null)
                username = search;
            else
            if (Regex.Match(last, @".+\.\d").Success)
            {
                var n = Convert.ToInt32(last.Split('.')[2]);
                username = search + "." + (n + 1);
            }
            else
                username = search + ".1";

            // Only the returned name is lowercased; the search text passed to the repository keeps
            // its original casing.
            return username.ToLower();
        }
    }
}
