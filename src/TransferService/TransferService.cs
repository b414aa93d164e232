/*
 * Manages warehouse transfer orders: header and detail CRUD, plus the stages a transfer passes
 * through afterwards. Create writes the header and its lines, then builds a linked shipment and
 * receipt whose external keys are the generated transfer key; each line gets a fresh RefLot, the
 * key the later stages use to find it. TransferOutLogisticsTask and TransferInPalletize both
 * locate the transfer through a detail still in AwaitOutExecute status, and palletizing moves
 * those details to AwaitTransferIn, so task creation for a lot has to come first.
 * UpdatePlaceOfDischarge moves a header from Execute to InExecute, which TransferInPalletize then
 * advances to TransferIn. TransferExecute handles same-area transfers by booking inventory onto
 * new lots. Methods taking an optional unit of work commit and dispose only the one they create
 * themselves.
 */
using AutoMapper;
using SysaTro.Lib.Mapper;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Lib.Utils.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;
using System.Linq.Expressions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Abstractions.Enums;
using SysaTro.Module.Wms.Application.TransferService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Application.InventoryService.ViewModels;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.SkuMasterData;

namespace SysaTro.Module.Wms.Application.TransferService
{
    /// <summary>
    /// 服务类
    /// </summary>
    public class TransferService : ITransferService
    {
        /// <summary>
        /// Maps request models to entities and builds the shipment, receipt, palletize,
        /// logistics-task and inventory models from transfer, picking and task entities.
        /// </summary>
        private readonly IMapper _mapper;
        private readonly Domain.Transfer.ITransferRepository _repository;
        private readonly Domain.TransferDetail.ITransferDetailRepository _detailRepository;
        private readonly Domain.Shipment.IShipmentRepository _shipmentRepository;
        private readonly ShipmentService.IShipmentService _shipmentService;
        private readonly ReceiptService.IReceiptService _receiptService;
        private readonly PalletizeService.IPalletizeService _palletizeService;
        private readonly LogisticsTaskService.ILogisticsTaskService _logisticsTaskService;
        private readonly Domain.Picking.IPickingRepository _pickingRepository;
        private readonly Domain.Inventory.IInventoryRepository _inventoryRepository;
        private readonly Domain.PickingDetail.IPickingDetailRepository _pickingDetailRepository;
        /// <summary>
        /// Resolves a "loading-discharge" path template into ordered legs for Create and
        /// TransferOutLogisticsTask.
        /// </summary>
        private readonly Application.Abstractions.IPathRoute _pathRoute;
        private readonly Domain.Location.ILocationRepository _locationRepository;
        private readonly Domain.LogisticsTask.ILogisticsTaskRepository _logisticsTaskRepository;
        private readonly Domain.Area.IAreaRepository _areaRepository;
        private readonly Domain.Facility.IFacilityRepository _facilityRepository;
        private readonly Domain.Receipt.IReceiptRepository _receiptRepository;
        private readonly Domain.ReceiptDetail.IReceiptDetailRepository _receiptDetailRepository;
        /// <summary>
        /// Supplies the business-config lookup and the TransmitLog call made when TransferExecute
        /// finishes a header.
        /// </summary>
        private readonly Core.IUtilsService _utils;
        private readonly Lib.Config.Abstractions.IConfigProvider _configProvider;
        private readonly Domain.SkuMasterData.ISkuMasterDataRepository _skuMasterDataRepository;
        /// <summary>
        /// Source of a new unit of work whenever a method is called without one.
        /// </summary>
        private readonly Infrastructure.Repositories.WmsDbContext _dbContext;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="repository"></param>
        /// <param name="detailRepository"></param>
        /// <param name="shipmentService"></param>
        /// <param name="shipmentRepository"></param>
        /// <param name="receiptService"></param>
        /// <param name="receiptRepository"></param>
        public TransferService(IMapper mapper, 
            Domain.Transfer.ITransferRepository repository, 
            Domain.TransferDetail.ITransferDetailRepository detailRepository,
            ShipmentService.IShipmentService shipmentService,
            ReceiptService.IReceiptService receiptService,
            Domain.Receipt.IReceiptRepository receiptRepository,
            Domain.Area.IAreaRepository areaRepository,
            PalletizeService.IPalletizeService palletizeService,
            Application.Abstractions.IPathRoute pathRoute,
            LogisticsTaskService.ILogisticsTaskService logisticsTaskService,
            Domain.ReceiptDetail.IReceiptDetailRepository receiptDetailRepository,
            Domain.Shipment.IShipmentRepository shipmentRepository,
            Domain.Inventory.IInventoryRepository inventoryRepository,
            Domain.Picking.IPickingRepository pickingRepository,
            Domain.PickingDetail.IPickingDetailRepository pickingDetailRepository,
            Domain.Location.ILocationRepository locationRepository,
            Domain.LogisticsTask.ILogisticsTaskRepository logisticsTaskRepository,
            Core.IUtilsService utils,
            Domain.Facility.IFacilityRepository facilityRepository,
            Lib.Config.Abstractions.IConfigProvider configProvider,
            Infrastructure.Repositories.WmsDbContext dbcontext,
            Domain.SkuMasterData.ISkuMasterDataRepository skuMasterDataRepository)
        {
            _mapper = mapper;
            _repository = repository;
            _detailRepository = detailRepository;
            _shipmentRepository = shipmentRepository;
            _shipmentService = shipmentService;
            _receiptService = receiptService;
            _palletizeService = palletizeService;
            _logisticsTaskService = logisticsTaskService;
            _inventoryRepository = inventoryRepository;
            _pickingRepository = pickingRepository;
            _pickingDetailRepository = pickingDetailRepository;
            _receiptRepository = receiptRepository;
            _receiptDetailRepository = receiptDetailRepository;
            _areaRepository = areaRepository;
            _pathRoute = pathRoute;
            _locationRepository = locationRepository;
            _logisticsTaskRepository = logisticsTaskRepository;
            _areaRepository = areaRepository;
            _facilityRepository = facilityRepository;
            _utils = utils;
            _configProvider = configProvider;
            _dbContext = dbcontext;
            _skuMasterDataRepository = skuMasterDataRepository;
        }

        /// <summary>
        /// 多条件查询
        /// </summary>
        /// <param name="model">多条件模型</param>
        public async Task<IResultModel> Query(Domain.Transfer.Models.TransferQueryModel model)
        {
            // Rows is assigned before Total in the initializer, so TotalCount is read from the
            // model only after the repository query has run on it.
            var result = new QueryResultModel<Domain.Transfer.TransferEntity>()
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount

            };

