/*
 * Registers the area maps: the add-model map skips any source member that is null or whose
 * ToString is empty, so blank strings leave entity values as they are, while the update maps copy
 * every member in both directions.
 */
using SysaTro.Lib.Mapper.AutoMapper;
using AutoMapper;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Application.AreaService.ViewModels;

namespace SysaTro.Module.Wms.Application.AreaService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<AreaAddModel, AreaEntity>()
                .ForAllMembers(
                    opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != "")
                );

            cfg.CreateMap<AreaEntity, AreaUpdateModel>();
            cfg.CreateMap<AreaUpdateModel, AreaEntity>();
        }
    }
}
