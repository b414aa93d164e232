/*
 * Carries shipment detail entities to be added together as one batch.
 */
using System.Collections.Generic;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Package;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.ShipmentDetail.Models;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.Sto;
using SysaTro.Module.Wms.Domain.Warehouse;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class BatchAddShipmentDetailModel
    {
        /// <summary>
        /// The list starts empty rather than null, so callers can append to it at once.
        /// </summary>
        public List<ShipmentDetailEntity> ShipmentDetailList { get; set; } = new List<ShipmentDetailEntity>();
    }
}
