/*
 * Sites API mappings, each in one direction only: creation model to Site, Site to its view model,
 * and Employee to its view model.
 */
using AutoMapper;
using OilMill_CashBox_Backend.Sites.API.CreationModels;
using OilMill_CashBox_Backend.Sites.API.ViewModels;
using OilMill_CashBox_Backend.Sites.Domain.Models;

namespace OilMill_CashBox_Backend.Sites.API.AutoMapper
{
    public class AutoMapperProfile : Profile
    {
        public AutoMapperProfile()
        {
            CreateMap<SiteCM, Site>();

            CreateMap<Site, SiteVM>();

            CreateMap<Employee, EmployeeVM>();
        }
    }
}
