/*
 * Records palletizing (组盘) against receipt details and, in some paths, turns pallets into
 * inventory. Each write operation follows the same pattern. It maps the request onto
 * PalletizeEntity through AutoMapper and stamps a key made of an OrderPrefix value followed by
 * IdHelper.NextId. It checks the pallet barcode (Lpn) against enabled pallets, locations and
 * available inventory, then adds the pallet, pallet detail and updated receipt-detail rows through
 * repositories in one unit of work from WmsDbContext. Each method commits only at the end of its
 * successful path, and its finally block disposes any unit of work it created. BatchCreate runs
 * Create for each list entry inside one shared unit of work and one batch lot.
 */
using Dapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.LogisticsTaskService;
using SysaTro.Module.Wms.Application.PalletizeService.ViewModels;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Palletize.Models;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.PalletizeDetail.Models;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.Transfer;
using SysaTro.Module.Wms.Domain.Transfer.Models;
using SysaTro.Module.Wms.Domain.TransmitLog;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Module.Wms.Infrastructure.Repositories;

using SysaTro.Lib.Utils.Core.Helpers;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using AutoMapper;

namespace SysaTro.Module.Wms.Application.PalletizeService
{
    /// <summary>
    /// Application service behind IPalletizeService. All state is the injected collaborators; no
    /// data is kept between calls apart from what the repositories and the database context hold.
    /// </summary>
    public class PalletizeService : IPalletizeService
    {
        private readonly IMapper _mapper;

        private readonly IPalletizeRepository _repository;

        private readonly IPalletizeDetailRepository _palletizeDetailRepository;

        private readonly IReceiptRepository _receiptrepository;

        private readonly IReceiptDetailRepository _receiptDetailrepository;

        private readonly ITransferRepository _transferRepository;

        private readonly IInventoryRepository _inventoryRepository;

        private readonly IInventoryDetailRepository _inventoryDetailRepository;

        private readonly ILocationRepository _locationRepository;

        private readonly ITransmitLogRepository _transmitLogRepository;

        private readonly ILogisticsTaskService _logisticsTaskService;

        private readonly ILogisticsTaskRepository _logisticsrepository;

        private readonly IAreaRepository _repositoryArea;

        /// <summary>
        /// Read only by Create, which loads WmsConfig to see whether the auto-putaway tactic is
        /// switched on for the 组盘 step.
        /// </summary>
        private readonly SysaTro.Lib.Config.Abstractions.IConfigProvider _configProvider;

        private readonly IUtilsService _utils;

        /// <summary>
        /// Source of every unit of work in this class; write paths call NewUnitOfWork and pass the
        /// result to each repository call that must commit together.
        /// </summary>
        private readonly WmsDbContext _dbContext;

        public PalletizeService(IMapper mapper, IPalletizeRepository repository, IPalletizeDetailRepository palletizeDetailRepository, IReceiptRepository receiptrepository, IUtilsService utils, ILogisticsTaskService logisticsTaskService, ILogisticsTaskRepository logisticsrepository, IReceiptDetailRepository receiptDetailrepository, IInventoryRepository inventoryRepository, IInventoryDetailRepository inventoryDetailRepository, ILocationRepository locationRepository, ITransmitLogRepository transmitLogRepository
            , IAreaRepository repositoryArea, WmsDbContext dbContext, SysaTro.Lib.Config.Abstractions.IConfigProvider configProvider, ITransferRepository transferRepository)
        {
            _mapper = mapper;
            _repository = repository;
            _palletizeDetailRepository = palletizeDetailRepository;
            _receiptrepository = receiptrepository;
            _receiptDetailrepository = receiptDetailrepository;
            _inventoryRepository = inventoryRepository;
            _inventoryDetailRepository = inventoryDetailRepository;
            _locationRepository = locationRepository;
            _transmitLogRepository = transmitLogRepository;
            _utils = utils;
            _logisticsTaskService = logisticsTaskService;
            _logisticsrepository = logisticsrepository;
            _repositoryArea = repositoryArea;
            _dbContext = dbContext;
            _configProvider = configProvider;
            _transferRepository = transferRepository;
        }
        #region 组盘明细
        /// <summary>
        /// Rows come from the repository query. Total is read from model.TotalCount after that
        /// await, so any count the repository writes back onto the query model is picked up.
        /// </summary>
        public async Task<IResultModel> Query(PalletizeQueryModel model)
        {
            var result = new QueryResultModel<PalletizeEntity>();
            result.Rows = await _repository.Query(model);
            result.Total = model.TotalCount;
            return ResultModel.Success(result);
        }

