/*
 * Registers the AutoMapper maps for SKU master data. Import rows map to add models, add models map
 * to entities, and entities and update models map both ways. The first two maps copy only members
 * whose source is non-null and does not print as an empty string.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.SkuMasterDataService.ViewModels;
using SysaTro.Module.Wms.Domain.SkuMasterData;

namespace SysaTro.Module.Wms.Application.SkuMasterDataService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // For example, an empty SkuName cell leaves the add model's own empty default, while a
            // numeric 0 prints as "0" and is copied.
            cfg.CreateMap<SkuMasterDataImportDto, SkuMasterDataAddModel>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<SkuMasterDataAddModel, SkuMasterDataEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<SkuMasterDataEntity, SkuMasterDataUpdateModel>();
            cfg.CreateMap<SkuMasterDataUpdateModel, SkuMasterDataEntity>();
        }
    }

}
