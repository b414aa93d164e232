/*
 * Registers three AutoMapper maps for container master data: add model to entity, entity to update
 * model, and update model onto an entity.
 */
using SysaTro.Module.Wms.Application.ContainerMasterDataService.ViewModels;
using SysaTro.Module.Wms.Domain.ContainerMasterData;
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;

namespace SysaTro.Module.Wms.Application.ContainerMasterDataService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Source members that are null or whose ToString() is empty are skipped, leaving the
            // new entity's default; the update map has no such condition.
            cfg.CreateMap<ContainerMasterDataAddModel, ContainerMasterDataEntity>()
                .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));
            cfg.CreateMap<ContainerMasterDataEntity, ContainerMasterDataUpdateModel>();
            cfg.CreateMap<ContainerMasterDataUpdateModel, ContainerMasterDataEntity>();
        }
    }
}
