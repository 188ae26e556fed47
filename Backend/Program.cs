/*
 * Builds and runs the whole backend in one process. It registers five database contexts, Identity
 * on AuthContext, a scoped in-memory event bus, and the repositories and services for auth, sites,
 * cash boxes and NorvoRio, then sets up JWT bearer checks against Jwt:Key. Once the app is built,
 * a startup scope creates missing databases and the upload folder and, while no role exists, seeds
 * the roles and the first SuperAdmin. Requests then pass through the middleware in the order
 * written.
 */
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using NorvoRio.Application.Interfaces;
using NorvoRio.Application.Services;
using NorvoRio.Data.Context;
using NorvoRio.Data.Repositories;
using NorvoRio.Domain.Interfaces;
using OilMill_CashBox_Backend.Auth.Application.EventHandlers;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;
using OilMill_CashBox_Backend.Auth.Application.Services;
using OilMill_CashBox_Backend.Auth.Data.Contexts;
using OilMill_CashBox_Backend.Auth.Data.Interfaces;
using OilMill_CashBox_Backend.Auth.Data.Repositories;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Application.Services;
using OilMill_CashBox_Backend.CashBoxs.Data.Context;
using OilMill_CashBox_Backend.CashBoxs.Data.Repository;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.Core.Bus;
using OilMill_CashBox_Backend.Gateway.Logging;
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Application.Services;
using OilMill_CashBox_Backend.Sites.Data.Context;
using OilMill_CashBox_Backend.Sites.Data.Repositories;
using OilMill_CashBox_Backend.Sites.Data.Repository;
using OilMill_CashBox_Backend.Sites.Domain.Events;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.RequestHandlers;
using OilMill_CashBox_Backend.Sites.Domain.Requests;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
var configuration = builder.Configuration;

// Contexts: each reads its own connection string; the gateway's is taken by the middleware for each request.
services.AddDbContext<AuthContext>();
services.AddDbContext<SitesContext>();
services.AddDbContext<CashBoxsContext>();
services.AddDbContext<NorvoRioContext>();
services.AddDbContext<GatewayContext>();

// AddIdentityCore adds the user manager without sign-in or cookies, AddRoles brings the
// RoleManager used in seeding, and the EF stores keep both in AuthContext. With these four rules
// off, an all-digit phone number passes as a password, while the length rule keeps its default.
services.AddIdentityCore<User>(options =>
    {
        // The first password of a user is its phone number.
        options.Password.RequireDigit = false;
        options.Password.RequireLowercase = false;
        options.Password.RequireUppercase = false;
        options.Password.RequireNonAlphanumeric = false;
    })
    .AddRoles<IdentityRole>()
    .AddEntityFrameworkStores<AuthContext>();

// Being scoped, the bus receives the current scope's provider, so the handlers it resolves share
// that scope's contexts.
services.AddScoped<IEventBus, InMemoryEventBus>();

// Auth
services.AddScoped<IUsersRepository, UsersRepository>();
services.AddScoped<IPermissionsRepository, PermissionsRepository>();
services.AddScoped<IUsersService, UsersService>();
services.AddScoped<IRolesService, RolesService>();
services.AddScoped<IPermissionsService, PermissionsService>();
// The bus finds this handler through GetServices when a SiteCreatedEvent is published; another
// registration for the same event would run after it.
services.AddScoped<IEventHandler<SiteCreatedEvent>, SiteCreatedEventHandler>();

// Sites
services.AddScoped<ISitesRepository, SitesRepository>();
services.AddScoped<IEmployeesRepository, EmployeesRepository>();
services.AddScoped<IWorkingHoursRepository, WorkingHoursRepository>();
services.AddScoped<IDepartmentsRepository, DepartmentsRepository>();
services.AddScoped<IDepartmentHeadsRepository, DepartmentHeadsRepository>();
services.AddScoped<ISitesService, SitesService>();
services.AddScoped<IEmployeesService, EmployeesService>();
services.AddScoped<IWorkingHoursService, WorkingHoursService>();
services.AddScoped<IDepartmentsService, DepartmentsService>();
services.AddScoped<IDepartmentHeadsService, DepartmentHeadsService>();
services.AddScoped<IRequestHandler<GetSiteRequest>, GetSiteRequestHandler>();
services.AddScoped<IRequestHandler<GetSitesRequest>, GetSitesRequestHandler>();

