/*
 * Registers the AutoMapper maps for palletize detail view models and the entity. It also registers
 * a map from a palletize detail to an inventory detail, which carries palletized item data into
 * inventory records.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.PalletizeDetail;

namespace SysaTro.Module.Wms.Application.PalletizeDetailService
{
    /// <summary>
    /// 映射配置
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        /// <summary>
        /// 绑定类映射关系
        /// </summary>
        /// <param name="cfg"></param>
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Copies only source members that are non-null with non-empty text, so blank inputs
            // leave the entity's defaults in place.
            cfg.CreateMap<PalletizeDetailAddModel, PalletizeDetailEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<PalletizeDetailEntity, PalletizeDetailUpdateModel>();
            cfg.CreateMap<PalletizeDetailUpdateModel, PalletizeDetailEntity>();
            // Audit and deletion members are ignored, so the inventory detail keeps its own
            // creation, modification and deletion values instead of taking those of the palletize
            // detail.
            cfg.CreateMap<PalletizeDetailEntity, Domain.InventoryDetail.InventoryDetailEntity>().ForMember(dest => dest.CreatedTime, opt => opt.Ignore())
                .ForMember(dest => dest.CreatedBy, opt => opt.Ignore())
                .ForMember(dest => dest.CreatedTime, opt => opt.Ignore())
                .ForMember(dest => dest.ModifiedTime, opt => opt.Ignore())
                .ForMember(dest => dest.ModifiedBy, opt => opt.Ignore())
                .ForMember(dest => dest.DeletedTime, opt => opt.Ignore())
                .ForMember(dest => dest.Deleted, opt => opt.Ignore());
        }
    }
}
