/*
 * Registers the location mappings on a shared AutoMapper configuration: add input to entity, and
 * entity to and from the update input.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;
using SysaTro.Module.Wms.Domain.Location;

namespace SysaTro.Module.Wms.Application.LocationService
{
    public class MapperConfig:IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Null or empty-string source values are skipped, leaving the destination's value; a
            // numeric 0 still copies because it prints "0".
            cfg.CreateMap<LocationAddModel, LocationEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<LocationEntity, LocationUpdateModel>();
            cfg.CreateMap<LocationUpdateModel, LocationEntity>();
        }
    }
}
