/*
 * Registers AutoMapper maps for transfer detail records. An add model maps into the entity, the
 * entity maps to and from the update model, and the entity feeds shipment detail and receipt
 * detail add models. The shipment map takes only From-side stock values. The receipt map prefers
 * To-side values and falls back to From-side ones. Bind must run against the configuration
 * expression before a mapper is built from it, or these maps are absent.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Application.TransferDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.TransferDetail;

namespace SysaTro.Module.Wms.Application.TransferDetailService
{
    /// <summary>
    /// Implements IMapperConfig, so Bind receives the shared configuration expression rather than
    /// building its own.
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        /// <summary>
        /// The add map copies a member only when its source is not null and its ToString is not "".
        /// Otherwise the destination keeps its current value, so a blank Udf1 leaves the entity's
        /// Udf1 untouched. Non-string values such as a quantity of 0 still map, because "0" is not
        /// empty. In the receipt map, Qty fills both QtyExpected and QtyReceived. Lottable01 and
        /// Lottable02 come only from the To side, with no From fallback. The other listed fields
        /// take the To value when NotNull is true for it, and the From value otherwise. Udf1 to
        /// Udf3 are renamed to Udf01 to Udf03.
        /// </summary>
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // 添加 -> 实体
            cfg.CreateMap<TransferDetailAddModel, TransferDetailEntity>()
                .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));

            // 更新
            cfg.CreateMap<TransferDetailEntity, TransferDetailUpdateModel>();
            // Unlike the add map, this reverse map has no member condition. Every same-named
            // member is copied, so empty or null update values overwrite the entity's fields.
            cfg.CreateMap<TransferDetailUpdateModel, TransferDetailEntity>();
            // 实体 -> 发货
            cfg.CreateMap<TransferDetailEntity, ShipmentDetailAddModel>()
                .ForMember(dest => dest.ExternLine, opt => opt.MapFrom(src => src.TransferLine))
                .ForMember(dest => dest.StorerKey, opt => opt.MapFrom(src => src.FromStorerKey))
                .ForMember(dest => dest.Sku, opt => opt.MapFrom(src => src.FromSku))
                .ForMember(dest => dest.OriginalQty, opt => opt.MapFrom(src => src.Qty))
                .ForMember(dest => dest.Lpn, opt => opt.MapFrom(src => src.FromLpn))
                .ForMember(dest => dest.Ctn, opt => opt.MapFrom(src => src.FromCtn))
                .ForMember(dest => dest.Lottable03, opt => opt.MapFrom(src => src.FromLottable03))
                .ForMember(dest => dest.Lottable04, opt => opt.MapFrom(src => src.FromLottable04))
                .ForMember(dest => dest.Lottable05, opt => opt.MapFrom(src => src.FromLottable05))
                .ForMember(dest => dest.Lottable06, opt => opt.MapFrom(src => src.FromLottable06))
                .ForMember(dest => dest.Lottable07, opt => opt.MapFrom(src => src.FromLottable07))
                .ForMember(dest => dest.Lottable08, opt => opt.MapFrom(src => src.FromLottable08))
                .ForMember(dest => dest.Lottable09, opt => opt.MapFrom(src => src.FromLottable09))
                .ForMember(dest => dest.Lottable10, opt => opt.MapFrom(src => src.FromLottable10));

            // 实体 -> 收货
            cfg.CreateMap<TransferDetailEntity, ReceiptDetailAddModel>()
                .ForMember(dest => dest.ExternLine, opt => opt.MapFrom(src => src.TransferLine))
                .ForMember(dest => dest.StorerKey, opt => opt.MapFrom(src => (src.ToStorerKey.NotNull()) ? src.ToStorerKey : src.FromStorerKey))
                .ForMember(dest => dest.Sku, opt => opt.MapFrom(src => (src.ToSku.NotNull()) ? src.ToSku : src.FromSku))
                .ForMember(dest => dest.Lpn, opt => opt.MapFrom(src => (src.ToLpn.NotNull()) ? src.ToLpn : src.FromLpn))
                .ForMember(dest => dest.Ctn, opt => opt.MapFrom(src => (src.ToCtn.NotNull()) ? src.ToCtn : src.FromCtn))
                .ForMember(dest => dest.QtyExpected, opt => opt.MapFrom(src => src.Qty))
                .ForMember(dest => dest.QtyReceived, opt => opt.MapFrom(src => src.Qty))
                .ForMember(dest => dest.Lottable01, opt => opt.MapFrom(src => src.ToLottable01))
                .ForMember(dest => dest.Lottable02, opt => opt.MapFrom(src => src.ToLottable02))
                .ForMember(dest => dest.Lottable03, opt => opt.MapFrom(src => (src.ToLottable03.NotNull() ? src.ToLottable03 : src.FromLottable03)))
                .ForMember(dest => dest.Lottable04, opt => opt.MapFrom(src => (src.ToLottable04.NotNull() ? src.ToLottable04 : src.FromLottable04)))
                .ForMember(dest => dest.Lottable05, opt => opt.MapFrom(src => (src.ToLottable05.NotNull() ? src.ToLottable05 : src.FromLottable05)))
                .ForMember(dest => dest.Lottable06, opt => opt.MapFrom(src => (src.ToLottable06.NotNull() ? src.ToLottable06 : src.FromLottable06)))
                .ForMember(dest => dest.Lottable07, opt => opt.MapFrom(src => (src.ToLottable07.NotNull() ? src.ToLottable07 : src.FromLottable07)))
                .ForMember(dest => dest.Lottable08, opt => opt.MapFrom(src => (src.ToLottable08.NotNull() ? src.ToLottable08 : src.FromLottable08)))
                .ForMember(dest => dest.Lottable09, opt => opt.MapFrom(src => (src.ToLottable09.NotNull() ? src.ToLottable09 : src.FromLottable09)))
                .ForMember(dest => dest.Lottable10, opt => opt.MapFrom(src => (src.ToLottable10.NotNull() ? src.ToLottable10 : src.FromLottable10)))
                .ForMember(dest => dest.Udf01, opt => opt.MapFrom(src => src.Udf1))
                .ForMember(dest => dest.Udf02, opt => opt.MapFrom(src => src.Udf2))
                .ForMember(dest => dest.Udf03, opt => opt.MapFrom(src => src.Udf3));
        }
    }
}
