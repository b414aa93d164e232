/*
 * Registers AutoMapper maps for zone models: add and update models onto zone entities, the entity
 * back to the update model, and the initialization model onto both a location template and the
 * update model.
 */
using System.Linq.Expressions;
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.ZoneService.ViewModels;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Zone;

namespace SysaTro.Module.Wms.Application.ZoneService;

public class MapperConfig : IMapperConfig
{
    public void Bind(IMapperConfigurationExpression cfg)
    {
        // A member is copied only when its source value is non-null and does not print as an empty
        // string, so blank fields leave the entity's own values in place.
        cfg.CreateMap<ZoneAddModel, ZoneEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null&&sourceMember.ToString() != ""));;

        cfg.CreateMap<ZoneEntity, ZoneUpdateModel>();
        cfg.CreateMap<ZoneUpdateModel, ZoneEntity>();

        // The init model's Id is the zone's id, so it becomes each generated location's ZoneId.
        cfg.CreateMap<ZoneInitModel, LocationEntity>()
            .ForMember(dest => dest.ZoneId, opt => opt.MapFrom(src => src.Id));
        cfg.CreateMap<ZoneInitModel, ZoneUpdateModel>();
    }
}
