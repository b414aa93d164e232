/*
 * Registers the barcode info maps; the add map skips source members that are null or empty
 * strings, so a null IsEmpty or a blank Lpn leaves the entity's own value, while the update maps
 * copy every member in both directions.
 */
using SysaTro.Lib.Mapper.AutoMapper;
using AutoMapper;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Application.BarcodeInfoService.ViewModels;

namespace SysaTro.Module.Wms.Application.BarcodeInfoService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<BarcodeInfoAddModel, BarcodeInfoEntity>()
                .ForAllMembers(
                    opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != "")
                );

            cfg.CreateMap<BarcodeInfoEntity, BarcodeInfoUpdateModel>();
            cfg.CreateMap<BarcodeInfoUpdateModel, BarcodeInfoEntity>();
        }
    }
}
