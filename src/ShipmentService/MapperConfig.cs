/*
 * Registers AutoMapper maps between shipment import rows, add and update models, DTOs and
 * entities. The three maps from the import row and the add model copy a member only when the
 * source value is non-null and its string form is not empty. A skipped member keeps the
 * destination's own default. The other maps copy every matching member.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.ShipmentDetail;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // For example, an import row with a null OrderDate leaves ShipmentAddModel.OrderDate
            // at its DateTime.Now default, and a null Executer leaves it at "WMS".
            cfg.CreateMap<ShipmentImportDto, ShipmentAddModel>().ForAllMembers(
                opt => opt.Condition((src, dest, sourceMember) => sourceMember!=null && sourceMember.ToString() != ""));
            cfg.CreateMap<ShipmentImportDto, ShipmentDetailAddModel>().ForAllMembers(
                opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<ShipmentAddModel, ShipmentEntity>().ForAllMembers(
                opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<ShipmentEntity, ShipmentUpdateModel>();
            cfg.CreateMap<ShipmentUpdateModel, ShipmentEntity>();
            cfg.CreateMap<ShipmentEntity, ShipmentDetailEntity>();
            cfg.CreateMap<ShipmentEntity, ShipmentDto>();
            cfg.CreateMap<ShipmentDto, ShipmentEntity>();
        }
    }
}
