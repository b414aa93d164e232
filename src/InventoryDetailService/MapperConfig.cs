/*
 * Sets up inventory detail maps for create, edit and update, plus two maps from an inventory
 * detail entity into palletize detail types. Only the add map skips null or empty source members.
 */
namespace SysaTro.Module.Wms.Application.InventoryDetailService
{
    using global::AutoMapper;
    using SysaTro.Lib.Mapper.AutoMapper;
    using Domain.InventoryDetail;
    using ViewModels;
    using SysaTro.Module.Wms.Domain.PalletizeDetail;
    using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;

    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<InventoryDetailAddModel, InventoryDetailEntity>()
                .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));
            cfg.CreateMap<InventoryDetailEntity, InventoryDetailUpdateModel>();
            cfg.CreateMap<InventoryDetailUpdateModel, InventoryDetailEntity>();
            // When an inventory detail is copied into a palletize detail entity, the creation,
            // modification and deletion fields are ignored, so the destination keeps its own
            // values for them.
            cfg.CreateMap<InventoryDetailEntity, PalletizeDetailEntity>()
                    .ForMember(dest => dest.CreatedTime, opt => opt.Ignore())
                    .ForMember(dest => dest.CreatedBy, opt => opt.Ignore())
                    .ForMember(dest => dest.CreatedTime, opt => opt.Ignore())
                    .ForMember(dest => dest.ModifiedTime, opt => opt.Ignore())
                    .ForMember(dest => dest.ModifiedBy, opt => opt.Ignore())
                    .ForMember(dest => dest.DeletedTime, opt => opt.Ignore())
                    .ForMember(dest => dest.Deleted, opt => opt.Ignore());
            // This map has no ignored members, so every member whose name matches is copied from
            // the detail entity into the add model.
            cfg.CreateMap<InventoryDetailEntity, PalletizeDetailAddModel>();
        }
    }
}
