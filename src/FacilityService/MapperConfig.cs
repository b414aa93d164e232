/*
 * Builds the facility maps: add model to entity, entity to update model, and update model back
 * onto entity.
 */
using SysaTro.Module.Wms.Application.FacilityService.ViewModels;
using SysaTro.Module.Wms.Domain.Facility;
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;

namespace SysaTro.Module.Wms.Application.FacilityService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // For example, a FacilityAlias of "" is not copied, while Lane 0 prints "0" and is
            // copied.
            cfg.CreateMap<FacilityAddModel, FacilityEntity>()
                .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));
            cfg.CreateMap<FacilityEntity, FacilityUpdateModel>();
            cfg.CreateMap<FacilityUpdateModel, FacilityEntity>();
        }
    }
}