// Cash boxes
services.AddScoped<ICashBoxRepository, CashBoxRepository>();
services.AddScoped<ICashBoxStatusRepository, CashBoxStatusRepository>();
services.AddScoped<IMovementRepository, MovementRepository>();
services.AddScoped<IOperationRepository, OperationRepository>();
services.AddScoped<IOperationTypeRepository, OperationTypeRepository>();
services.AddScoped<IAnalyticalAssignmentRepository, AnalyticalAssignmentRepository>();
services.AddScoped<IThirdPartyRepository, ThirdPartyRepository>();
services.AddScoped<ICashBoxService, CashBoxService>();
services.AddScoped<ICashBoxStatusService, CashBoxStatusService>();
services.AddScoped<IMovementService, MovementService>();
services.AddScoped<IOperationService, OperationService>();
services.AddScoped<IOperationTypeService, OperationTypeService>();
services.AddScoped<IAnalyticalAssignmentService, AnalyticalAssignmentService>();
services.AddScoped<IThirdPartyService, ThirdPartyService>();

// NorvoRio
services.AddScoped<IChargementOliveRepository, ChargementOliveRepository>();
services.AddScoped<IFournisseurOliveRepository, FournisseurOliveRepository>();
services.AddScoped<ILotOliveHuileRepository, LotOliveHuileRepository>();
services.AddScoped<IChargementOliveService, ChargementOliveService>();
services.AddScoped<IFournisseurOliveService, FournisseurOliveService>();
services.AddScoped<ILotOliveHuileService, LotOliveHuileService>();

// Both profiles are named AutoMapperProfile, so each needs its full namespace.
services.AddAutoMapper(cfg =>
{
    cfg.AddProfile<OilMill_CashBox_Backend.Auth.API.AutoMapper.AutoMapperProfile>();
    cfg.AddProfile<OilMill_CashBox_Backend.Sites.API.AutoMapper.AutoMapperProfile>();
});

// A token's signature must come from the same Jwt:Key bytes that AuthController signs with. Issuer
// and audience checks are off, and the controller sets neither; the default lifetime check
// enforces the token's expiry.
services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(options =>
    {
        options.TokenValidationParameters = new TokenValidationParameters
        {
            ValidateIssuerSigningKey = true,
            IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["Jwt:Key"])),
            ValidateIssuer = false,
            ValidateAudience = false
        };
    });
services.AddAuthorization();
services.AddControllers();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    var provider = scope.ServiceProvider;
    // EnsureCreated builds a schema from the current model only when the database doesn't exist;
    // an existing database is left as it is, even after the model changes.
    provider.GetRequiredService<AuthContext>().Database.EnsureCreated();
    provider.GetRequiredService<SitesContext>().Database.EnsureCreated();
    provider.GetRequiredService<CashBoxsContext>().Database.EnsureCreated();
    provider.GetRequiredService<NorvoRioContext>().Database.EnsureCreated();
    provider.GetRequiredService<GatewayContext>().Database.EnsureCreated();
    Directory.CreateDirectory(configuration["UploadPath"]);

    // The first SuperAdmin: username firstname.lastname, password the phone number.
    if (!provider.GetRequiredService<RoleManager<IdentityRole>>().Roles.Any())
    {
        var rolesService = provider.GetRequiredService<IRolesService>();
        var usersService = provider.GetRequiredService<IUsersService>();
        // Both roles are created before AddUserToRole, which needs the role to exist; Admin is
        // also the role SiteCreatedEventHandler assigns.
        rolesService.CreateRole("SuperAdmin");
        rolesService.CreateRole("Admin");

        var superAdmin = new User
        {
            Firstname = configuration["SuperAdmin:Firstname"],
            Lastname = configuration["SuperAdmin:Lastname"],
            PhoneNumber = configuration["SuperAdmin:Phone"]
        };
        // Create is waited for, so the user is stored before it is added to its role.
        usersService.Create(superAdmin).GetAwaiter().GetResult();
        rolesService.AddUserToRole(superAdmin, "SuperAdmin");
    }
}

// Authentication comes before the logging middleware, so HttpContext.User is already set by the
// time that middleware runs.
app.UseAuthentication();
app.UseMiddleware<RequestLoggingMiddleware>();
// Each UsePathBase moves its prefix from Path to PathBase before routing, so /auth/api/auth/login
// is routed as /api/auth/login. A /sites request passes the first call untouched and is stripped
// by the second.
app.UsePathBase("/auth");
app.UsePathBase("/sites");
app.UseRouting();
app.UseAuthorization();
app.MapControllers();

app.Run();
