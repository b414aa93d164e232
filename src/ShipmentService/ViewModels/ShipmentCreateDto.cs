/*
 * Wraps one shipment DTO as the header, created up front so that its Details list can be reached
 * at once.
 */
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.Shipment;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class ShipmentCreateDto
    {
        public ShipmentDto ShipmentHeader { get; set; } = new ShipmentDto();
    }
}
