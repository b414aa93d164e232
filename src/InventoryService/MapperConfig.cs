/*
 * Registers the inventory AutoMapper maps. Entity maps to and from the add and update models.
 * Entity converts into palletize and receipt-detail models, with Lot becoming RefLot, QcFlag
 * becoming ConditionCode, and Qty becoming QtyExpected on receipt details. The palletize entity
 * map ignores creation, modification and deletion audit fields, so those members keep whatever the
 * destination already holds.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.InventoryService.ViewModels;
using SysaTro.Module.Wms.Application.PalletizeService.ViewModels;
using SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.Inventory;

namespace SysaTro.Module.Wms.Application.InventoryService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // A source member is copied only when it is non-null and its string form is not empty.
            // For example, an empty Lpn is skipped, while a Qty of 0 is still copied.
            cfg.CreateMap<InventoryAddModel, InventoryEntity>()
                //忽略空值和空字符 
                .ForAllMembers(opt => opt.Condition(
                    (src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != "")
                );
            //修改
            cfg.CreateMap<InventoryEntity, InventoryUpdateModel>();
            // This map has no condition, so an update request overwrites entity members even when
            // the request's values are null or empty.
            cfg.CreateMap<InventoryUpdateModel, InventoryEntity>();
            // 创建从 InventoryEntity 到 PalletizeEntity 的映射
            cfg.CreateMap<InventoryEntity, SysaTro.Module.Wms.Domain.Palletize.PalletizeEntity>()
               .ForMember(dest => dest.RefLot, opt => opt.MapFrom(src => src.Lot))
               .ForMember(dest => dest.ConditionCode, opt => opt.MapFrom(src => src.QcFlag))
               .ForMember(dest => dest.CreatedTime, opt => opt.Ignore())
               .ForMember(dest => dest.CreatedBy, opt => opt.Ignore())
               .ForMember(dest => dest.CreatedTime, opt => opt.Ignore())
               .ForMember(dest => dest.ModifiedTime, opt => opt.Ignore())
               .ForMember(dest => dest.ModifiedBy, opt => opt.Ignore())
               .ForMember(dest => dest.DeletedTime, opt => opt.Ignore())
               .ForMember(dest => dest.Deleted, opt => opt.Ignore());

            // 创建从 InventoryEntity 到 PalletizeAddModel 的映射
            cfg.CreateMap<InventoryEntity, PalletizeAddModel>()
               .ForMember(dest => dest.RefLot, opt => opt.MapFrom(src => src.Lot))
               .ForMember(dest => dest.ConditionCode, opt => opt.MapFrom(src => src.QcFlag));

            // 创建从 InventoryEntity 到 ReceiptDetailAddModel 的映射
            cfg.CreateMap<InventoryEntity, ReceiptDetailAddModel>()
               .ForMember(dest => dest.RefLot, opt => opt.MapFrom(src => src.Lot))
               .ForMember(dest => dest.QtyExpected, opt => opt.MapFrom(src => src.Qty));
        }
    }
}
