/*
 * AutoMapper profile that maps TOTPItem onto TOTPItem, for copying one item into another.
 */
using AutoMapper;
using Pelrevik.Authenticator.BL.ValueObjects;

namespace Pelrevik.Authenticator.Helpers
{
    public class AutoMapperProfile : Profile
    {
        public AutoMapperProfile()
        {
            CreateMap<TOTPItem, TOTPItem>();
        }
    }
}