            return result.ToSuccessResult();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model">添加模型</param>
        public async Task<IResultModel> Add(TransferAddModel model)
        {
            var entity = _mapper.Map<Domain.Transfer.TransferEntity>(model);

            // Both areas must exist before anything is written; only the source area's warehouse
            // is used, to stamp WhseId.
            var fromArea = await _areaRepository.GetAsync(model.FromAreaId);
            if (fromArea == null) return $"调拨单创建异常=>报文数据异常,自库区(FromAreaId)【{model.FromAreaId}】找不到对应库区".ToFailResult<string>();
            var toArea = await _areaRepository.GetAsync(model.ToAreaId);
            if (toArea == null) return $"调拨单创建异常=>报文数据异常,至库区(ToAreaId)【{model.ToAreaId}】找不到对应库区".ToFailResult<string>();

            // The key is the integer value of the TransferOrder prefix, written as decimal text,
            // followed by the next generated id; with a prefix value of 7 and an id of 1001 it
            // would be "71001".
            entity.TransferKey = ((int)(OrderPrefix.TransferOrder)).ToString() + IdHelper.NextId();
            entity.TransferStatus = TransferStatus.AwaitExecute;
            entity.WhseId = fromArea.WhseId;
            var result = await _repository.AddAsync(entity);
            return result.ToResult();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">数据id</param>
        public async Task<IResultModel> Delete(long id)
        {
            // Every later step is ANDed into this flag, so once one delete fails the short-circuit
            // skips the awaits that follow.
            bool result = true;
            // Detail rows and the header are soft-deleted inside this unit of work, and it is
            // committed only if every delete succeeds.
            using var uow = _dbContext.NewUnitOfWork();

            var transfer = _repository.Get(id);
            if (transfer == null) return "调拨单不存在".ToFailResult();

            // Detail lines are matched by TransferKey rather than by ParentId.
            var transferDetail = await _detailRepository.Find(m => m.TransferKey == transfer.TransferKey).ToListAsync();
            for (int transferdetail = 0; transferdetail < transferDetail.Count; transferdetail++)
            {
                // The loop still runs to the end after a failure, but short-circuiting means no
                // further deletes are issued.
                result = result && await _detailRepository.SoftDeleteAsync(transferDetail[transferdetail].Id, uow);
            }

            // Linked inbound and outbound orders are found through their external key, which
            // Create sets from the transfer key; they are deleted through their own services
            // without this unit of work. After the first failed delete the rest are skipped.
            var receipts = await _receiptRepository.Find(n => n.ExternReceiptKey == transfer.TransferKey).ToListAsync();
            for (int receipt = 0; receipt < receipts.Count; receipt++)
            {
                result = result && (await _receiptService.Delete(receipts[receipt].Id)).Successful;
            }
            var shipments = await _shipmentRepository.Find(r => r.ExternShipmentKey == transfer.TransferKey).ToListAsync();
            for (int shipment = 0; shipment < shipments.Count; shipment++)
            {
                result = result && (await _shipmentService.Delete(shipments[shipment].Id)).Successful;
            }

            result = result && await _repository.SoftDeleteAsync(id, uow);

            // Without the commit, the detail and header soft-deletes made through this unit of
            // work are not committed when it is disposed at the end of the method.
            if (result)
            {
                uow.Commit();
                return result.ToResult();
            }
            return result.ToResult();
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="id">数据Id</param>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            // A missing id yields the shared NotExists result rather than a message.
            if (entity == null) return ResultModel.NotExists;

            var model = _mapper.Map<TransferUpdateModel>(entity);
            return model.ToSuccessResult();
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model">更新模型</param>
        public async Task<IResultModel> Update(TransferUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // Mapping onto the loaded entity means the model's mapped members overwrite the stored
            // values, and everything else keeps what was read.
            _mapper.Map(model, entity);

            var result = await _repository.UpdateAsync(entity);
            return result.ToResult();
        }

        /// <summary>
        /// 获取模型业务配置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel<BusCheckResultModel>> GetModelBusConfig(BusCheckRequestModel model)
        {
            // Pure delegation to the utility service; this class adds nothing to the result.
            return await _utils.GetModelBusConfig(model);
        }

        /// <summary>
        /// 调拨单批量添加明细
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> STDBatchAddDetail(BatchAddTransferDetailModel model)
        {
            if (model == null) return ResultModel.Failed("参数为空");
            if (!model.TransferDetailList.Any()) return ResultModel.Failed("参数为空");

            // The header comes from the first line's ParentId, and every line in the batch is then
            // attached to that header whatever ParentId it carried.
            var entity = await _repository.GetAsync(model.TransferDetailList[0].ParentId);
            if (entity == null) return "找不到调拨单头信息".ToFailResult();

            // The mapped list keeps the order and count of the input, which the index loop below
            // relies on when pairing positions.
            var details = _mapper.Map<IEnumerable<Domain.TransferDetail.TransferDetailEntity>>(model.TransferDetailList).ToList();

            for (int i = 0; i < model.TransferDetailList.Count; i++)
            {
                details[i].ParentId = entity.Id;
                details[i].TransferKey = entity.TransferKey;
                // Line numbers follow input order and start at 1 on each call, so a batch of three
                // gets 1, 2 and 3.
                details[i].TransferLine = (short)(i + 1);
                details[i].TransferDetailStatus = TransferDetailStatus.AwaitExecute;
            }

            var result = await _detailRepository.AddAsync(details);

            return result.ToResult();
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="model">创建模型</param>
        public async Task<IResultModel> Create(TransferCreateModel model, IUnitOfWork uow = null)
        {
            Boolean result = true;

            string altMsg = string.Empty;

            // True means the caller owns the unit of work, so commit and dispose are left to the
            // caller; false means this method created it and finishes it below.
            var hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }

            try
            {
                if (!string.IsNullOrEmpty(model.TransferHeader.ExternKey))
                {
                    // A header whose ExternKey already exists returns HasExists before anything is
                    // written, which makes repeated requests with the same external key
                    // idempotent.
                    if (await _repository.ExistsAsync(m => m.ExternKey.Equals(model.TransferHeader.ExternKey)))
                    {
                        return ResultModel.HasExists;
                    }
                }

                if (model.TransferHeader == null || model.TransferHeader.Details == null)
                {
                    result = false;
                    return "调拨单创建异常=>报文数据异常".ToFailResult();
                }

                // Only the source area is checked; it supplies WhseId, and later its id becomes
                // the fallback allocation area of the shipment lines.
                var fromArea = await _areaRepository.GetAsync(model.TransferHeader.FromAreaId);
                if (fromArea == null)
                {
                    result = false;
                    return $"调拨单创建异常=>报文数据异常,自库区(FromAreaId)【{model.TransferHeader.FromAreaId}】找不到对应库区".ToFailResult<string>();
                }

                var config = _configProvider.Get<WmsConfig>();

                var header = _mapper.Map<Domain.Transfer.TransferEntity>(model.TransferHeader);
                // Same key format as Add, and the later lookups by ExternReceiptKey and
                // ExternShipmentKey depend on it.
                header.TransferKey = ((int)(OrderPrefix.TransferOrder)).ToString() + IdHelper.NextId();
                header.TransferStatus = TransferStatus.AwaitExecute;
                header.WhseId = fromArea.WhseId;
                // The details below take header.Id as their ParentId, read after this add.
                result = result && await _repository.AddAsync(header, uow);

                var details = _mapper.Map<IEnumerable<Domain.TransferDetail.TransferDetailEntity>>(model.TransferHeader.Details).ToList();

                // This check runs after the header has been added to the unit of work; returning
                // skips the commit, so the header is kept only if a caller-owned unit of work is
                // committed.
                if (!details.Any()) 
                {
                    result = false;
                    return "调拨单创建报文明细不能为空".ToFailResult();
                }

                // Each line gets its own RefLot; TransferOutLogisticsTask, TransferInPalletize and
                // TransferExecute later find details, receipt details and inventory through it.
                for (int i = 0; i < details.Count; i++)
                {
                    //增加批次
                    var reflot = IdHelper.NextId().ToString();

                    details[i].TransferKey = header.TransferKey;
                    details[i].ParentId = header.Id;
                    // The short line number is the 1-based position in the request's detail list.
                    details[i].TransferLine = (short)(i + 1);
                    details[i].RefLot = reflot;


                }
                result = result && await _detailRepository.AddAsync(details, uow);

                var shipmentCreateModel = new ShipmentService.ViewModels.ShipmentCreateModel();
                // The shipment header is mapped from the transfer header, marked as
                // transfer-sourced, and given the storer of the first line only.
                shipmentCreateModel.ShipmentHeader = _mapper.Map<ShipmentService.ViewModels.ShipmentAddModel>(header);
                shipmentCreateModel.ShipmentHeader.SourceOrderType = SourceOrderType.TransferSource;
                shipmentCreateModel.ShipmentHeader.StorerKey = details[0].FromStorerKey;
                var shipmentDetails = _mapper.Map<IEnumerable<ShipmentDetailService.ViewModels.ShipmentDetailAddModel>>(details).ToList();
                shipmentCreateModel.ShipmentHeader.Details = shipmentDetails;
                foreach (var item in shipmentCreateModel.ShipmentHeader.Details)
                {
                    // Lines whose allocation area is null or 0 fall back to the transfer's source
                    // area.
                    if (item.AllocateAreaId == null || item.AllocateAreaId == 0)
                    {
                        item.AllocateAreaId = header.FromAreaId;
                    }
                }

                var receiptCreateModel = new ReceiptService.ViewModels.ReceiptCreateModel();
                // The receipt is built the same way and gets the first line's source storer as
                // well.
                receiptCreateModel.ReceiptHeader = _mapper.Map<ReceiptService.ViewModels.ReceiptAddModel>(header);
                receiptCreateModel.ReceiptHeader.SourceOrderType = SourceOrderType.TransferSource;
                receiptCreateModel.ReceiptHeader.StorerKey = details[0].FromStorerKey;
                var receiptDetails = _mapper.Map<IEnumerable<ReceiptDetailService.ViewModels.ReceiptDetailAddModel>>(details).ToList();
                receiptCreateModel.ReceiptHeader.Details = receiptDetails;
                //计算路线
                if (header.PlaceOfLoading.NotNull() && header.PlaceOfDischarge.NotNull())
                {
                    // The template is loading and discharge joined by a dash, so "A1" and "D9"
                    // resolve "A1-D9"; the path is only resolved when both are set.
                    var pathroutes = await _pathRoute.ResolvePathTemplate(header.PlaceOfLoading + "-" + header.PlaceOfDischarge, PathType.DefaultPath);
                    if (pathroutes.Successful)
                    {
                        if (pathroutes.Data != null)
                        {
                            var pathLines = pathroutes.Data;
                            // The shipment's loading place is the end of the first leg and the
                            // receipt's is the start of the last; for legs A1→M1, M1→M2, M2→D9 the
                            // shipment gets M1 and the receipt M2.
                            shipmentCreateModel.ShipmentHeader.PlaceOfLoading = pathLines[0].EndStation.StationCode;
                            receiptCreateModel.ReceiptHeader.PlaceOfLoading = pathLines[pathLines.Count - 1].StartStation.StationCode;
                        }
                    }
                    else
                    {
                        // A failed resolution stops creation; a successful one with null Data
                        // leaves the mapped loading places untouched.
                        return $"调拨单创建出库清单执行异常=>{pathroutes.Msg}".ToFailResult();
                    }
                }

                // The shipment is created before the receipt, and both join this unit of work, so
                // either failure returns before the commit below.
                var shipmentCreateResult = await _shipmentService.Create(shipmentCreateModel, uow);
                if (!shipmentCreateResult.Successful)
                {
                    result = false;
                    return $"调拨单创建出库清单执行异常=>{shipmentCreateResult.Msg}".ToFailResult();
                }

                var receiptCreateResult = await _receiptService.Create(receiptCreateModel, uow);
                if (!receiptCreateResult.Successful)
                {
                    result = false;
                    return $"调拨单创建出库清单执行异常=>{receiptCreateResult.Msg}".ToFailResult();
                }

                if (!hasTran)
                {
                    // Commits only a unit of work created here, and only when every step
                    // succeeded.
                    if (result) uow.Commit();
                }
                return result.ToResult();

            }
            catch (Exception ex)
            {
                result = false;
                // The whole exception, stack trace included, goes into the failure message.
                return $"调拨单创建执行异常=>{ex}".ToFailResult();

            }
            finally
            {
                if (!hasTran)
                {
                    // Disposal happens in finally, so an early return or exception still releases
                    // a unit of work created here.
                    uow.Dispose();
                }
            }

        }

        /// <summary>
        /// 调拨出库创建调度任务
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        public async Task<IResultModel> TransferOutLogisticsTask(TransferOutLogisticsTaskModel model, IUnitOfWork uow = null)
        {
            Boolean result = true;

            var altMsg = string.Empty;

            var hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }

            try
            {

                if (model == null)
                {
                    result = false;
                    return "调拨移库调度任务创建执行异常=>请求报文为空".ToFailResult();
                }

                // The receipt lot is the only key used to find picking rows, existing tasks and
                // the transfer.
                if (model.ReceiptLot.IsNull())
                {
                    result = false;
                    return "调拨移库调度任务创建执行异常=>入库批次为空".ToFailResult();
                }

                // Enabled picking rows for the lot; the first row's RefLot is the one used to find
                // the transfer.
                var pickingList = await _pickingRepository.Find(m => m.ReceiptLot == model.ReceiptLot && m.Enabled == Enabled.Enable).ToListAsync();
                if (pickingList.Count == 0)
                {
                    result = false;
                    return $"调拨移库调度任务创建执行异常=>找不到入库批次【{model.ReceiptLot}】对应的拣货数据".ToFailResult();
                }
                var transferList = _repository.Find(m => m.Enabled == Enabled.Enable);
                // Yields the ParentIds of enabled details with that RefLot still in
                // AwaitOutExecute, used as an IN filter on the transfer headers.
                var transferdetailList = _detailRepository.Find(m => m.RefLot == pickingList[0].RefLot && m.TransferDetailStatus == TransferDetailStatus.AwaitOutExecute && m.Enabled == Enabled.Enable).Select(m => m.ParentId);
                // The first enabled header whose Id is in that set; the null check below covers
                // the case with no match.
                var transferEntity = await transferList.Where(m => m.Id, QueryOperator.In, transferdetailList).FirstAsync();

                if (transferEntity == null)
                {
                    result = false;
                    return $"调拨移库调度任务创建执行异常=>找不到入库批次【{model.ReceiptLot}】调拨明细状态为【调出】的调拨明细数据".ToFailResult();
                }

                // Existing TransferOut tasks for the lot are required: the first one is the
                // template for every new task, and their highest GroupPriority anchors the new
                // priorities.
                var outLogisticsTasks = await _logisticsTaskRepository.Find(t => t.ReceiptLot == model.ReceiptLot && t.LogisticsType == LogisticsType.TransferOut).ToListAsync();
                if (outLogisticsTasks.Count == 0)
                {
                    result = false;
                    return $"调拨移库调度任务创建执行异常=>找不到入库批次【{model.ReceiptLot}】对应的出库调度任务".ToFailResult();
                }

                // With either place missing this returns success and creates no tasks at all.
                if (string.IsNullOrEmpty(transferEntity.PlaceOfLoading) || string.IsNullOrEmpty(model.PlaceOfDischarge))
                {
                    return "调拨移库调度任务创建执行异常 =>装货位置和卸货位置不是同时传值时，说明没有中间站点，可以直接从起始仓库调到目标站点，不用创建调拨移库任务".ToSuccessResult();
                }

                var batchLogisticsTaskCreateModel = new LogisticsTaskService.ViewModels.BatchLogisticsTaskCreateModel();

                //计算路线
                var pathroutes = await _pathRoute.ResolvePathTemplate(transferEntity.PlaceOfLoading + "-" + model.PlaceOfDischarge, PathType.DefaultPath);
                if (pathroutes.Successful)
                {
                    if (pathroutes.Data != null)
                    {

                        var pathLines = pathroutes.Data;
                        // GroupPriority is nullable; Max takes the highest set value among the out
                        // tasks.
                        var maxPriority = outLogisticsTasks.Max(t => t.GroupPriority);
                        // i counts every leg, including the skipped ones, so the priorities below
                        // can have gaps.
                        for (int i = 0; i < pathLines.Count; i++)
                        {
                            var item = pathLines[i];
                            // Task-point and sub-task nodes never produce a task.
                            if (item.NodeType == NodeType.TaskPoint || item.NodeType == NodeType.SubTask)
                                continue;

                            //取不到 StartStation 或者 EndStation 站点即取不到站点代码，
                            //为null的情况下直接跳过当前循环
                            if (item.StartStation == null && item.EndStation == null)
                                continue;

                            var start = item.StartStation;
                            var end = item.EndStation;

                            // A leg with an end station but no start station makes no task.
                            if (start == null || !start.Next)
                            {
                                // Legs whose start station has Next false are skipped as well.
                                continue;
                            }

                            // For a start station of type Area only warehouse-area locations
                            // match; for other types only non-warehouse-area ones.
                            var startStationEntity = await _locationRepository.Find(m => m.StationCode == start.StationCode && m.Enabled == Enabled.Enable)
                                .WhereIf(start.StationType == StationType.Area, m => m.AreaType == AreaType.WarehouseArea, m => m.AreaType != AreaType.WarehouseArea)
                                .FirstAsync();

                            if (startStationEntity == null)
                            {
                                return $"调拨移库调度任务创建执行异常=>站点代码【{start.StationCode}】，站点类型【{start.StationType.ToDescription()}】找不到有效的站点数据".ToFailResult();
                            }

                            // The end station is looked up with the same area-type rule as the
                            // start.
                            var endStationEntity = await _locationRepository.Find(m => m.StationCode == end.StationCode && m.Enabled == Enabled.Enable)
                                .WhereIf(end.StationType == StationType.Area, m => m.AreaType == AreaType.WarehouseArea, m => m.AreaType != AreaType.WarehouseArea)
                                .FirstAsync();

                            if (endStationEntity == null)
                            {
                                return $"调拨移库调度任务创建执行异常=>站点代码【{end.StationCode}】，站点类型【{end.StationType.ToDescription()}】找不到有效的站点数据".ToFailResult();
                            }
                            // When no facility is bound to the start location, the task goes to a
                            // fork stacker with device id 0.
                            var device = LogisticsDevice.ForkStacker;
                            int deviceId = 0;
                            // The facility bound to the start location decides the device through
                            // its loading mode.
                            var facility = await _facilityRepository.Find(m => m.LocationId == startStationEntity.Id).FirstAsync();

                            if (facility != null)
                            {
                                switch (facility.LoadingMode)
                                {
                                    case LoadingMode.Pallet:
                                        device = LogisticsDevice.Stacking;
                                        // For pallet loading a stacker is picked in the start
                                        // location's area and lane; enabled ones in Use or Error
                                        // status qualify, and the first is taken.
                                        var deviceEntitys = await _facilityRepository.Find(m => m.AreaId == startStationEntity.AreaId && m.Lane == startStationEntity.Lane && m.FacilityType == FacilityType.Stacker && m.Enabled == Enabled.Enable).ToListAsync();

                                        var deviceList = deviceEntitys.Where(t => t.FacilityStatus == FacilityStatus.Use || t.FacilityStatus == FacilityStatus.Error).Select(t => new
                                        {
                                            DeviceId = t.Id,
                                            t.MultiTask
                                        }).ToList();
                                        if (deviceList.Count == 0)
                                        {
                                            return $"调拨移库调度任务创建执行异常=>存储区站点【{startStationEntity.StationCode}】所在巷道【{startStationEntity.Lane}】找不到可用的堆堆机设备".ToFailResult();
                                        }
                                        deviceId = deviceList[0].DeviceId.ToInt();
                                        break;
                                    case LoadingMode.RollCage:
                                        device = LogisticsDevice.ForkStacker;
                                        break;
                                    case LoadingMode.Belt:
                                        device = LogisticsDevice.Conveyor;
                                        break;
                                    case LoadingMode.Exchange:
                                        device = LogisticsDevice.ForkStacker;
                                        break;
                                    case LoadingMode.None:
                                        // A start station whose loading mode is None fails the
                                        // whole call, and no task is created for any leg.
                                        return $"调拨移库调度任务创建执行异常=>路线站点【{start}】绑定定的上料方式不支持".ToFailResult();
                                    default:
                                        device = LogisticsDevice.ForkStacker;
                                        break;
                                }
                            }

                            // Each task copies the first out task and then overrides barcode,
                            // area, device, type, endpoints, priority and the three user fields.
                            var batchLogisticsTaskInHeader = _mapper.Map<LogisticsTaskService.ViewModels.LogisticsTaskAddModel>(outLogisticsTasks[0]);
                            batchLogisticsTaskInHeader.Lpn = model.ToBarCode;
                            batchLogisticsTaskInHeader.AreaId = startStationEntity.AreaId;
                            batchLogisticsTaskInHeader.LogisticsDevice = device;
                            batchLogisticsTaskInHeader.LogisticsType = LogisticsType.TransferIn;
                            batchLogisticsTaskInHeader.DoDevice = deviceId;
                            batchLogisticsTaskInHeader.LocFrom = startStationEntity.Id;
                            batchLogisticsTaskInHeader.LocTo = endStationEntity.Id;
                            // Priority counts down from 100; with a highest out priority of 3, leg
                            // 0 gets 97 and leg 2 gets 95, even when leg 1 was skipped.
                            batchLogisticsTaskInHeader.GroupPriority = 100 - (maxPriority + i).Value;
                            batchLogisticsTaskInHeader.Udf01 = model.Udf01;
                            batchLogisticsTaskInHeader.Udf02 = model.Udf02;
                            batchLogisticsTaskInHeader.Udf03 = model.Udf03;
                            // Tasks are only collected here; the batch is created once after all
                            // legs are processed.
                            batchLogisticsTaskCreateModel.BatchLogisticsTaskHeader.BatchLogisticsTasks.Add(batchLogisticsTaskInHeader);
                        }

                    }
                }
                else
                {
                    return $"调拨移库调度任务创建执行异常=>{pathroutes.Msg}".ToFailResult();
                }
                // All collected tasks are created in one batch within this unit of work.
                var logisticsTaskCreateResult = await _logisticsTaskService.BatchCreate(batchLogisticsTaskCreateModel, uow);
                if (!logisticsTaskCreateResult.Successful)
                {
                    result = false;
                    return $"调拨移库调度任务创建执行异常=>{logisticsTaskCreateResult.Msg}".ToFailResult();
                }
                if (!hasTran)
                {
                    if (result) uow.Commit();
                }
                return result.ToResult();
            }
            catch (Exception ex)
            {
                result = false;
                return $"调拨移库调度任务创建执行异常=>{ex}".ToFailResult();
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }

        /// <summary>
        /// 调拨移库组盘执行
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        public async Task<IResultModel> TransferInPalletize(TransferInPalletizeModel model, IUnitOfWork uow = null)
        {
            bool result = true;
            var altMsg = string.Empty;
            var hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            try
            {
                if (model == null)
                {
                    result = false;
                    return "调拨入库组盘执行异常=>请求报文为空".ToFailResult();
                }

                if (model.ReceiptLot.IsNull())
                {
                    result = false;
                    return "调拨入库组盘执行异常=>入库批次为空".ToFailResult();
                }

                // Only picking rows still InProgress take part, unlike TransferOutLogisticsTask,
                // which accepts any enabled row.
                var pickingList = await _pickingRepository.Find(m => m.ReceiptLot == model.ReceiptLot && m.PickingStatus == PickingStatus.InProgress && m.Enabled == Enabled.Enable).ToListAsync();
                if (pickingList.Count == 0)
                {
                    result = false;
                    return $"调拨入库组盘执行异常=>找不到入库批次：【{model.ReceiptLot}】状态为【{PickingStatus.InProgress.ToDescription()}】的拣货数据".ToFailResult();
                }

                var transferList = _repository.Find(m => m.Enabled == Enabled.Enable);
                // Same transfer lookup as in TransferOutLogisticsTask, so this step works only
                // while the lot's details are still in AwaitOutExecute.
                var transferdetailList = _detailRepository.Find(m => m.RefLot == pickingList[0].RefLot && m.TransferDetailStatus == TransferDetailStatus.AwaitOutExecute && m.Enabled == Enabled.Enable).Select(m => m.ParentId);
                var transferEntity = await transferList.Where(m => m.Id, QueryOperator.In, transferdetailList).FirstAsync();

                if (transferEntity == null)
                {
                    result = false;
                    return $"调拨入库组盘执行异常=>找不到入库批次【{model.ReceiptLot}】调拨明细状态为【调出】的调拨明细数据".ToFailResult();
                }

                // Inventory rows for the lot supply storer, carton, pack and unit of measure when
                // the receipt detail leaves them blank; they are matched by the picking row's Lot.
                var inventoryList = await _inventoryRepository.Find(t => t.ReceiptLot == model.ReceiptLot).ToListAsync();
                if (inventoryList.Count == 0)
                {
                    result = false;
                    return $"调拨入库组盘执行异常=>找不到入库批次：{model.ReceiptLot}对应的库存数据".ToFailResult();
                }

                var batchPalletizeModel = new PalletizeService.ViewModels.BatchPalletizeCreateModel();
                // A placeholder, replaced on the first iteration; every palletize header then
                // takes its loading place from that first receipt.
                var receiptEntity = new Domain.Receipt.ReceiptEntity();

                for (int i = 0; i < pickingList.Count; i++)
                {
                    // Each picking row is tied to its receipt detail through the shared RefLot,
                    // taking the first match.
                    var receiptDetailEntity = await _receiptDetailRepository.Find(t => t.RefLot == pickingList[i].RefLot).FirstAsync();
                    if (receiptDetailEntity == null)
                    {
                        result = false;
                        return $"调拨入库组盘执行异常=>找不到拣货明细关联批次：{pickingList[i].RefLot}对应的入库明细数据".ToFailResult();
                    }
                    if (i == 0)
                    {
                        receiptEntity = await _receiptRepository.GetAsync(receiptDetailEntity.ParentId);
                        if (receiptEntity == null)
                        {
                            result = false;
                            return $"调拨入库组盘执行异常=>找不到入库单{receiptDetailEntity.ReceiptKey}数据".ToFailResult();
                        }
                    }
                    // The received quantity is set to the picking row's allocated quantity, so
                    // receipt and picking stay equal.
                    receiptDetailEntity.QtyReceived = pickingList[i].QtyAllocated;
                    // Once a write fails, later writes are skipped and nothing is committed, but
                    // the palletize models are still assembled.
                    if (result)
                    {
                        result = await _receiptDetailRepository.UpdateAsync(receiptDetailEntity, uow);
                    }

                    var batchPalletizeHeaderModel = new PalletizeService.ViewModels.PalletizeCreateModel()
                    {
                        PalletizeHeader = _mapper.Map<PalletizeService.ViewModels.PalletizeAddModel>(pickingList[i]),
                    };
                    batchPalletizeHeaderModel.PalletizeHeader.ReceiptKey = receiptDetailEntity.ReceiptKey;
                    batchPalletizeHeaderModel.PalletizeHeader.ParentId = receiptDetailEntity.Id;
                    batchPalletizeHeaderModel.PalletizeHeader.LocOfLoading = receiptEntity.PlaceOfLoading;
                    batchPalletizeHeaderModel.PalletizeHeader.StorerKey = receiptDetailEntity.StorerKey.IsNull() ? inventoryList.Where(t => t.Lot == pickingList[i].Lot).ToList().FirstOrDefault().StorerKey : receiptDetailEntity.StorerKey;
                    batchPalletizeHeaderModel.PalletizeHeader.Sku = receiptDetailEntity.Sku.IsNull() ? pickingList[i].Sku : receiptDetailEntity.Sku;
                    batchPalletizeHeaderModel.PalletizeHeader.Lpn = receiptDetailEntity.Lpn.IsNull() ? pickingList[i].Lpn : receiptDetailEntity.Lpn;
                    batchPalletizeHeaderModel.PalletizeHeader.Ctn = receiptDetailEntity.Ctn.IsNull() ? inventoryList.Where(t => t.Lot == pickingList[i].Lot).ToList().FirstOrDefault().Ctn : receiptDetailEntity.Ctn;
                    batchPalletizeHeaderModel.PalletizeHeader.PackKey = receiptDetailEntity.PackKey.IsNull() ? inventoryList.Where(t => t.Lot == pickingList[i].Lot).ToList().FirstOrDefault().Packkey : receiptDetailEntity.PackKey;
                    batchPalletizeHeaderModel.PalletizeHeader.Uom = receiptDetailEntity.Uom.IsNull() ? inventoryList.Where(t => t.Lot == pickingList[i].Lot).ToList().FirstOrDefault().Uom : receiptDetailEntity.Uom;
                    // The two date lottables count as unset when they equal
                    // DateTimeHelper.DefaultTime rather than when they are null.
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable01 = receiptDetailEntity.Lottable01 == DateTimeHelper.DefaultTime ? pickingList[i].Lottable01 : receiptDetailEntity.Lottable01;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable02 = receiptDetailEntity.Lottable02 == DateTimeHelper.DefaultTime ? pickingList[i].Lottable02 : receiptDetailEntity.Lottable02;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable03 = receiptDetailEntity.Lottable03.IsNull() ? pickingList[i].Lottable03 : receiptDetailEntity.Lottable03;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable04 = receiptDetailEntity.Lottable04.IsNull() ? pickingList[i].Lottable04 : receiptDetailEntity.Lottable04;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable05 = receiptDetailEntity.Lottable05.IsNull() ? pickingList[i].Lottable05 : receiptDetailEntity.Lottable05;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable06 = receiptDetailEntity.Lottable06.IsNull() ? pickingList[i].Lottable06 : receiptDetailEntity.Lottable06;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable07 = receiptDetailEntity.Lottable07.IsNull() ? pickingList[i].Lottable07 : receiptDetailEntity.Lottable07;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable08 = receiptDetailEntity.Lottable08.IsNull() ? pickingList[i].Lottable08 : receiptDetailEntity.Lottable08;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable09 = receiptDetailEntity.Lottable09.IsNull() ? pickingList[i].Lottable09 : receiptDetailEntity.Lottable09;
                    batchPalletizeHeaderModel.PalletizeHeader.Lottable10 = receiptDetailEntity.Lottable10.IsNull() ? pickingList[i].Lottable10 : receiptDetailEntity.Lottable10;
                    // The palletize lines are the picking row's own detail rows.
                    var pickingDetailEntity = await _pickingDetailRepository.Find(m => m.ParentId == pickingList[i].Id).ToListAsync();
                    var pickingdetails = _mapper.Map<List<PalletizeDetailAddModel>>(pickingDetailEntity);
                    batchPalletizeHeaderModel.PalletizeHeader.Details = pickingdetails;
                    batchPalletizeModel.BatchPalletizeHeader.BatchPalletizeLists.Add(batchPalletizeHeaderModel);

                    if (result)
                    {
                        // Every transfer detail carrying this RefLot moves to AwaitTransferIn in
                        // one bulk update inside the unit of work.
                        result = await _detailRepository.Find(m => m.RefLot == pickingList[i].RefLot).UseUow(uow).UpdateAsync(u => new Domain.TransferDetail.TransferDetailEntity
                        {
                            TransferDetailStatus = TransferDetailStatus.AwaitTransferIn,
                        });
                    }
                }
                // All palletize headers from the loop are created in one batch; a failure returns
                // before the status change and the commit.
                var palletize = await _palletizeService.BatchCreate(batchPalletizeModel, uow);
                if (!palletize.Successful)
                {
                    result = false;
                    return $"调拨入库组盘执行异常=>{palletize.Msg}".ToFailResult();
                }
                // Only a header in InExecute, the status UpdatePlaceOfDischarge sets, advances to
                // TransferIn; headers in other statuses are left as they are.
                if (transferEntity.TransferStatus == TransferStatus.InExecute)
                {
                    transferEntity.TransferStatus = TransferStatus.TransferIn;
                    if (result)
                    {
                        result = await _repository.UpdateAsync(transferEntity, uow);
                    }
                }
                if (!hasTran)
                {
                    if (result) uow.Commit();
                }
                return result.ToResult();
            }
            catch (Exception ex)
            {
                result = false;
                return $"调拨入库组盘执行异常=>{ex}".ToFailResult();
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }

        /// <summary>
        /// 修改目标站点
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        public async Task<IResultModel> UpdatePlaceOfDischarge(TransferUpdatePlaceOfDischargeModel model, IUnitOfWork uow = null)
        {
            bool result = true;

            var hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            try
            {
                var transferEntity = await _repository.GetAsync(model.Id);
                if (transferEntity == null) return ResultModel.NotExists;

                // Only a header in Execute status can be redirected.
                if (!transferEntity.TransferStatus.Equals(TransferStatus.Execute))
                {
                    return "修改调拨单目标站点执行异常=>调拨状态为【调出】时才可以修改".ToFailResult();
                }

                if (model.PlaceOfDischarge.IsNull())
                {
                    return $"修改调拨单目标站点执行异常=>目标站点为空".ToFailResult();
                }

                // The station code must be digits only: "105" passes and "A105" fails; the empty
                // string matches the pattern but is stopped by the null check above.
                if (!(new Regex(@"^[0-9]*$")).IsMatch(model.PlaceOfDischarge))
                {
                    return $"修改调拨单目标站点执行异常=>目标站点【{model.PlaceOfDischarge}】应为纯数字字符".ToFailResult();
                }

                var stationFirst = await _locationRepository.Find(m => m.StationCode == model.PlaceOfDischarge && m.Enabled == Enabled.Enable).FirstAsync();
                if (stationFirst == null) return $"修改调拨单目标站点执行异常=>目标站点【{model.PlaceOfDischarge}】不存在".ToFailResult();

                // All enabled locations in the same group and layer as the new station are
                // candidates for the inbound port.
                var listLocations = await _locationRepository.QueryAll(new Domain.Location.Models.LocationQueryModel()
                {
                    Group = stationFirst.Group,
                    Layer = stationFirst.Layer,
                    Enabled = Enabled.Enable
                });

                // Inbound or in/out ports outside the warehouse area qualify, and the first one's
                // area becomes the receipt's area.
                var inportList = listLocations.Where(t => t.ExAreaType != AreaType.WarehouseArea && (t.LocationType == LocationType.InPort || t.LocationType == LocationType.InOutPort)).ToList();
                if (inportList.Count == 0)
                {
                    return $"修改调拨单目标站点执行异常=>路线组【{stationFirst.Group}】，层【{stationFirst.Layer}】,找不到存储区入库口".ToFailResult();
                }
                // Only enabled receipts still in AwaitExecute and linked through ExternReceiptKey
                // are changed; a false result from the bulk update is reported as no receipt
                // found.
                var receiptUpdate = await _receiptRepository.Find(m => m.ExternReceiptKey == transferEntity.TransferKey && m.ReceiptStatus == ReceiptStatus.AwaitExecute && m.Enabled == Enabled.Enable).UseUow(uow).UpdateAsync(u => new Domain.Receipt.ReceiptEntity
                {
                    AreaId = inportList[0].AreaId,
                    PlaceOfLoading = model.PlaceOfDischarge
                });

                if (!receiptUpdate)
                {
                    result = false;
                    return $"修改调拨单目标站点执行异常=>找不到调拨单号【{transferEntity.TransferKey}】对应的调拨入库单数据".ToFailResult();
                }

                // The logistics task must exist; it is then moved to TransferIn in the same unit
                // of work.
                var logisticsTaskEntity = await _logisticsTaskRepository.GetAsync(model.LogisticsTaskId);
                if (logisticsTaskEntity == null)
                {
                    return $"修改调拨单目标站点执行异常=>调拨任务ID【{model.LogisticsTaskId}】，,找不到对应调度任务".ToFailResult();
                }

                //将当前调度任务状态修改为调拨入库执行中

                result = result && await _logisticsTaskRepository.Find(m => m.Id == model.LogisticsTaskId).UseUow(uow).UpdateAsync(u => new Domain.LogisticsTask.LogisticsTaskEntity
                {
                    LogisticsStatus = LogisticsStatus.TransferIn
                });

                // InExecute is the status TransferInPalletize looks for before it moves the header
                // on to TransferIn.
                transferEntity.PlaceOfDischarge = model.PlaceOfDischarge;
                transferEntity.TransferStatus = TransferStatus.InExecute;
                result = await _repository.UpdateAsync(transferEntity, uow);

                if (!hasTran)
                {
                    if (result) uow.Commit();
                }
                return result.ToResult();
            }
            catch (Exception ex)
            {
                result = false;
                return $"修改调拨单目标站点执行异常=>{ex}".ToFailResult();
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }

        /// <summary>
        /// 调拨执行
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        public async Task<IResultModel> TransferExecute(TransferUpdateModel model, IUnitOfWork uow = null)
        {
            Boolean result = true;

            string altMsg = string.Empty;

            var hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }

            try
            {
                if (model == null)
                {
                    result = false;
                    return "调拨执行异常=>请求参数为空".ToFailResult();
                }

                var transferEntiy = await _repository.GetAsync(model.Id);
                if (transferEntiy == null)
                {
                    result = false;
                    return $"调拨执行异常=>找不到调拨单ID【{model.Id}】对应的调拨单数据".ToFailResult();
                }

                // Transfers whose TransferType is "0" are rejected here.
                if (transferEntiy.TransferType == "0")
                {
                    result = false;
                    return $"调拨执行异常=>库存移动【{transferEntiy.TransferKey}】不可手动执行".ToFailResult();
                }

                // Only transfers whose source and target areas are the same can run here.
                if (transferEntiy.FromAreaId != transferEntiy.ToAreaId)
                {
                    result = false;
                    return $"调拨执行异常=>跨库区调拨单【{transferEntiy.TransferKey}】不可手动执行".ToFailResult();
                }

                // Only details still in AwaitExecute are processed, so details already done are
                // not booked again.
                var transferDetails = await _detailRepository.Find(m => m.ParentId == transferEntiy.Id && m.TransferDetailStatus == TransferDetailStatus.AwaitExecute).ToListAsync();
                if (transferDetails.Count == 0)
                {
                    result = false;
                    return $"调拨执行异常=>找不到调拨单【{transferEntiy.TransferKey}】的新建状态明细数据".ToFailResult();
                }

                var transferDetailList = transferDetails.ToList();
                foreach (var transferDetail in transferDetailList)
                {
                    // Source inventory is found through rows whose Lot equals the detail's RefLot.
                    var inventorys = await _inventoryRepository.Find(t => t.Lot == transferDetail.RefLot).ToListAsync();
                    if (inventorys.Count == 0)
                    {
                        result = false;
                        altMsg = $"调拨执行异常=>找不到调拨单【{transferDetail.TransferKey}】关联批次【{transferDetail.RefLot}】的库存数据";
                        // A missing lot marks the call failed, keeps the message and moves on;
                        // because later writes are gated on result, nothing more is written and
                        // nothing is committed.
                        continue;
                    }

                    // The first row with positive available quantity is the source, without
                    // checking that it covers the detail's quantity.
                    var inventoryEntity = inventorys.Where(m => m.ExAvailableQty > 0).FirstOrDefault();
                    if (inventoryEntity == null)
                    {
                        result = false;
                        altMsg = $"调拨执行异常=>找不到调拨单【{transferDetail.TransferKey}】关联批次【{transferDetail.RefLot}】的库存数据";
                        continue;
                    }

                    // The moved quantity is reserved on the source row: a QtyTransfer of 2 plus a
                    // detail quantity of 5 gives 7.
                    inventoryEntity.QtyTransfer += transferDetail.Qty;

                    if (result)
                    {
                        result = await _inventoryRepository.UpdateAsync(inventoryEntity, uow);
                    }


                    //生成新的库存
                    var newInventoryAddmodel = new InventoryService.ViewModels.InventoryAddModel();

                    newInventoryAddmodel.SourceOrder = transferDetail.TransferKey + "-" + transferDetail.TransferLine;
                    newInventoryAddmodel.WhseId = inventoryEntity.WhseId;
                    newInventoryAddmodel.AreaId = transferEntiy.ToAreaId > 0 ? transferEntiy.ToAreaId : transferEntiy.ToAreaId;
                    // Each target field prefers the detail's To value and falls back to its From
                    // value when that is blank.
                    newInventoryAddmodel.StorerKey = transferDetail.ToStorerKey.NotNull() ? transferDetail.ToStorerKey : transferDetail.FromStorerKey;
                    newInventoryAddmodel.Sku = transferDetail.ToSku.NotNull() ? transferDetail.ToSku : transferDetail.FromSku;
                    newInventoryAddmodel.Po = transferDetail.ToPo.NotNull() ? transferDetail.ToPo : transferDetail.FromPo;
                    newInventoryAddmodel.PoLine = transferDetail.ToPoLine.NotNull() ? transferDetail.ToPoLine : transferDetail.FromPoLine;
                    newInventoryAddmodel.Mo = transferDetail.ToMo.NotNull() ? transferDetail.ToMo : transferDetail.FromMo;
                    newInventoryAddmodel.MoLine = transferDetail.ToMoLine.NotNull() ? transferDetail.ToMoLine : transferDetail.FromMoLine;
                    // Dates, location, container, weights and flags carry over unchanged from the
                    // source inventory row.
                    newInventoryAddmodel.Lottable01 = inventoryEntity.Lottable01;
                    newInventoryAddmodel.Lottable02 = inventoryEntity.Lottable02;
                    newInventoryAddmodel.Lottable03 = transferDetail.ToLottable03.NotNull() ? transferDetail.ToLottable03 : transferDetail.FromLottable03;
                    newInventoryAddmodel.Lottable04 = transferDetail.ToLottable04.NotNull() ? transferDetail.ToLottable04 : transferDetail.FromLottable04;
                    newInventoryAddmodel.Lottable05 = transferDetail.ToLottable05.NotNull() ? transferDetail.ToLottable05 : transferDetail.FromLottable05;
                    newInventoryAddmodel.Lottable06 = transferDetail.ToLottable06.NotNull() ? transferDetail.ToLottable06 : transferDetail.FromLottable06;
                    newInventoryAddmodel.Lottable07 = transferDetail.ToLottable07.NotNull() ? transferDetail.ToLottable07 : transferDetail.FromLottable07;
                    newInventoryAddmodel.Lottable08 = transferDetail.ToLottable08.NotNull() ? transferDetail.ToLottable08 : transferDetail.FromLottable08;
                    newInventoryAddmodel.Lottable09 = transferDetail.ToLottable09.NotNull() ? transferDetail.ToLottable09 : transferDetail.FromLottable09;
                    newInventoryAddmodel.Lottable10 = transferDetail.ToLottable10.NotNull() ? transferDetail.ToLottable10 : transferDetail.FromLottable10;
                    newInventoryAddmodel.LocationType = inventoryEntity.LocationType;
                    newInventoryAddmodel.ContainerType = inventoryEntity.ContainerType;
                    newInventoryAddmodel.ZoneId = inventoryEntity.ZoneId;
                    newInventoryAddmodel.LocId = inventoryEntity.LocId;
                    newInventoryAddmodel.Grossweight = inventoryEntity.Grossweight;
                    newInventoryAddmodel.Netweight = inventoryEntity.Netweight;
                    newInventoryAddmodel.QcFlag = inventoryEntity.QcFlag;
                    newInventoryAddmodel.HoldFlag = inventoryEntity.HoldFlag;
                    // The new row holds only the detail quantity, with every other quantity bucket
                    // set to zero.
                    newInventoryAddmodel.Qty = transferDetail.Qty;
                    newInventoryAddmodel.QtyPalletizeInProcess = 0;
                    newInventoryAddmodel.QtyExpected = 0;
                    newInventoryAddmodel.QtyAllocated = 0;
                    newInventoryAddmodel.QtyPicked = 0;
                    newInventoryAddmodel.QtyTransfer = 0;
                    newInventoryAddmodel.PendingMoveIn = 0;
                    newInventoryAddmodel.ArchiveQty = 0;
                    // The new lot is the integer value of the Inventory prefix followed by a fresh
                    // id, so every transferred line gets its own lot.
                    newInventoryAddmodel.Lot = ((int)OrderPrefix.Inventory).ToString() + IdHelper.NextId().ToString();

                    if (newInventoryAddmodel.Sku.NotNull())
                    {
                        // The SKU name is filled only when master data has that SKU; otherwise it
                        // stays unset.
                        var skuentity = await _skuMasterDataRepository.Find(m => m.Sku == newInventoryAddmodel.Sku).FirstAsync();
                        if (skuentity != null)
                        {
                            newInventoryAddmodel.SkuName = skuentity.SkuName;
                        }
                    }
                    var newInventoryEntity = _mapper.Map(newInventoryAddmodel, inventoryEntity);

                    if (result)
                    {
                        result = await _inventoryRepository.AddAsync(newInventoryEntity, uow);
                    }

                    //单个明细成功后,修改调拨单明细状态
                    transferDetail.TransferDetailStatus = TransferDetailStatus.AwaitInExecute;

                    if (result)
                    {
                        result = await _detailRepository.UpdateAsync(transferDetail, uow);
                    }

                }

                // The header moves to AwaitIn and the Execute message is logged only when no
                // processed detail is still AwaitExecute; one skipped detail keeps the header
                // unchanged.
                if (transferDetailList.All(m => m.TransferDetailStatus != TransferDetailStatus.AwaitExecute))
                {
                    transferEntiy.TransferStatus = TransferStatus.AwaitIn;
                    //推送报文
                    await _utils.TransmitLog("Transfer", "Execute", transferEntiy.TransferKey, transferEntiy.Id, transferEntiy.WhseId.Value, 0, "", "", "", uow);
                }

                if (result)
                {
                    result = await _repository.UpdateAsync(transferEntiy, uow);
                }

                if (!hasTran)
                {
                    if (result) uow.Commit();
                }

                // On failure the last recorded message is returned; when the failure came from a
                // repository write rather than from missing inventory, altMsg keeps its initial
                // empty value.
                if (result)
                {
                    return ResultModel.Success();
                }
                else
                {
                    return altMsg.ToFailResult();
                }

            }
            catch (Exception ex)
            {
                return $"调拨入库组盘执行异常=>{ex}".ToFailResult();
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }

    }
}
