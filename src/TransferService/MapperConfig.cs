/*
 * Registers the AutoMapper maps for transfers. The header add and update models map to and from
 * the entity. A transfer entity also maps to the shipment and receipt add models for its outbound
 * and inbound documents.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.TransferService.ViewModels;
using SysaTro.Module.Wms.Domain.Transfer;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Application.ReceiptService.ViewModels;

namespace SysaTro.Module.Wms.Application.TransferService
{
    public class MapperConfig: IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Members whose source value is null or converts to an empty string are skipped, which
            // leaves the entity's default or existing value.
            cfg.CreateMap<TransferAddModel, TransferEntity>()
                .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));

            // These two maps have no condition, so null and empty values are copied like any other
            // value.
            cfg.CreateMap<TransferEntity, TransferUpdateModel>();
            
            cfg.CreateMap<TransferUpdateModel,TransferEntity>();

            // The outbound document takes its area, hold flag and QC flag from the transfer's
            // source side, uses the transfer key as its external key, and gets a fixed shipment
            // type; the same skip-empty rule applies.
            cfg.CreateMap<TransferEntity,ShipmentAddModel>()
            .ForMember(dest=>dest.AreaId,opt=>opt.MapFrom(src=>src.FromAreaId))
            .ForMember(dest=>dest.ExternShipmentKey,opt=>opt.MapFrom(src=>src.TransferKey))
            .ForMember(dest=>dest.ShipmentType,opt=>opt.MapFrom(src=>"15"))
            .ForMember(dest=>dest.HoldFlag,opt=>opt.MapFrom(src=>src.FromHoldFlag))
            .ForMember(dest=>dest.QcFlag,opt=>opt.MapFrom(src=>src.FromQcFlag))
            .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));

            // The inbound document takes its area from the destination area and uses the transfer
            // key as its external key.
            cfg.CreateMap<TransferEntity,ReceiptAddModel>()
            .ForMember(dest=>dest.AreaId,opt=>opt.MapFrom(src=>src.ToAreaId))
            .ForMember(dest=>dest.ExternReceiptKey,opt=>opt.MapFrom(src=>src.TransferKey))
            .ForMember(dest=>dest.ReceiptType,opt=>opt.MapFrom(src=>"17"))
            ///取调拨单据的from的批次信息
            .ForMember(dest=>dest.QcType,opt=>opt.MapFrom(src=>src.FromHoldFlag))
            .ForMember(dest=>dest.QcFlag,opt=>opt.MapFrom(src=>src.FromQcFlag))
            .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));
        }
    }
}
