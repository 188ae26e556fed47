/*
 * Reacts to a SiteCreatedEvent published on the event bus by copying the event's names, email,
 * site and Phone into a new User, with Phone as its PhoneNumber, and creating that user through
 * the users service. The user is added to the Admin role only when the create succeeds, and that
 * role must already exist; the startup seeding creates it. A failed create leaves no user and
 * raises no exception.
 */
using System.Threading.Tasks;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using OilMill_CashBox_Backend.Core.Bus;
using OilMill_CashBox_Backend.Sites.Domain.Events;

namespace OilMill_CashBox_Backend.Auth.Application.EventHandlers
{
    /// <summary>
    /// Creates the admin of a new site: username firstname.lastname, password the phone number.
    /// </summary>
    public class SiteCreatedEventHandler : IEventHandler<SiteCreatedEvent>
    {
        private readonly IUsersService _usersService;
        private readonly IRolesService _rolesService;

        public SiteCreatedEventHandler(IUsersService usersService, IRolesService rolesService)
        {
            _usersService = usersService;
            _rolesService = rolesService;
        }

        public async Task Handle(SiteCreatedEvent @event)
        {
            var user = new User
            {
                Firstname = @event.Firstname,
                Lastname = @event.Lastname,
                Email = @event.Email,
                PhoneNumber = @event.Phone,
                SiteId = @event.SiteId,
                Site = @event.Site
            };

            var result = await _usersService.Create(user);

            if (result.Succeeded)
                _rolesService.AddUserToRole(user, "Admin");
        }
    }
}
