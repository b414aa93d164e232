/*
 * Registers AutoMapper maps for receipt details through Bind: the add model feeds three entity
 * types, the entity maps both ways with the update model and the DTO, and the entity maps one way
 * to the read model.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.ReceiptDetail;

namespace SysaTro.Module.Wms.Application.ReceiptDetailService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Copies a member only when its value is non-null and its text is non-empty, so Po =
            // "" or a null Ctn leaves the entity's value unchanged.
            cfg.CreateMap<ReceiptDetailAddModel, ReceiptDetailEntity>()
                .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));

            cfg.CreateMap<ReceiptDetailEntity, ReceiptDetailUpdateModel>();
            // Sets no skip condition of its own, so nulls and empty strings from the update model
            // overwrite the entity.
            cfg.CreateMap<ReceiptDetailUpdateModel, ReceiptDetailEntity>();

            cfg.CreateMap<ReceiptDetailAddModel, PalletizeEntity>();
            // Level and ParentKey get fixed strings, and Qty takes QtyExpected.
            cfg.CreateMap<ReceiptDetailAddModel, PalletizeDetailEntity>()
                .ForMember(dest => dest.Level, opt => opt.MapFrom(src => "1"))
                .ForMember(dest => dest.ParentKey, opt => opt.MapFrom(src => "0"))
                .ForMember(dest => dest.Qty, opt => opt.MapFrom(src => src.QtyExpected));

            cfg.CreateMap<ReceiptDetailEntity, ReceiptDetailDto>();
            cfg.CreateMap<ReceiptDetailEntity, ReceiptDetailModel>();
            cfg.CreateMap<ReceiptDetailDto, ReceiptDetailEntity>();
        }
    }
}
