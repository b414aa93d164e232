/*
 * Provides the barcode-information application service, holding an AutoMapper mapper and a barcode
 * info repository that arrive through the constructor and stay fixed for the service's lifetime.
 */
using AutoMapper;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.Shipment.Models;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Module.Wms.Domain;
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.PickingDetail;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using Dapper;
using SysaTro.Module.Wms.Domain.Transfer;
using SysaTro.Module.Wms.Domain.TransferDetail;
using SysaTro.Module.Wms.Domain.Targa;
using SysaTro.Module.Wms.Domain.TransmitLog;
using Microsoft.Extensions.Options;
using SysaTro.Lib.OSS.Abstractions;
using Newtonsoft.Json;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Zone;
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.Onsite;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Application.LogisticsTaskService;
using SysaTro.Module.Wms.Domain.WmsParameter;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Threshold;
using SysaTro.Module.Wms.Domain.Container;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.WmsBill;
using SysaTro.Module.Wms.Domain.Inv_Lp;
using SysaTro.Module.Wms.Domain.License;
using SysaTro.Module.Common.Domain.VersionControl;
using SysaTro.Module.Cms.Domain;

namespace SysaTro.Module.Wms.Application.BarcodeInfo
{
    /// <summary>
    /// Implements IBarcodeInfoService; its only state is the two read-only dependencies below, set
    /// once in the constructor.
    /// </summary>
    public class BarcodeInfoService : IBarcodeInfoService
    {
        /// <summary>
        /// Repository for barcode info records; being read-only, it cannot be replaced after
        /// construction.
        /// </summary>
        private readonly IBarcodeInfoRepository _repository;
        /// <summary>
        /// AutoMapper instance received by injection and kept for object mapping.
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// Both arguments come from dependency injection and are stored as given, with no null
        /// checks.
        /// </summary>
        public BarcodeInfoService(IMapper mapper, IBarcodeInfoRepository repository)
        {
            _mapper = mapper;
            _repository = repository;
        }
    }
}
