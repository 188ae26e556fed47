/*
 * Registers AutoMapper maps that turn incoming registration, update and permission models into
 * domain entities, and User entities into UserVM responses.
 */
using AutoMapper;
using OilMill_CashBox_Backend.Auth.API.CreationModels;
using OilMill_CashBox_Backend.Auth.API.ViewModels;
using OilMill_CashBox_Backend.Auth.Domain.Models;

namespace OilMill_CashBox_Backend.Auth.API.AutoMapper
{
    public class AutoMapperProfile : Profile
    {
        public AutoMapperProfile()
        {

            CreateMap<User, UserVM>()
                .ForMember(u => u.Fullname, opt => opt.MapFrom(src => src.Firstname + " " + src.Lastname));

            CreateMap<UserRegistrationModel, User>();

            CreateMap<UserAdminUpdateModel, User>();

            CreateMap<UserUpdateModel, User>();

            CreateMap<PermissionCM, Permission>();
        }
    }
}
