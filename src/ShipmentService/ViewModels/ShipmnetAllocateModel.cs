/*
 * Carries a shipment id and its source order type, which defaults to WMS.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class ShipmnetAllocateModel
    {
        public long ShipmentId { get; set; }
        public SourceOrderType SourceOrderType { get; set; } = SourceOrderType.WMS;
    }
}
