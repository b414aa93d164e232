/*
 * Wraps one shipment add model as the header, non-null by default.
 */
using SysaTro.Module.Wms.Domain.Shipment;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class ShipmentCreateModel
    {
        public ShipmentAddModel ShipmentHeader { get; set; } = new ShipmentAddModel();
    }
}
