/*
 * Registers AutoMapper maps for palletize headers: add model to entity, entity to and from the
 * update model, and entity to a new inventory record. The inventory map moves the palletized
 * quantity into the in-process quantity and zeroes every other quantity column. It also derives
 * the hold flag from the condition code and ignores audit and deletion fields.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.PalletizeService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;

namespace SysaTro.Module.Wms.Application.PalletizeService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Skips any source member that is null or whose ToString is empty. For example, Lpn =
            // "" leaves the entity's Lpn as it was, while Qty = 0 still maps because its string is
            // "0".
            cfg.CreateMap<PalletizeAddModel, PalletizeEntity>().ForAllMembers(
                   opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));

            // 修改组盘单
            cfg.CreateMap<PalletizeEntity,PalletizeUpdateModel>();
            // This reverse map has no such condition, so nulls and empty strings in an update
            // model overwrite the entity's values.
            cfg.CreateMap<PalletizeUpdateModel,PalletizeEntity>();

            // Only QcFlag.Qualified yields HoldFlag.UnLocked, and any other condition code makes
            // the new row Locked. ToZone becomes ZoneId and PalletizeKey becomes SourceOrder.
            cfg.CreateMap<PalletizeEntity, InventoryEntity>()
            .ForMember(dest => dest.ZoneId, opt => opt.MapFrom(src => src.ToZone))
            .ForMember(dest => dest.SourceOrder, opt => opt.MapFrom(src => src.PalletizeKey))
            .ForMember(dest => dest.QtyPalletizeInProcess, opt => opt.MapFrom(src => src.Qty))
            .ForMember(dest => dest.Qty, opt => opt.MapFrom(src => 0))
            .ForMember(dest => dest.QtyExpected, opt => opt.MapFrom(src => 0))
            .ForMember(dest => dest.QtyAllocated, opt => opt.MapFrom(src => 0))
            .ForMember(dest => dest.QtyPicked, opt => opt.MapFrom(src => 0))
            .ForMember(dest => dest.QtyTransfer, opt => opt.MapFrom(src => 0))
            .ForMember(dest => dest.PendingMoveIn, opt => opt.MapFrom(src => 0))
            .ForMember(dest => dest.ArchiveQty, opt => opt.MapFrom(src => 0))
            .ForMember(dest => dest.HoldFlag, opt => opt.MapFrom(src => src.ConditionCode == QcFlag.Qualified ? HoldFlag.UnLocked : HoldFlag.Locked))
            .ForMember(dest => dest.QcFlag, opt => opt.MapFrom(src => src.ConditionCode))
            .ForMember(dest => dest.Lottable02, opt => opt.Ignore())
            .ForMember(dest => dest.CreatedTime, opt => opt.Ignore())
            .ForMember(dest => dest.CreatedBy, opt => opt.Ignore())
            .ForMember(dest => dest.CreatedTime, opt => opt.Ignore())
            .ForMember(dest => dest.ModifiedTime, opt => opt.Ignore())
            .ForMember(dest => dest.ModifiedBy, opt => opt.Ignore())
            .ForMember(dest => dest.DeletedTime, opt => opt.Ignore())
            .ForMember(dest => dest.Deleted, opt => opt.Ignore());
        }
    }
}
