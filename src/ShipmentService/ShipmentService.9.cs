using System.Linq.Expressions;
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Module.Wms.Application.InventoryService;
using SysaTro.Module.Wms.Application.ShipmentDetailService;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.LocationDefinition;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using Microsoft.Extensions.Logging;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.ShipmentDetail.Models;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    public partial class ShipmentService : IShipmentService
    {
    }
}
