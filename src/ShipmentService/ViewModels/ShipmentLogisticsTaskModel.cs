/*
 * Bundles what is needed for a shipment's logistics task: the task paths, the shipment and
 * inventory entities, the out-port and pick-station locations, a group, a device value and three
 * free fields.
 */
using System.Collections.Generic;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Application.Core;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class ShipmentLogisticsTaskModel
    {
        /// <summary>
        /// LogisticsTaskPaths has no initializer, so it is null until it is set.
        /// </summary>
        public List<LogisticsTaskPath> LogisticsTaskPaths { get; set; }
        public ShipmentEntity? ShipmentEntity { get; set; }
        public InventoryEntity? InventoryEntity { get; set; }
        public string? Group { get; set; }
        public int DoDevice { get; set; }
        public SourceOrderType SourceOrderType { get; set; } = SourceOrderType.WMS;
        public LocationEntity? OutPortLoctationEntity { get; set; }
        public LocationEntity? PickStationLoctationEntity { get; set; }
        public string? Udf01 { get; set; }
        public string? Udf02 { get; set; }
        public string? Udf03 { get; set; }
    }
}
