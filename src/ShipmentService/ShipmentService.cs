/*
 * Handles outbound shipment orders: paged listing, creating a header, soft-deleting a header with
 * its lines and pickings, editing, adding a batch of lines, and importing from Excel. Each public
 * method reports failures through an IResultModel with a message. Add and Delete write several
 * rows through one unit of work opened from WmsDbContext and commit it only when every step
 * reports success. Shared checks and side tasks, such as data-permission filtering, tactic-based
 * model checks and transmit logging, go through IUtilsService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Dapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.LogisticsTaskService;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.ShipmentDetailService;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain;
using EnumCommon = SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.Container;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Onsite;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.PickingDetail;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.Shipment.Models;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.Targa;
using SysaTro.Module.Wms.Domain.Threshold;
using SysaTro.Module.Wms.Domain.Transfer;
using SysaTro.Module.Wms.Domain.TransferDetail;
using SysaTro.Module.Wms.Domain.TransmitLog;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.LocationDefinition;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    public partial class ShipmentService : IShipmentService
    {
        private readonly IExcelHandler _excelHandler;
        private readonly IMapper _mapper;
        private readonly ILoginInfo _loginInfo;
        private readonly IShipmentRepository _repository;
        private readonly IShipmentDetailRepository _detailrepository;
        private readonly IInventoryRepository _inventoryrepository;
        private readonly IShipmentDetailService _shipmentDetailService;
        private readonly IPickingRepository _pickingRepository;
        private readonly IPickingDetailRepository _pickingDetailRepository;
        private readonly ITransferRepository _transferRepository;
        private readonly ITransferDetailRepository _transferDetailRepository;
        private readonly ILocationRepository _locationRepository;
        private readonly ILogisticsTaskRepository _logisticsTaskRepository;
        private readonly ITransmitLogRepository _transmitlogRepository;
        private readonly IZoneRepository _zoneRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IFacilityRepository _facilityRepository;
        private readonly IBarcodeInfoRepository _barcodeInfoRepository;
        private readonly IConfigProvider _configProvider;
        private readonly ISkuMasterDataRepository _skuMasterDataRepository;
        private readonly IPathRoute _pathRoute;
        /// <summary>
        /// Supplies the data-permission filter used by Query, the tactic check and transmit-log
        /// writer used by Add, and the bus config lookup.
        /// </summary>
        private readonly IUtilsService _utils;
        private readonly IMessageLogger _messageLogger;
        private readonly ILogisticsTaskService _logisticsTaskService;
        private readonly ILogger _logger;
        /// <summary>
        /// Opens the units of work that Add and Delete pass to each repository write so those
        /// writes are committed together.
        /// </summary>
        private readonly WmsDbContext _dbContext;

        /// <summary>
        /// All dependencies arrive by injection and are only stored here; no call is made until a
        /// method runs.
        /// </summary>
        public ShipmentService(IMapper mapper, IShipmentRepository repository, IShipmentDetailRepository detailrepository, IInventoryRepository inventoryrepository, IBarcodeInfoRepository barcodeInfoRepository, ILoginInfo loginInfo, IPathRoute pathRoute, ITransferRepository transferRepository, IPickingRepository pickingRepository, IPickingDetailRepository pickingDetailRepository, ILocationRepository locationRepository, ILogisticsTaskRepository logisticsTaskRepository, IUtilsService utils, IMessageLogger messageLogger, ITransferDetailRepository transferDetailRepository, ITransmitLogRepository transmitLogRepository, IZoneRepository zoneRepository, IExcelHandler excelHandler, IAreaRepository areaRepository, IFacilityRepository facilityRepository, ILogisticsTaskService logisticsTaskService, IConfigProvider configProvider, ILogger<ShipmentService> logger, WmsDbContext dbcontext, ISkuMasterDataRepository skuMasterDataRepository,
            IShipmentDetailService shipmentDetailService)
        {
            _mapper = mapper;
            _excelHandler = excelHandler;
            _loginInfo = loginInfo;
            _repository = repository;
            _detailrepository = detailrepository;
            _inventoryrepository = inventoryrepository;
            _transferRepository = transferRepository;
            _transferDetailRepository = transferDetailRepository;
            _pickingRepository = pickingRepository;
            _pickingDetailRepository = pickingDetailRepository;
            _locationRepository = locationRepository;
            _logisticsTaskRepository = logisticsTaskRepository;
            _transmitlogRepository = transmitLogRepository;
            _zoneRepository = zoneRepository;
            _areaRepository = areaRepository;
            _facilityRepository = facilityRepository;
            _barcodeInfoRepository = barcodeInfoRepository;
            _configProvider = configProvider;
            _pathRoute = pathRoute;
            _utils = utils;
            _logisticsTaskService = logisticsTaskService;
            _dbContext = dbcontext;
            _messageLogger = messageLogger;
            _logger = logger;
            _skuMasterDataRepository = skuMasterDataRepository;
            _shipmentDetailService = shipmentDetailService;
        }

        /// <summary>
        /// Lists shipment headers. When the Outbound step has its OutboundDataPermissions tactic
        /// enabled in WmsConfig, the repository's paging is switched off so every matching row is
        /// loaded, then FilterDataPermissions trims them to what the user may see and cuts out the
        /// requested page, returning that page with the filtered total. Otherwise the repository
        /// pages the query itself.
        /// </summary>
        public async Task<IResultModel> Query(ShipmentQueryModel model)
        {
            QueryResultModel<ShipmentEntity> result = new QueryResultModel<ShipmentEntity>();

            var config = _configProvider.Get<WmsConfig>();
            var filterDataPermissions = config.TacticsConfig.Exists(
                 m => m.WorkflowStep == EnumCommon.WorkflowStep.Outbound
                 && m.StepTactics == EnumCommon.StepTactics.OutboundDataPermissions
                 && m.Enabled == EnumCommon.Enabled.Enabled);

            if (filterDataPermissions)
            {
                // Paging must be off here, or the filter would see only one page and the total
                // would count only that page's visible rows.
                model.IsPaging = false;

                result.Rows = await _repository.Query(model);


                var (paginatedData, totalRecords) = await _utils.FilterDataPermissions(result.Rows.ToList(), model.Page.Index, model.Page.Size);

                result.Rows = paginatedData;
                result.Total = totalRecords;
            }
            else
            {
                result.Rows = await _repository.Query(model);

                // Total is read from model.TotalCount after the repository call, not counted from
                // the returned rows, which hold only one page.
                result.Total = model.TotalCount;
            }

            return ResultModel.Success(result);
        }

        /// <summary>
        /// Creates a shipment header: the area must exist and the model must pass the outbound
        /// header tactic check, then the header is inserted and a Creating transmit log is written
        /// in the same unit of work.
        /// </summary>
        public async Task<IResultModel> Add(ShipmentAddModel model)
        {
            // 对传入参数合法性检验
            var whs = _areaRepository.Find(m => m.Id == model.AreaId).ToList().FirstOrDefault();
            if (whs == null) return ResultModel.Failed("未找到仓库");
            // A failed check returns its own message before any unit of work is opened.
            IResultModel modelcheckResult = _utils.ModelTacticsCheck(model, "", "出库自建单表头检查");
            if (!modelcheckResult.Successful)
            {
                return ResultModel.Failed(modelcheckResult.Msg);
            }
            using var uow = _dbContext.NewUnitOfWork();
            
            var entity = _mapper.Map<ShipmentEntity>(model);
            // One generated id feeds both keys, so ShipmentKey and a defaulted ExternShipmentKey
            // differ only in their prefix; for example, if NextId returned 987 and the Shipment
            // prefix's integer value were 1, ShipmentKey would be "1987".
            var no = IdHelper.NextId().ToString();
            entity.ShipmentKey = ((int)EnumCommon.OrderPrefix.Shipment).ToInt().ToString() + no;
            entity.ExternShipmentKey = string.IsNullOrEmpty(entity.ExternShipmentKey) ? ((int)EnumCommon.OrderPrefix.ExternShipment).ToInt().ToString() + no : entity.ExternShipmentKey;
            // MakerName and ExternShipmentKey keep caller-supplied values and fall back only when
            // null or empty.
            entity.MakerName = string.IsNullOrEmpty(entity.MakerName) ? _loginInfo.AccountName : entity.MakerName;
            // WhseId always comes from the area found above, overriding whatever the mapped model
            // carried.
            entity.WhseId = whs.WhseId;
            var result = await _repository.AddAsync(entity, uow);
            
            //开始向事务日志表里记录向订单服务发送订单的信息
            var transmit = new TransmitLogEntity()
            {
                WhseId = entity.WhseId,
                TableName = "Shipment",
                EventName = EnumCommon.ShipmentStatus.Creating.ToString(),
                TransmitLogId = entity.Id,
                TransmitLogKey = entity.ShipmentKey
            };
            // The transmit log is written and the unit of work committed only when the insert
            // succeeded; on failure no commit is made.
            if (result)
            {
                await _utils.TransmitLog("Shipment", EnumCommon.ShipmentStatus.Creating.ToString(), entity.ShipmentKey, entity.Id, entity.WhseId, entity.AreaId, "", "", "", uow);
                uow.Commit();
            }
            return ResultModel.Result(result);
        }

        /// <summary>
        /// Soft-deletes a shipment header, its detail lines, the pickings whose parent is each
        /// line, and those pickings' details, all in one unit of work. It refuses when ExistsChild
        /// reports an open logistics task for the header.
        /// </summary>
        public async Task<IResultModel> Delete(long id)
        {
            bool result = true;

            if (await _repository.ExistsChild(id))
                return ResultModel.Failed("出库单存在未结案物流调度任务！");
            using var uow = _dbContext.NewUnitOfWork();
            var shipmentDetailEntity = await _detailrepository.Find(m => m.ParentId == id, true).ToListAsync();
            // Every step is chained with &&, so after the first failed soft delete the remaining
            // deletes are skipped, though the picking lookups still run, and result stays false.
            result = result && await _repository.SoftDeleteAsync(id, uow);
            for (int shipment = 0; shipment < shipmentDetailEntity.Count; shipment++)
            {
                // Pickings hang off individual detail lines, not the header, so they are found per
                // line by the line's Id.
                var pickingEntity  =  await _pickingRepository.Find(m=>m.ParentId==shipmentDetailEntity[shipment].Id).ToListAsync();
                for(int picking=0 ;picking<pickingEntity.Count ;picking++)
                {
                    var pickingDetailentity  = await _pickingDetailRepository.Find(m=>m.ParentId==pickingEntity[picking].Id).ToListAsync();
                    result=result&& await _pickingRepository.SoftDeleteAsync(pickingEntity[picking].Id,uow);
                    for(int pickingdetail = 0;pickingdetail<pickingDetailentity.Count;pickingdetail++)
                    {
                        result=result&& await _pickingDetailRepository.SoftDeleteAsync(pickingDetailentity[pickingdetail].Id,uow);
                    }

                }

                result = result && await _detailrepository.SoftDeleteAsync(shipmentDetailEntity[shipment].Id, uow);
            }

            // Commit happens only when every soft delete succeeded; a false result returns without
            // committing.
            if (result)
            {
                uow.Commit();
                return ResultModel.Result(result);
            } 
            else
            {
                return ResultModel.Result(result);
            }
        }

        /// <summary>
        /// Loads a header and maps it to the update model for editing; a missing id yields
        /// NotExists.
        /// </summary>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;

            var model = _mapper.Map<ShipmentUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// Maps the incoming fields onto the loaded entity, so columns outside the mapping keep
        /// their stored values, then saves without a unit of work or transmit log.
        /// </summary>
        public async Task<IResultModel> Update(ShipmentUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            _mapper.Map<ShipmentUpdateModel, ShipmentEntity>(model, entity);
            var result = await _repository.UpdateAsync(entity);

            return ResultModel.Result(result);
        }

        /// <summary>
        /// Delegates to IUtilsService with no shipment-specific handling.
        /// </summary>
        public async Task<IResultModel<BusCheckResultModel>> GetModelBusConfig(BusCheckRequestModel model)
        {
            return await _utils.GetModelBusConfig(model);
        }

        /// <summary>
        /// Adds a batch of detail lines to one shipment header, found from the first line's
        /// ParentId.
        /// </summary>
        public async Task<IResultModel> STDBatchAddDetail(BatchAddShipmentDetailModel model)
        {
            if (model == null) return ResultModel.Failed("参数为空");
            if (!model.ShipmentDetailList.Any()) return ResultModel.Failed("参数为空");
            var entity = await _repository.GetAsync(model.ShipmentDetailList[0].ParentId);
            if (entity == null)
            {
                return ResultModel.Failed("找不到出库单头信息");
            }
            var details = _mapper.Map<IEnumerable<ShipmentDetailEntity>>(model.ShipmentDetailList).ToList();
            // Every line is bound to that header whatever its own ParentId was, numbered from 1 in
            // list order and set to New; for three lines ShipmentLine becomes 1, 2 and 3 even if
            // the header already has lines.
            for (int i = 0; i < model.ShipmentDetailList.Count; i++)
            {
                details[i].ParentId = entity.Id;
                details[i].ShipmentKey = entity.ShipmentKey;
                details[i].ShipmentLine = (short)(i + 1);
                details[i].ShipmentDetailStatus = EnumCommon.ShipmentDetailStatus.New;
            }

            // All lines are inserted in one call without a unit of work, and no transmit log is
            // written.
            var result = await _detailrepository.AddAsync(details);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// Imports one shipment from an Excel file: the first data row supplies the header, every
        /// row becomes a detail line, and the result is created through Create. Any exception is
        /// returned as a failed result carrying its message.
        /// </summary>
        public async Task<IResultModel> ExcelImport(ImportModel model)
        {
            try
            {
                // The sheet layout is fixed: property names sit on row 3, data starts on row 4,
                // and columns are read from column 1.
                var importmodel = new ImportModel()
                {
                    FilePath = model.FilePath,

                    DataColStart = 1,

                    RowProperty = 3,

                    DataRowStart = 4
                };
                var list = new List<ShipmentImportDto>();
                list = (List<ShipmentImportDto>)_excelHandler.Import(importmodel, list);
                var shipmentCreateModel = new ShipmentCreateModel();
                if (list.Any())
                {
                    // Only the first row's header fields are used; header values on later rows are
                    // ignored.
                    var header = _mapper.Map<ShipmentAddModel>(list[0]);
                    var area = _areaRepository.Find(m => m.Id == header.AreaId).ToList().FirstOrDefault();
                    if (area == null) return ResultModel.Failed("导入失败，库区不存在");
                    // WhseId is set from the area found by AreaId, so the header and area always
                    // agree.
                    header.WhseId = area.WhseId;
                    var details = _mapper.Map<IEnumerable<ShipmentDetailAddModel>>(list).ToList();
                    shipmentCreateModel.ShipmentHeader = header;
                    shipmentCreateModel.ShipmentHeader.Details = details;
                    // A failed Create passes its message back unchanged; success returns an empty
                    // success result.
                    var result=await this.Create(shipmentCreateModel, null);
                    if (result.Successful)
                    {
                        return ResultModel.Success();

                    }
                    return ResultModel.Failed(result.Msg);
                }

                // An empty sheet, with no data rows from row 4 on, ends here.
                return ResultModel.Failed("导入失败，请检查导入数据");
            }
            catch (Exception ex)
            {
                return ResultModel.Failed(ex.Message);
            }
        }
    }
}
