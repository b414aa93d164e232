/*
 * Registers AutoMapper maps in both directions between the shipment detail entity and its update
 * and DTO models, plus a one-way map from the add model to the entity.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.ShipmentDetail;

namespace SysaTro.Module.Wms.Application.ShipmentDetailService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Skips any add-model member that is null or whose ToString is empty, so the
            // destination keeps its current value; SkuName "" leaves the entity's SkuName
            // untouched.
            cfg.CreateMap<ShipmentDetailAddModel, ShipmentDetailEntity>()
            .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));

            cfg.CreateMap<ShipmentDetailEntity, ShipmentDetailUpdateModel>();
            cfg.CreateMap<ShipmentDetailUpdateModel, ShipmentDetailEntity>();

            cfg.CreateMap<ShipmentDetailEntity, ShipmentDetailDto>();
            cfg.CreateMap<ShipmentDetailDto, ShipmentDetailEntity>();
        }
    }
}
