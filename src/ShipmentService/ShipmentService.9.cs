using System.Linq.Expressions;
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Module.Wms.Application.Core.Hand;
using SysaTro.Module.Wms.Application.Core.Interflow;
using SysaTro.Module.Wms.Application.Core.IOClient;
using SysaTro.Module.Wms.Application.Core.WaveProcess;
using SysaTro.Module.Wms.Application.Core.WcsProcess;
using SysaTro.Module.Wms.Application.InventoryResultService.ViewModels;
using SysaTro.Module.Wms.Application.InventoryService;
using SysaTro.Module.Wms.Application.ShipmentDetailService;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Application.UserDefinedOrderService;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.InventoryTrace;
using SysaTro.Module.Wms.Domain.LocationDefinition;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using Microsoft.Extensions.Logging;
using GxPagerInput = SysaTro.Module.Wms.Domain.Location.Models.GxPagerInput;
using SysaTro.Module.Wms.Domain.Lottables;
using SysaTro.Module.Wms.Domain.PalletLabel;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.ShipmentDetail.Models;
using SysaTro.Module.Wms.Domain.ShipmentProcessLabel;
using SysaTro.Module.Wms.Domain.ShipmentProcessLabel.Models;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    public partial class ShipmentService : IShipmentService
    {
    }
}