        /// <summary>
        /// Adds one pallet row under an existing receipt detail. It copies the owner, SKU, unit and
        /// receipt key from that detail, and the warehouse, area and special flag from its receipt.
        /// It then raises the detail's QtyReceived by the pallet quantity. Example: a detail with
        /// QtyReceived 10 and a pallet Qty of 4 ends at 14.
        /// </summary>
        public async Task<IResultModel> Add(PalletizeAddModel model)
        {
            var receiptDetailEntity = _receiptDetailrepository.Find(m => m.Id == model.ParentId).First();

            if (receiptDetailEntity == null)
                return ResultModel.Failed("未找到对应的入库明细");

            var receipt = _receiptrepository.Find(m => m.Id == receiptDetailEntity.ParentId).First();
            if (receipt == null)
                return ResultModel.Failed("未找到对应的入库单");

            var entity = _mapper.Map<PalletizeEntity>(model);
            var uow = _dbContext.NewUnitOfWork();
            try
            {
                // The key is the prefix's integer followed by the NextId digits, joined as a
                // string. The same scheme is used for every pallet key in this class, so keys from
                // different prefixes differ in their leading digits.
                entity.PalletizeKey = ((int)SysaTro.Module.Wms.Domain.EnumCommon.OrderPrefix.组盘).ToInt() + SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId().ToString();
                entity.ParentEntity = "ReceiptDetail";
                entity.ReceiptKey = receiptDetailEntity.ReceiptKey;
                entity.WhseId = receipt.WhseId;
                entity.AreaId = receipt.AreaId;
                entity.StorerKey = receiptDetailEntity.StorerKey;
                entity.Sku = receiptDetailEntity.Sku;
                entity.SkuName = receiptDetailEntity.SkuName;
                entity.Uom = receiptDetailEntity.Uom;
                entity.SpecialFlag = receipt.SpecialFlag;
                // Both the insert and the receipt-detail update share uow. A failure return here
                // or below skips Commit, and the finally block disposes the uncommitted unit of
                // work.
                if (!await _repository.AddAsync(entity: entity, uow: uow))
                    return ResultModel.Failed("新增组盘明细失败");
                // The detail is marked as 组盘 before its received quantity is raised; both changes
                // go out in the same update call.
                receiptDetailEntity.ReceiptDetailStatus = ReceiptDetailStatus.组盘;
                receiptDetailEntity.QtyReceived += entity.Qty;
                if (!await _receiptDetailrepository.UpdateAsync(entity: receiptDetailEntity, uow: uow))
                    return ResultModel.Failed("更新收货明细失败");
                uow.Commit();
                return ResultModel.Success();
            }
            finally
            {
                uow?.Dispose();
            }
        }

