/*
 * Manages site records through ISitesService, and only SuperAdmin may create or update them. Both
 * write actions take a multipart SiteCM form and map it to the domain Site. They save any uploaded
 * Logo and LogoWide files under the directory from the UploadPath setting, using random file
 * names. Only those names are stored on the site. Reads return SiteVM projections: the full list,
 * the caller's own site from the SiteId claim, or a chosen site, which only its own users or a
 * SuperAdmin may see.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using OilMill_CashBox_Backend.Sites.API.CreationModels;
using OilMill_CashBox_Backend.Sites.API.ViewModels;
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace OilMill_CashBox_Backend.Sites.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SitesController : ControllerBase
    {
        private readonly ISitesService _sitesService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Supplies UploadPath, the directory the logo files are written into.
        /// </summary>
        private readonly IConfiguration _config;

        public SitesController(ISitesService sitesService, IMapper mapper, IConfiguration config)
        {
            _sitesService = sitesService;
            _mapper = mapper;
            _config = config;
        }

        [HttpPost]
        [Authorize(Roles = "SuperAdmin")]
        public async Task<SiteVM> CreateSite([FromForm] SiteCM _site)
        {
            var site = _mapper.Map<Domain.Models.Site>(_site);

            var logoFile = _site.Logo;
            var logoWideFile = _site.LogoWide;
            string logo;

            if (logoFile != null)
            {
                // convert random file name
                logo = Path.GetRandomFileName() + Path.GetExtension(logoFile.FileName);

                var path = Path.Combine(_config["UploadPath"], logo);

                using (var stream = System.IO.File.Create(path))
                {
                    // The using block disposes the stream, closing the file before its name is
                    // recorded on the site.
                    await logoFile.CopyToAsync(stream);
                }

                site.Logo = logo;

            }

            // The wide logo goes through the same steps independently, so either, both or neither
            // file may be sent.
            if (logoWideFile != null)
            {
                logo = Path.GetRandomFileName() + Path.GetExtension(logoWideFile.FileName);

                var path = Path.Combine(_config["UploadPath"], logo);

                using (var stream = System.IO.File.Create(path))
                {
                    await logoWideFile.CopyToAsync(stream);
                }

                site.LogoWide = logo;
            }

            // The admin's first name, last name, email and phone from the form are passed to
            // CreateSite separately from the site itself.
            _sitesService.CreateSite(site, _site.Firstname, _site.Lastname, _site.Email, _site.AdminPhone);

            // The response is mapped from the local site object, so it includes the stored logo
            // file names set above.
            return _mapper.Map<SiteVM>(site);
        }

        [HttpPut("{id}")]

        [Authorize(Roles = "SuperAdmin")]
        public async Task<SiteVM> UpdateSite([FromRoute] int id, [FromForm] SiteCM _site)
        {
            // The saved site is read first so that its current logo names can be copied over. A
            // request without a new file then keeps the existing logo instead of losing it.
            var siteSaved = _sitesService.GetSite(id);

            var site = _mapper.Map<Domain.Models.Site>(_site);

            site.Logo = siteSaved.Logo;

            site.LogoWide = siteSaved.LogoWide;

            var logoFile = _site.Logo;
            var logoWideFile = _site.LogoWide;
            string logo;

            if (logoFile != null)
            {
                // convert random file name
                logo = Path.GetRandomFileName() + Path.GetExtension(logoFile.FileName);

                var path = Path.Combine(_config["UploadPath"], logo);

                using (var stream = System.IO.File.Create(path))
                {
                    await logoFile.CopyToAsync(stream);
                }

                site.Logo = logo;

            }

            if (logoWideFile != null)
            {
                logo = Path.GetRandomFileName() + Path.GetExtension(logoWideFile.FileName);

                var path = Path.Combine(_config["UploadPath"], logo);

                using (var stream = System.IO.File.Create(path))
                {
                    await logoWideFile.CopyToAsync(stream);
                }

                site.LogoWide = logo;
            }


            // The route id is applied after mapping, so the form's contents cannot change which
            // site is updated.
            site.Id = id;

            _sitesService.UpdateSite(site);

            return _mapper.Map<SiteVM>(site);
        }

        [HttpGet]
        public IActionResult GetSites()
        {
            var sites = _mapper.Map<SiteVM[]>(_sitesService.GetSites().ToArray());

            return Ok(sites);
        }

        [HttpGet("my")]
        public IActionResult GetUserSiteInfo()
        {
            // The site is taken from the caller's SiteId claim rather than from a route value.
            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            var site = _mapper.Map<SiteVM>(_sitesService.GetSite(siteId));

            return Ok(site);
        }

        /// <summary>
        /// The int constraint keeps this route from matching non-numeric segments such as "my".
        /// </summary>
        [HttpGet("{id:int}")]
        [Authorize]
        public IActionResult GetSite([FromRoute] int id)
        {
            var roles = User.Claims.Where(c => c.Type == ClaimTypes.Role);
            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);
            // The caller's own site is always allowed. Any other id needs at least one SuperAdmin
            // role claim; with no role claims at all, All is true and the request is forbidden.
            // Example: a user with SiteId 3 asking for site 5 without that role gets a
            // ForbidResult (403).
            if (siteId != id)
            {
                if (roles.All(r => r.Value != "SuperAdmin"))
                {
                    return new ForbidResult();
                }
            }

            var site = _mapper.Map<SiteVM>(_sitesService.GetSite(id));

            return Ok(site);
        }


    }
}
