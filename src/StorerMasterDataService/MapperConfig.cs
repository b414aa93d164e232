/*
 * Registers the AutoMapper maps used by the storer master data service: import rows to add models,
 * add models to entities, and entities to and from update models.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.StorerMasterDataService.ViewModels;
using SysaTro.Module.Wms.Domain.StorerMasterData;

namespace SysaTro.Module.Wms.Application.StorerMasterDataService
{
    /// <summary>
    /// 贸易伙伴规则
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // A member is copied only when its source value is non-null and its ToString is not
            // empty, so blank import cells keep the destination's defaults.
            cfg.CreateMap<StorerMasterDataImportDto, StorerMasterDataAddModel>().ForAllMembers(
                opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<StorerMasterDataAddModel, StorerMasterDataEntity>()
                .ForAllMembers(
                    opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<StorerMasterDataEntity, StorerMasterDataUpdateModel>();
            cfg.CreateMap<StorerMasterDataUpdateModel, StorerMasterDataEntity>();
        }
    }
}