        /// <summary>
        /// Refused outright when ExistsChild reports child records for the pallet. Otherwise the
        /// header and then each of its detail rows are soft-deleted in one unit of work.
        /// </summary>
        public async Task<IResultModel> Delete(long id)
        {
            bool hasChild = await _repository.ExistsChild(id);
            if (hasChild) return ResultModel.Failed("入库单存在未结案物流调度任务！");
            var uow = _dbContext.NewUnitOfWork();

            try
            {
                // Details are read before the header is soft-deleted, by ParentId, so the list
                // still holds every detail that belongs to this pallet.
                var detailentity = await _palletizeDetailRepository.Find(predicate: m => m.ParentId == id, tracking: true).ToListAsync();
                bool result = await _repository.SoftDeleteAsync(key: id, uow: uow);
                if (result)
                {
                    // Once any soft delete returns false, result stays false, the remaining detail
                    // deletes are skipped and the unit of work is not committed.
                    for (int i = 0; i < detailentity.Count; i++)
                    {
                        if (result)
                            result = await _palletizeDetailRepository.SoftDeleteAsync(key: detailentity[i].Id, uow: uow);
                    }
                }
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

            finally
            {
                uow?.Dispose();
            }
        }

        /// <summary>
        /// Returns the stored pallet mapped to the update model, typically to prefill an edit form;
        /// NotExists when the id is unknown.
        /// </summary>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(key: id);
            if (entity == null)
                return ResultModel.NotExists;
            var model = _mapper.Map<PalletizeUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// Loads the stored pallet first so that the mapping below overwrites only the members the
        /// mapping covers. Destination members the mapping leaves out keep their stored values.
        /// </summary>
        public async Task<IResultModel> Update(PalletizeUpdateModel model)
        {
            var entity = await _repository.GetAsync(key: model.Id);
            if (entity == null)
                return ResultModel.NotExists;

            var uow = _dbContext.NewUnitOfWork();
            try
            {
                // Maps onto the tracked entity in place rather than creating a new one, so the
                // repository update receives the loaded row with its id intact.
                _mapper.Map(model, entity);
                if (!await _repository.UpdateAsync(entity: entity, uow: uow))
                    return ResultModel.Failed("更新组盘明细失败");
                uow.Commit();
                return ResultModel.Success();
            }
            finally
            {
                uow?.Dispose();
            }
        }
        #endregion

        #region 批次组盘提交
        /// <summary>
        /// 批次组盘提交
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> BatchCreate(BatchPalletizeCreateModel model, IUnitOfWork uow = null)
        {
            bool result = true;
            bool hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            // Input is validated only after the unit of work exists. An invalid request therefore
            // returns with that unit of work uncommitted, and an owned one disposed.
            if (model.BatchPalletizeHeader == null || model.BatchPalletizeHeader.BatchPalletizeLists == null)
            {
                if (!hasTran) uow.Dispose();
                return ResultModel.Failed("批次组盘提交报文异常");
            }
            try
            {
                // One batch lot is generated per call and overwrites any value sent in the
                // request. It is then handed to every Create call so that all pallets in the batch
                // share it as their receipt lot.
                model.BatchPalletizeHeader.BatchLot = ((int)SysaTro.Module.Wms.Domain.EnumCommon.OrderPrefix.组盘批次标识).ToInt() + SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId().ToString();
                for (int i = 0; i < model.BatchPalletizeHeader.BatchPalletizeLists.Count; i++)
                {
                    // Passing uow makes Create treat the transaction as external, so Create never
                    // commits or disposes here. Every pallet in the batch is committed, or
                    // dropped, together with the others by this method.
                    var palletizeCreateResult = await Create(model.BatchPalletizeHeader.BatchPalletizeLists[i], uow, model.BatchPalletizeHeader.BatchLot);
                    if (!palletizeCreateResult.Successful)
                    {
                        result = false;
                        // The first failing entry stops the loop. Pallets written earlier in the
                        // same unit of work are left uncommitted, and an owned unit of work is
                        // disposed in finally.
                        return ResultModel.Failed("批次组盘提交执行异常=>" + palletizeCreateResult.Msg);
                    }
                }
                if (!hasTran)
                {
                    if (result)
                        uow.Commit();
                }
                return ResultModel.Result(result);
            }
            catch (Exception ex)
            {
                // Any exception from Create or the repositories ends here with its full text in
                // the message. The finally block still runs, so an owned unit of work is disposed
                // without commit.
                return ResultModel.Failed("批次组盘提交执行异常=>" + ex?.ToString());
            }
            finally
            {
                if (!hasTran)
                {
                    uow.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// 组盘单创建
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Create(PalletizeCreateModel model, IUnitOfWork uow = null, string batchLot = "")
        {
            bool result = true;
            // Auto-putaway is on when the header's own tactics list contains 组盘后自动上架, or when
            // WmsConfig has an enabled TacticsConfig entry for step 组盘 with that tactic. Either
            // source alone is enough.
            var config = _configProvider.Get<WmsConfig>();
            var tacticsList = _utils.ResolveTactics(model.PalletizeHeader.Tactics);
            bool autoPutaway = tacticsList.Exists(m => m.Equals(WorkflowTactics.组盘后自动上架)) || config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.组盘 && (int)m.StepTactics == (int)WorkflowTactics.组盘后自动上架 && m.Enabled == SysaTro.Module.Wms.Domain.EnumCommon.Enabled.启用);
            bool hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            // As in BatchCreate, a unit of work may already have been created before this check
            // returns; an owned one is disposed.
            if (model.PalletizeHeader == null || model.PalletizeHeader.Details == null)
            {
                if (!hasTran) uow.Dispose();
                return ResultModel.Failed("组盘单创建报文异常");
            }
            try
            {
                //组盘批次
                var receiptLot = !batchLot.IsNull() ? batchLot : (((int)SysaTro.Module.Wms.Domain.EnumCommon.OrderPrefix.组盘批次标识).ToInt() + SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId().ToString());
 
                var palletizeEntity = _mapper.Map<PalletizeEntity>(model.PalletizeHeader);
                //生成交易单号
                palletizeEntity.PalletizeKey = ((int)SysaTro.Module.Wms.Domain.EnumCommon.OrderPrefix.组盘).ToInt() + SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId().ToString();
                // Only the literal text "null" is replaced by the receipt lot; a null reference or
                // any other value is kept as mapped.
                palletizeEntity.Lpn = palletizeEntity.Lpn == "null" ? receiptLot : palletizeEntity.Lpn;
                // This result-gated pattern repeats for every write below: each one runs only
                // while all earlier writes succeeded.
                if (result)
                    result = await _repository.AddAsync(entity: palletizeEntity, uow: uow);

                //自动上架
                InventoryEntity inventoryEntity = new InventoryEntity();
                if (autoPutaway)
                {
                    // The target location is the header's ToLoc parsed as a long and must be
                    // enabled. It is read outside the unit of work, and the occupancy update below
                    // is run against the same id again.
                    var availableEmptyLocation = await _locationRepository.Find(m => m.Id == palletizeEntity.ToLoc.ToLong() && m.Enabled == Enabled.启用, tracking: true).FirstAsync();
                    if (availableEmptyLocation == null)
                    {
                        return ResultModel.Failed($"写入库存执行异常=>找不到组盘上架储位ID【{palletizeEntity.ToLoc}】对应的储位信息");
                    }
                    else
                    {
                        // Marks the location occupied inside the unit of work, setting it not
                        // empty, stamping the SKU and using the receipt lot as its Lpn rather than
                        // the pallet's own barcode.
                        var updateCount = await _locationRepository.Find(m => m.Id == availableEmptyLocation.Id && m.Enabled == Enabled.启用, tracking: true).UseUow(uow).UpdateWithAffectedNumAsync(u => new LocationEntity { Lpn = receiptLot, Sku = model.PalletizeHeader.Sku, TakeUpType = TakeUpType.储位被占用, IsEmpty = YesOrNo.否 });

                        // Zero affected rows means the location no longer matched between the read
                        // and the update, for example after being disabled. The method then stops
                        // before any inventory is written.
                        if (updateCount == 0)
                        {
                            return ResultModel.Failed($"更新储位占用失败，未找到储位数据，储位ID【"+ palletizeEntity.ToLoc.ToString() + "】");
                        }

                        inventoryEntity = _mapper.Map<InventoryEntity>(palletizeEntity);
                        inventoryEntity.WhseId = availableEmptyLocation.WhseId;
                        inventoryEntity.AreaId = availableEmptyLocation.AreaId;
                        inventoryEntity.ZoneId = availableEmptyLocation.ZoneId;
                        inventoryEntity.LocId = availableEmptyLocation.Id;
                        inventoryEntity.LocationType = availableEmptyLocation.LocationType;
                        // Moves the mapped in-process quantity into on-hand stock. Example: a
                        // mapped QtyPalletizeInProcess of 24 becomes Qty 24, with 0 left in
                        // process.
                        inventoryEntity.Qty = inventoryEntity.QtyPalletizeInProcess;
                        inventoryEntity.QtyPalletizeInProcess = 0m;
                        inventoryEntity.Lot = ((int)SysaTro.Module.Wms.Domain.EnumCommon.OrderPrefix.库存批次).ToInt() + SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId().ToString();
                        inventoryEntity.ReceiptLot = receiptLot;
                        inventoryEntity.Lpn = inventoryEntity.Lpn == "null" ? receiptLot : inventoryEntity.Lpn;
                        // Lottable03 defaults to the receipt key joined to the receipt lot with a
                        // dash, such as R1-L1 for receipt R1 and lot L1; an existing value is
                        // kept.
                        inventoryEntity.Lottable03 = inventoryEntity.Lottable03.IsNull() ? model.PalletizeHeader.ReceiptKey + "-" + receiptLot : inventoryEntity.Lottable03; ;
                        if (result)
                            result = await _inventoryRepository.AddAsync(entity: inventoryEntity, uow: uow);
                    }
                }
                //添加组盘明细表
                List<PalletizeDetailEntity> palletizeDetails = _mapper.Map<List<PalletizeDetailEntity>>(model.PalletizeHeader.Details);
                if (palletizeDetails.Any())
                {
                    for (int i = 0; i < palletizeDetails.Count; i++)
                    {
                        palletizeDetails[i].PalletizeKey = palletizeEntity.PalletizeKey;
                        // palletizeEntity.Id is read after the header insert above, so each detail
                        // points at that header row and carries its PalletizeKey.
                        palletizeDetails[i].ParentId = palletizeEntity.Id;
                    }
                    if (result)
                        result = await _palletizeDetailRepository.AddAsync(list: palletizeDetails, uow);
                    if (autoPutaway)
                    {
                        var inventoryDetailList = _mapper.Map<IList<InventoryDetailEntity>>(palletizeDetails);
                        //写入库存明细表
                        for (int i = 0; i < inventoryDetailList.Count; i++)
                        {
                            inventoryDetailList[i].SourceOrderLine = i + 1;
                            inventoryDetailList[i].InventoryLot = inventoryEntity.Lot;
                        }
                        if (result)
                            result = await _inventoryDetailRepository.AddAsync(inventoryDetailList.ToList(), uow);
                    }
                }
                // Commit happens only when this call created the unit of work. With a
                // caller-supplied one, the caller decides, and a false result is still returned to
                // it.
                if (!hasTran)
                {
                    if (result)
                        uow.Commit();
                }
                return ResultModel.Result(result);
            }
            catch (Exception ex)
            {
                // Exceptions become a failed result carrying the full exception text; the finally
                // block still disposes an owned unit of work.
                return ResultModel.Failed("组盘单创建执行异常=>" + ex?.ToString());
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
        /// 组盘 By 收货单 收货明细
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> PalletizeList(PalletizeCreateModel model)
        {
            // Running piece total for the whole pallet. It becomes the header Qty and the amount
            // added to the receipt detail's QtyReceived.
            decimal Account = default(decimal);
            var uow = _dbContext.NewUnitOfWork();
            try
            {
                // When there is no header or no details, nothing is written and the method falls
                // through to Success.
                if (model.PalletizeHeader != null && model.Details.Count > 0)
                {
                    var header = _mapper.Map<PalletizeEntity>(model.PalletizeHeader);
                    //生成交易单号
                    header.PalletizeKey = ((int)SysaTro.Module.Wms.Domain.EnumCommon.OrderPrefix.组盘).ToInt() + SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId().ToString();
                    //校验条码是否已存在储位中
                    if (await _locationRepository.ExistsAsync(m => m.Lpn == header.Lpn && m.LocationType == LocationType.储位))
                    {
                        return ResultModel.Failed("容器号" + header.Lpn + "已存在储位中，请检查!");
                    }
                    InventoryQueryModel queryModel = new InventoryQueryModel()
                    {
                        Lpn = header.Lpn,
                    };
                    // Stock under the same barcode blocks palletizing only while some of it still
                    // has ExAvailableQty above zero.
                    var inventoryEntity = await _inventoryRepository.QueryAll(queryModel);
                    var result = inventoryEntity.Where(t => t.ExAvailableQty > 0).ToList();
                    if (result.Count > 0)
                    {
                        return ResultModel.Failed("容器号" + header.Lpn + "已存在库存中，请检查!");
                    }
                    // A barcode already on a pallet, in a location or in stock is refused with ExistLpn's message.
                    var existLpn = await ExistLpn(model.PalletizeHeader.Lpn);
                    if (!existLpn.Successful)
                        return existLpn;
                    // PackKey must hold at least two dash-separated numbers: pieces per inner box,
                    // then inner boxes per outer carton. For 10-4-1-1, SnQty is 10 and inBoxQty is
                    // 4. A malformed key throws here, and only the finally block runs.
                    string Sn = model.PalletizeHeader.PackKey.Split('-')[0];
                    string inBox = model.PalletizeHeader.PackKey.Split('-')[1];
                    decimal SnQty = Convert.ToDecimal(Sn);
                    decimal inBoxQty = Convert.ToDecimal(inBox);
                    var level1 = model.Details.Where((a) => a.Level == 1).ToList();
                    var level2 = model.Details.Where((a) => a.Level == 2).ToList();
                    var level3 = model.Details.Where((a) => a.Level == 3).ToList();
                    //判断SN==内箱包装单位
                    if (level2.Count > 0)
                    {
                        // For an inner box that has serial children, the number of those serials
                        // must equal its Qty. Example: inner box B with Qty 3 passes with three
                        // level-3 rows whose ParentKey is B, and fails with two.
                        foreach (var item in level2)
                        {
                            var newLevel3 = model.Details.Where((a) => a.Level == 3 && a.ParentKey == item.Barcode).ToList();
                            if (newLevel3.Count > 0)
                            {
                                decimal Amount = Convert.ToDecimal(newLevel3.Count);
                                if (Amount != item.Qty)
                                {
                                    return ResultModel.Failed("内箱包装与SN不一致");
                                }
                            }
                            else
                            {
                                //判断包装单位==内箱包装个数
                                foreach (var newItem in level1)
                                {
                                    var newLevel2 = model.Details.Where((a) => a.Level == 2 && a.ParentKey == newItem.Barcode).ToList();
                                    decimal Amount = newLevel2.Sum((t) => t.Qty);
                                    if (Amount != newItem.Qty)
                                    {
                                        return ResultModel.Failed("外箱包装与内箱个数不一致");
                                    }
                                }
                            }
                        }
                    }

                    //发车单位为件数
                    foreach (var item in level1)
                    {
                        var level2List = model.Details.Where(t => t.Level == 2 && t.ParentKey == item.Barcode).ToList();
                        if (level2List.Count > 0)
                        {
                            foreach (var newItem in level2List)
                            {
                                Account += Convert.ToDecimal(newItem.Qty) * SnQty;
                            }
                        }
                        else
                        {
                            Account += Convert.ToDecimal(item.Qty) * inBoxQty * SnQty;
                        }
                    }
                    //验证收货数量是否超出待收数量
                    var receiptDetail = await _receiptDetailrepository.GetAsync(header.ParentId);
                    if (receiptDetail != null)
                    {
                        decimal unReceivedQty = receiptDetail.Qty;
                        if (Account > unReceivedQty)
                        {
                            return ResultModel.Failed("此次收货数量不能大于待收货数量");
                        }
                    }

                    //组盘单表头
                    header.Qty = Account;
                    if (header != null)
                    {
                        if (!await _repository.AddAsync(entity: header, uow: uow))
                            return ResultModel.Failed("写入组盘表头失败");
                    }
                    // Every incoming row, at all three levels, becomes a pallet detail under the
                    // new header key.
                    List<PalletizeDetailEntity> details = new List<PalletizeDetailEntity>();
                    //组盘单明细
                    if (model.Details.Any())
                    {
                        for (int i = 0; i < model.Details.Count; i++)
                        {
                            var detail = _mapper.Map<PalletizeDetailEntity>(model.Details[i]);
                            detail.PalletizeKey = header.PalletizeKey;
                            detail.ParentId = header.Id;
                            details.Add(detail);
                        }
                    }
                    if (details.Any())
                    {
                        if (!await _palletizeDetailRepository.AddAsync(list: details, uow: uow))
                            return ResultModel.Failed("写入组盘明细失败");
                    }

                    //收货明细，修改待收数量
                    var entity = receiptDetail == null ? null : await _receiptDetailrepository.GetAsync(receiptDetail.Id);
                    if (entity == null)
                        return ResultModel.NotExists;
                    entity.ReceiptDetailStatus = ReceiptDetailStatus.组盘;
                    entity.QtyReceived += Account;
                    if (!await _receiptDetailrepository.UpdateAsync(entity: entity, uow: uow))
                        return ResultModel.Failed("更新收货明细失败");

                    //写入事务日志
                    TransmitLogEntity transmit = new TransmitLogEntity()
                    {
                        WhseId = header.WhseId,
                        AreaId = header.AreaId,
                        TableName = "Palletize",
                        EventName = ReceiptStatus.接收.ToString(),
                        TransmitLogId = header.Id,
                        TransmitLogKey = header.PalletizeKey
                    };
                    await _transmitLogRepository.AddAsync(transmit, uow);

                    // Only this path commits. Every earlier failure return leaves the header,
                    // details and receipt update uncommitted for the finally block to dispose.
                    uow.Commit();

                }
                return ResultModel.Success();
            }
            finally
            {
                uow?.Dispose();
            }
        }

        /// <summary>
        /// 组盘提交
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> PalletizeCreate(PalletizeNewCreateModel model)
        {
            var uow = _dbContext.NewUnitOfWork();
            try
            {
                try
                {
                    if (model.PalletizeHeader.Count > 0)
                    {
                        var headerList = _mapper.Map<List<PalletizeEntity>>(model.PalletizeHeader);
                        if (headerList.Count > 0)
                        {
                            //生成交易单号
                            for (int i = 0; i < headerList.Count; i++)
                            {
                                headerList[i].PalletizeKey = ((int)SysaTro.Module.Wms.Domain.EnumCommon.OrderPrefix.组盘).ToInt() + SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId().ToString();
                            }
                            //校验条码是否已存在组盘任务中
                            if (await _repository.ExistsAsync(m => m.Lpn == headerList[0].Lpn && m.Enabled == Enabled.启用))
                            {
                                return ResultModel.Failed("托盘条码" + headerList[0].Lpn + "已存在组盘任务中，请检查!");
                            }
                            //校验条码是否已存在储位中
                            if (await _locationRepository.ExistsAsync(m => m.Lpn == headerList[0].Lpn && m.LocationType == LocationType.储位))
                            {
                                return ResultModel.Failed("容器号" + headerList[0].Lpn + "已存在储位中，请检查!");
                            }
                            //校验条码是否已存在有效库存中
                            var inventorys = await _inventoryRepository.Find(t => t.Lpn == headerList[0].Lpn
                                && t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty > decimal.Zero, tracking: true).ToListAsync();
                            if (inventorys.Count > 0)
                            {
                                return ResultModel.Failed("容器号" + headerList[0].Lpn + "已存在有效库存中，请检查!");
                            }
                            //验证收货数量是否超出待收数量
                            decimal qty = headerList.Sum(t => t.Qty);
                            var receiptDetail = await _receiptDetailrepository.GetAsync(headerList[0].ParentId);
                            if (receiptDetail != null)
                            {
                                decimal unReceivedQty = receiptDetail.Qty;
                                if (qty > unReceivedQty)
                                {
                                    return ResultModel.Failed("此次收货数量不能大于待收货数量");
                                }
                            }
                            await _repository.AddAsync(headerList, uow);

                            //收货明细，修改待收数量
                            var entity = await _receiptDetailrepository.GetAsync(receiptDetail.Id);
                            if (entity == null)
                                return ResultModel.NotExists;
                            entity.ReceiptDetailStatus = ReceiptDetailStatus.组盘;
                            entity.QtyReceived += qty;
                            if (!await _receiptDetailrepository.UpdateAsync(entity: entity, uow: uow))
                                return ResultModel.Failed("更新收货明细失败");
                            uow.Commit();
                        }
                        else
                        {
                            return ResultModel.Failed("组盘数据Mapping异常");
                        }
                    }
                }
                catch (Exception ex)
                {
                    return ResultModel.Failed("组盘提交异常：" + ex.Message);
                }
                // Also reached when PalletizeHeader is empty, in which case nothing was written.
                return ResultModel.Success();
            }
            finally
            {
                uow?.Dispose();
            }
        }

        /// <summary>
        /// 组盘上架报工
        /// </summary>
        /// <param name="palletizeId"></param>
        /// <param name="locId"></param>
        /// <returns></returns>
        public async Task<IResultModel> PalletizeReport(decimal palletizeId, int locId)
        {
            var uow = _dbContext.NewUnitOfWork();
            try
            {
                //1.生成库存
                var palletizeEntity = await _repository.GetAsync(palletizeId);//组盘任务单
                if (palletizeEntity == null)
                    return ResultModel.Failed("组盘任务不存在");
                InventoryEntity inventoryEntity = _mapper.Map<InventoryEntity>(palletizeEntity);
                inventoryEntity.SourceOrder = palletizeEntity.PalletizeKey;
                inventoryEntity.LocId = locId;
                inventoryEntity.Lot = ((int)OrderPrefix.库存批次).ToInt() + IdHelper.NextId().ToString();
                inventoryEntity.Qty = 0;
                inventoryEntity.QtyExpected = 0M;
                inventoryEntity.QtyAllocated = 0M;
                inventoryEntity.QtyPicked = 0M;
                inventoryEntity.QtyTransfer = 0M;
                inventoryEntity.PendingMoveIn = 0M;
                // Example: a pallet with Qty 24 gives inventory with Qty 0 and
                // QtyPalletizeInProcess 24.
                inventoryEntity.QtyPalletizeInProcess = palletizeEntity.Qty;
                inventoryEntity.HoldFlag = HoldFlag.否;
                inventoryEntity.QcFlag = QcFlag.合格;
                inventoryEntity.ArchiveQty = 0M;

                //2.获取sku,批次号,供应商，订单号
                var receiptDetail = await _receiptDetailrepository.GetAsync(palletizeEntity.ParentId);
                if (receiptDetail != null)
                {
                    inventoryEntity.Sku = receiptDetail.Sku;
                    inventoryEntity.Lottable03 = receiptDetail.Lottable03;
                    var receiptEntity = await _receiptrepository.GetAsync(receiptDetail.ParentId);
                    inventoryEntity.Po = receiptEntity.Po == null ? "" : receiptEntity.Po;
                    inventoryEntity.Mo = receiptEntity.Mo == null ? "" : receiptEntity.Mo;
                }
                else
                {
                    return ResultModel.Failed("组盘任务所属的收货明细不存在");
                }

                //3.写入库存
                List<InventoryDetailEntity> inventoryDetails = new List<InventoryDetailEntity>();
                PalletizeDetailQueryModel model = new PalletizeDetailQueryModel();
                model.PalletizeKey = palletizeEntity.PalletizeKey;
                // Details are matched by PalletizeKey. An empty result aborts the method before
                // anything is written.
                var palletizeDetailsList = await _palletizeDetailRepository.Query(model);
                if (palletizeDetailsList.Count == 0)
                    return ResultModel.Failed("没有匹配到对应的组盘明细");
                // Source lines are numbered from 1 in query order, and every detail carries the
                // new inventory Lot so it links back to the row written below.
                for (int i = 0; i < palletizeDetailsList.Count; i++)
                {
                    InventoryDetailEntity inventoryDetailEntity = _mapper.Map<InventoryDetailEntity>(palletizeDetailsList[i]);
                    inventoryDetailEntity.SourceOrderLine = i + 1;
                    inventoryDetailEntity.InventoryLot = inventoryEntity.Lot;
                    inventoryDetails.Add(inventoryDetailEntity);
                }
                await _inventoryRepository.AddAsync(inventoryEntity, uow);
                await _inventoryDetailRepository.AddAsync(inventoryDetails, uow);
                uow.Commit();
            }
            finally { uow?.Dispose(); }
            // Runs after the finally block has disposed the unit of work; the failure returns
            // above leave it uncommitted.
            return ResultModel.Success();
        }
        #region 私有方法
        /// <summary>
        /// Rejects a barcode found in any of five places, checked in this order: an enabled
        /// pallet's Lpn, an enabled pallet's Lottable04, an enabled 储位 location's Lpn, inventory by
        /// Lpn with ExAvailableQty above zero, and inventory by Lottable04 with the same condition.
        /// The first match returns failure.
        /// </summary>
        public async Task<IResultModel> ExistLpn(string barcode)
        {
            //校验条码是否已存在组盘任务中
            if (await _repository.ExistsAsync(m => m.Lpn == barcode && m.Enabled == SysaTro.Module.Wms.Domain.EnumCommon.Enabled.启用))
            {
                return ResultModel.Failed("条码" + barcode + "已存在组盘任务中!");
            }
            if (await _repository.ExistsAsync(m => m.Lottable04 == barcode && m.Enabled == SysaTro.Module.Wms.Domain.EnumCommon.Enabled.启用))
            {
                return ResultModel.Failed("条码" + barcode + "已存在组盘任务中!");
            }

            //校验条码是否已存在储位中
            if (await _locationRepository.ExistsAsync(m => m.Lpn == barcode && m.LocationType == LocationType.储位 && m.Enabled == Enabled.启用))
            {
                return ResultModel.Failed("条码" + barcode + "已存在储位中!");
            }
            //校验条码是否已存在库存表中
            InventoryQueryModel model = new InventoryQueryModel();
            model.Lpn = barcode;
            var entity = await _inventoryRepository.QueryAll(model);
            var result = entity.Where(t => t.ExAvailableQty > 0).ToList();
            if (result.Count > 0)
            {
                return ResultModel.Failed("条码" + barcode + "已存在库存中!");
            }

            InventoryQueryModel newModel = new InventoryQueryModel();
            newModel.Lottable04 = barcode;
            var newEntity = await _inventoryRepository.QueryAll(newModel);
            var newResult = newEntity.Where(t => t.ExAvailableQty > 0).ToList();
            if (newResult.Count > 0)
            {
                return ResultModel.Failed("条码" + barcode + "已存在库存中!");
            }

            return ResultModel.Success();
        }

        /// <summary>
        /// Palletizes a whole carton batch (Ctn) of one receipt in one step. Each enabled receipt
        /// detail with that ReceiptKey and Ctn is marked fully received and gets its own pallet row
        /// under the given barcode.
        /// </summary>
        public async Task<IResultModel> PalletizeAdd(PalletizeNewAddModel model)
        {
            try
            {
                var uow = _dbContext.NewUnitOfWork();
                try
                {
                    //校验条码是否已存在组盘任务中
                    if (await _repository.ExistsAsync(m => m.Lpn == model.Lpn && m.Enabled == SysaTro.Module.Wms.Domain.EnumCommon.Enabled.启用))
                    {
                        return ResultModel.Failed($"托盘条码{ model.Lpn}已存在组盘任务中");
                    }
                    //校验条码是否已存在组盘任务中
                    if (await _repository.ExistsAsync(m => m.Ctn == model.Ctn && m.Enabled == SysaTro.Module.Wms.Domain.EnumCommon.Enabled.启用))
                    {
                        return ResultModel.Failed($"托批次{ model.Ctn}已存在组盘任务中");
                    }
                    //校验条码是否已存在储位中
                    if (await _locationRepository.ExistsAsync(m => m.Lpn == model.Lpn && m.LocationType == LocationType.储位))
                    {
                        return ResultModel.Failed($"托盘条码{ model.Lpn}已存在储位中");
                    }
                    //校验条码是否已存在库存表中
                    var entity = await _inventoryRepository.Find(t => t.Lpn == model.Lpn && t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty > decimal.Zero 
                    && t.HoldFlag == HoldFlag.否, tracking: true).ToListAsync();
                    if (entity.Count > 0)
                    {
                        return ResultModel.Failed($"托盘条码{ model.Lpn}已存在有效库存中");
                    }
                    //校验SCM批次中原托箱中的唯一性
                    var newEntity = await _inventoryRepository.Find(t => t.Ctn == model.Ctn && t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty > decimal.Zero
                    && t.HoldFlag == HoldFlag.否, tracking: true).ToListAsync();
                    if (newEntity.Count > 0)
                    {
                        return ResultModel.Failed($"托批次{ model.Ctn}已存在有效库存中");
                    }
                    var receipt = await _receiptrepository.Find(t => t.ReceiptKey == model.ReceiptKey && t.Enabled == Enabled.启用, tracking: true).FirstAsync();
                    if (receipt == null)
                    {
                        return ResultModel.Failed($"收货单{ model.ReceiptKey }不存在");
                    }
                    //判断库区是否一致
                    var existInventorys = await _inventoryRepository.Find(t => t.Lpn == model.Lpn
                            && t.Qty - t.QtyExpected - t.QtyAllocated - t.QtyPicked - t.QtyTransfer - t.PendingMoveIn - t.ArchiveQty > decimal.Zero 
                            && t.HoldFlag == HoldFlag.是, tracking: true).ToListAsync();
                    if (existInventorys.Count > 0)
                    {
                        if (existInventorys.FirstOrDefault().AreaId != receipt.AreaId)
                        {
                            var areaEntity = await _repositoryArea.GetAsync(existInventorys.FirstOrDefault().AreaId);
                            return ResultModel.Failed($"{ areaEntity.AreaName }中存在此容器的冻结库存，库区与当前入库单据的库区不一致");
                        }
                    }
                    var receiptDetails = await _receiptDetailrepository.Find(m => m.ReceiptKey == model.ReceiptKey && m.Ctn == model.Ctn && m.Enabled == Enabled.启用, tracking: true).ToListAsync();
                    if (receiptDetails.Count == 0)
                        return ResultModel.Failed($"收货单{model.ReceiptKey}无托批次{model.Ctn}的收货明细");
                    List<PalletizeEntity> palletizes = new List<PalletizeEntity>();
                    for (var i = 0; i < receiptDetails.Count; i++)
                    {
                        //修改收货单明细的待收数量
                        receiptDetails[i].ReceiptDetailStatus = ReceiptDetailStatus.组盘;
                        // QtyReceived is set to QtyExpected rather than raised, so the detail is
                        // treated as fully received whatever it held before.
                        receiptDetails[i].QtyReceived = receiptDetails[i].QtyExpected;
                        await _receiptDetailrepository.UpdateAsync(entity: receiptDetails[i], uow);
                        //写组盘
                        var palletizeEntity = new PalletizeEntity()
                        {
                            WhseId = receipt.WhseId,
                            AreaId = receipt.AreaId,
                            ParentId = receiptDetails[i].Id,
                            ReceiptKey = receiptDetails[i].ReceiptKey,
                            StorerKey = receiptDetails[i].StorerKey,
                            PalletizeKey = ((int)SysaTro.Module.Wms.Domain.EnumCommon.OrderPrefix.组盘).ToInt()+ SysaTro.Lib.Utils.Core.Helpers.IdHelper.NextId().ToString(),
                            Lpn = model.Lpn,
                            Ctn = model.Ctn,
                            Sku = receiptDetails[i].Sku,
                            Uom = receiptDetails[i].Uom,
                            PackKey = "1-1-1-1",
                            ContainerType = receiptDetails[i].ContainerType,
                            ConditionCode = QcFlag.合格,
                            Qty = receiptDetails[i].QtyExpected,
                            LocOfLoading = receipt.PlaceOfLoading,
                            Enabled = Enabled.启用,
                            Lottable01 = receiptDetails[i].Lottable01,
                            Lottable02 = receiptDetails[i].Lottable02,
                            Lottable03 = receiptDetails[i].ReceiptKey + "-" + model.Lpn,
                            Lottable04 = receiptDetails[i].Lottable04,
                            Lottable05 = receiptDetails[i].Lottable05,
                            Lottable06 = receiptDetails[i].Lottable06,
                            Lottable07 = receiptDetails[i].Lottable07,
                            Lottable08 = receiptDetails[i].Lottable08,
                            Lottable09 = receiptDetails[i].Lottable09,
                            Lottable10 = receiptDetails[i].Lottable10,
                            Executer = "WMS"
                        };
                        palletizes.Add(palletizeEntity);
                    }
                    // All pallets are added in one call after the loop, and the receipt-detail
                    // updates above share the same unit of work, so they commit together here.
                    await _repository.AddAsync(palletizes, uow);
                    uow.Commit();
                }
                finally
                {
                    uow?.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions from the whole body, including anything thrown while
                // disposing, after the inner finally has already run, and returns only the
                // exception message.
                return ResultModel.Failed("组盘提交异常：" + ex.Message);
            }
            return ResultModel.Success();
        }
        #endregion
    }
}
