/*
 * Registers AutoMapper maps for special storage. The add model maps to the entity while skipping
 * null or empty members, so the entity keeps its values for them. Plain maps between entity and
 * update model copy every member both ways.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.SpecialStorageService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.SpecialStorage;

namespace SysaTro.Module.Wms.Application.SpecialStorageService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<SpecialStorageAddModel, SpecialStorageEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<SpecialStorageEntity, SpecialStorageUpdateModel>();
            cfg.CreateMap<SpecialStorageUpdateModel, SpecialStorageEntity>();
        }
    }
}
