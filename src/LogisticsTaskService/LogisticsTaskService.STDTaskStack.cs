/*
 * Handles a stacker crane's inbound request for one container and turns it into a scheduled
 * inbound logistics task. It first finds the container's palletize rows, either through a
 * preceding conveyor task (RefTaskId) or directly by container code, and checks that an open
 * receipt and an entry station exist. It then picks a zone and an empty location, or reuses a
 * target location already set on the palletize row. It plans the route through the receipt
 * service, creates the task, reserves the location and updates the palletize rows. When there is
 * no RefTaskId it also writes inventory, inventory details, the barcode record and the receipt
 * status. Writes passed the shared unit of work are committed together only if every step
 * succeeds; afterwards the stacker task may be issued when IsIssue is set.
 */
using AutoMapper;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Common.Domain.Models;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;
using SysaTro.Module.Wms.Application.ReceiptService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Application.ZoneService.ViewModels;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Lib.Data.Abstractions.SqlQueryable;
using SysaTro.Module.Wms.Domain.Zone;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// Either model.RefTaskId or model.ContainerCode must be given. Every check failure returns
        /// ResultModel.Failed with a message, and any exception is turned into a failed result as
        /// well. Success is returned only after the commit path has run.
        /// </summary>
        public async Task<IResultModel> STDTaskStack(StackerModel model)
        {
            // Passed empty into ReceiptLogisticsTask and not read again in this method.
            var keyValuePairs = new List<LogisticsTaskWay>();
            ReceiptEntity receipt = new();
            var palletizeEntity = new PalletizeEntity();
            var conveyorTask = new LogisticsTaskEntity();
            List<LogisticsTaskPath> paths = new List<LogisticsTaskPath>();//入库RGV作业
            List<LocationEntity> lstLocations = new List<LocationEntity>();
            IList<PalletizeEntity> palletizeList;
            LocationEntity availableStation = null;
            LocationEntity availableEmptyLocation = null;
            ZoneEntity availableZone = null;
            // Running success flag for the writes. Later writes are guarded by `_result && ...`,
            // so once one write fails the rest are skipped by short-circuit evaluation and the
            // commit is never reached.
            bool _result = true;
            // Holds the affected-row count of the conditional updates; zero means the WHERE clause
            // matched no row.
            int flag = 0;
            string lpn = "";
            decimal grossWeight = model.Weight.ToDecimal();
            // Zero means not yet known. The conveyor branch fills both values from the chosen
            // palletize row. The direct branch takes the lane from the start station and the zone
            // later from GetAvailableZone.
            int _toZone = 0;
            int _toLane = 0;
            // Disposed at the end of the method by the using declaration; it is committed only at
            // the _result check near the end.
            using var unitOfWork = _dbContext.NewUnitOfWork();
            try
            {
                //堆垛机组盘单请求入库 //获取组盘单、预入库单，更新组盘单请求标识，发送入库单给宿主系统，更新库存，创建调度任务
                if (model.RefTaskId.NotNull())//先处理带有前置输送线任务的入库
                {
                    // RefTaskId is a string here, so it is converted to the decimal key before the
                    // lookup.
                    conveyorTask = await _repository.GetAsync(model.RefTaskId.ToDecimal());
                    if (conveyorTask == null) return ResultModel.Failed($"前置输送线任务ID【{model.RefTaskId}】找不到调度任务信息");
                    string group = conveyorTask.Group;
                    lpn = conveyorTask.Lpn;
                    // Only rows already flagged as requested but not stored are used, and their
                    // ReceiptKey must equal the conveyor task's SourceOrder.
                    palletizeList = await _repositoryPalletize.Find(m => m.Enabled == Enabled.有效
                                && m.QuestFlag == YesOrNo.是 && m.StorageFlag == YesOrNo.否
                                && m.Lpn == lpn && m.ReceiptKey == conveyorTask.SourceOrder).ToListAsync();
                    if (palletizeList.Count == 0) return ResultModel.Failed($"容器号【{lpn}】没有已请求、未入库的有效组盘信息");
                    List<string> receiptKeyList = palletizeList.Select(c => c.ReceiptKey).Distinct().ToList();
                    // When the rows span several receipts, the receipts of rows that lack a lane
                    // or a zone are deleted. Example: row A (zone 3, lane 2, receipt R1) and row B
                    // (zone 0, receipt R2) cause R2 to be deleted, and A is then picked below.
                    if (receiptKeyList.Count() > 1)
                    {
                        //先删除入库单
                        var receiptKeycancel = palletizeList.Where(m => m.ToLane == 0 || m.ToZone == 0).Select(c => c.ReceiptKey).Distinct().ToList();
                        if (receiptKeycancel.Count > 0)
                        {
                            for (int i = 0; i < receiptKeycancel.Count; i++)
                            {
                                var receiptSource = (await _receiptRepository.Find(m => m.ReceiptKey == receiptKeycancel[i]).ToListAsync()).FirstOrDefault();
                                await _receiptService.Delete(receiptSource.Id);
                            }
                        }
                    }
                    // Takes the first row that has both a zone and a lane; its values become the
                    // target zone and lane for the task.
                    palletizeEntity = palletizeList.Where(m => m.ToZone > 0 && m.ToLane > 0).FirstOrDefault();
                    if (palletizeEntity == null)
                        return ResultModel.Failed($"组盘单号：【{string.Join(",", palletizeList.Select(m => m.PalletizeKey).ToArray())}】目标储区或目标巷道数据异常");

                    if (palletizeEntity.ToZone <= 0) return ResultModel.Failed($"组盘单号：【{palletizeEntity.PalletizeKey}】目标储区【{palletizeEntity.ToZone}数据异常");
                    if (palletizeEntity.ToLane <= 0) return ResultModel.Failed($"组盘单号：【{palletizeEntity.PalletizeKey}】目标巷道【{palletizeEntity.ToLane}数据异常");
                    _toZone = palletizeEntity.ToZone.Value;
                    _toLane = palletizeEntity.ToLane.Value;
                    // The receipt counts as open only if it is enabled and in status 新建, 已确认 or
                    // 执行.
                    var receiptEntity = await _receiptRepository.Find(m => m.Enabled == Enabled.有效
                                && (m.ReceiptStatus == ReceiptStatus.新建 || m.ReceiptStatus == ReceiptStatus.已确认 || m.ReceiptStatus == ReceiptStatus.执行)
                                && m.ReceiptKey == palletizeEntity.ReceiptKey).ToListAsync();
                    receipt = receiptEntity.FirstOrDefault();
                    if (receipt is null)
                    {
                        _result = false;
                        // The log entry is keyed by the stacker task id and the palletize row id
                        // before the same message is returned.
                        await _messageLogger.MessageLog("STD04--堆垛机入库任务申请接口执行异常=>", MethodBase.GetCurrentMethod(),
                            model.taskId, palletizeEntity.Id.ToString(), $"检查入库单信息异常=>组盘单号【{palletizeEntity.PalletizeKey}】，未找到对应的未结入库单");
                        return ResultModel.Failed($"检查入库单信息异常=>组盘单号【{palletizeEntity.PalletizeKey}】，未找到对应的未结入库单");
                    }
                    // Looks up the start-point locations in the target lane and keeps only 提升机出入口点
                    // or 缓存点 entries outside the 存储区 area type. The first match becomes the entry
                    // station.
                    var lstLocation = await _repositoryLocation.QueryAll(new LocationQueryModel
                    {
                        Lane = palletizeEntity.ToLane,
                        StationCode = model.StartPoint,
                        Enabled = Enabled.有效
                    });
                    lstLocations = lstLocation.Where(t => (t.LocationType == LocationType.提升机出入口点 || t.LocationType == LocationType.缓存点) && t.ExAreaType != AreaType.存储区).ToList();
                    availableStation = lstLocations.FirstOrDefault();
                    if (availableStation == null)
                        return ResultModel.Failed($"目标巷道【{palletizeEntity.ToLane}】找不到起始站点【{model.StartPoint}】对应的入库口信息 ");
                }
                else
                {
                    // Without a preceding task the container code is the only way to find the
                    // palletize rows.
                    if (model.ContainerCode.IsNull()) return ResultModel.Failed($"前置任务ID或容器号，不能同时为空");
                    // This branch takes rows not yet requested (QuestFlag 否), which the updates
                    // further down then mark as requested.
                    palletizeList = await _repositoryPalletize.Find(m => m.Enabled == Enabled.有效
                                && m.QuestFlag == YesOrNo.否 && m.StorageFlag == YesOrNo.否 && m.Lpn == model.ContainerCode).ToListAsync();
                    if (palletizeList.Count == 0) return ResultModel.Failed($"容器号：【{model.ContainerCode}】没有未请求、未入库的有效组盘信息");
                    // The first row stands for the container during routing and location choice;
                    // every row in palletizeList is still handled in the inventory loop.
                    palletizeEntity = palletizeList.FirstOrDefault();
                    lpn = model.ContainerCode;
                    var receiptEntity = await _receiptRepository.Find(m => m.Enabled == Enabled.有效
                                && (m.ReceiptStatus == ReceiptStatus.新建 || m.ReceiptStatus == ReceiptStatus.已确认 || m.ReceiptStatus == ReceiptStatus.执行)
                                && m.ReceiptKey == palletizeEntity.ReceiptKey).ToListAsync();
                    receipt = receiptEntity.FirstOrDefault();
                    if (receipt is null)//入库单检查
                    {
                        _result = false;
                        await _messageLogger.MessageLog("STD04--堆垛机入库任务申请接口执行异常=>", MethodBase.GetCurrentMethod(),
                            model.taskId, palletizeEntity.Id.ToString(), $"检查入库单信息异常=>组盘单号【{palletizeEntity.PalletizeKey}】，未找到对应的未结入库单");
                        return ResultModel.Failed($"检查入库单信息异常=>组盘单号【{palletizeEntity.PalletizeKey}】，未找到对应的未结入库单");
                    }
                    //没有前置任务，物流系统调堆垛机，查找出库口
                    var locations = await _repositoryLocation.Find(m => m.StationCode == model.StartPoint && m.AreaType != AreaType.存储区
                            && (m.LocationType == LocationType.提升机出入口点 || m.LocationType == LocationType.缓存点)).FirstAsync();
                    if (locations == null)
                    {
                        return ResultModel.Failed($"起始站点【{model.StartPoint}】数据异常，找不到对应存储区入库口或出入口信息");
                    }
                    // Kept in lstLocations so GetAvailableZone receives the entry station when it
                    // picks a zone.
                    lstLocations.Add(locations); //最后统一遍历过账库存
                    availableStation = locations;
                    // _toLane is still zero in this branch, so the lane always comes from the
                    // entry station.
                    if (_toLane <= 0) _toLane = availableStation.Lane;
                }
                // A missing or non-positive ToLoc means no target location has been chosen yet,
                // which triggers the full allocation path. Otherwise the existing target location
                // is reused in the else branch.
                if (palletizeEntity.ToLoc == null || palletizeEntity.ToLoc < 1)
                {
                    // A container with an enabled barcode record flagged IsIgnore 是 skips the
                    // three occupancy checks. This lookup matches on model.ContainerCode, not on
                    // lpn.
                    if (await _barcodeInfoRepository.ExistsAsync(m => m.Enabled == Enabled.有效 && m.IsIgnore == YesOrNo.是 && m.Lpn == model.ContainerCode)) { }
                    else
                    {
                        // Any enabled stacker task for this container in 待下发, 已下发 or 执行中 blocks a
                        // new request.
                        if (await _repository.ExistsAsync(m => m.Lpn == lpn && m.LogisticsDevice == LogisticsDevice.堆垛机 && m.Enabled == Enabled.有效
                                && (m.LogisticsStatus == LogisticsStatus.待下发 || m.LogisticsStatus == LogisticsStatus.执行中
                                || m.LogisticsStatus == LogisticsStatus.已下发)))
                        {
                            return ResultModel.Failed($"检查条码信息异常=>容器条码【{lpn}】,有未结入库堆垛机任务");
                        }
                        // A 载具点 location outside the storage area that still holds this container
                        // also blocks the request.
                        if (await _repositoryLocation.ExistsAsync(m => m.Lpn == lpn && m.Enabled == Enabled.有效 && m.AreaType != AreaType.存储区
                            && m.LocationType == LocationType.载具点))
                        {
                            return ResultModel.Failed($"检查条码信息异常=>容器条码【{lpn}】,有储位占用");
                        }
                        // Blocks when any inventory row for the container still has free quantity.
                        // Example: Qty 10 with QtyPicked 4 and the rest zero gives 6 > 0, so the
                        // request is blocked. Qty 10 fully in QtyAllocated gives 0, so it passes.
                        if (await _repositoryInventory.ExistsAsync(m => m.Lpn == lpn && (m.Qty - m.QtyExpected - m.QtyAllocated - m.QtyPicked - m.QtyTransfer
                                 - m.PendingMoveIn - m.ArchiveQty) > 0.00M))
                        {
                            return ResultModel.Failed($"检查条码信息异常=>容器条码【{lpn}】,有库存占用");
                        }
                    }
                    // A missing SKU master row is allowed; it only turns off the SKU-based
                    // matching in the location query below.
                    var sku = await _skuMasterDataRepository.Find(m => m.Sku == palletizeEntity.Sku && m.Enabled == Enabled.有效).FirstAsync();
                    bool whetherHaveSkuInfo;
                    bool special;
                    if (sku == null)
                    {
                        special = false;
                        whetherHaveSkuInfo = false;
                    }
                    else
                    {
                        special = sku.Special == YesOrNo.是;
                        whetherHaveSkuInfo = true;
                    }
                    // Only runs when the zone is still unknown, which is the direct path; the
                    // conveyor path keeps the palletize row's ToZone.
                    if (_toZone <= 0)
                    {
                        var zoneEntity = await GetAvailableZone(sku, lstLocations, model.Height, palletizeEntity.SpecialFlag, false, "");
                        if (zoneEntity.Successful)
                        {
                            availableZone = zoneEntity.Data;
                        }
                        else
                        {
                            return ResultModel.Failed(zoneEntity.Msg);
                        }
                        // A successful call that returns no zone is still treated as a failure.
                        if (availableZone == null) return ResultModel.Failed($"存储区入库口【{availableStation.StationCode}】所在巷道【{availableStation.Lane}]找不到可用储区");
                        _toZone = availableZone.Id;
                    }
                    // With SKU info, the empty-location search can match on SKU, SKU group,
                    // product group and consolidation rules. Without it, these fields are null and
                    // AllowConsolidation is 否. The special flags go through in both cases.
                    LocationQueryModel availableEmptyLocationVM = new LocationQueryModel() { ZoneId = _toZone, Lane = _toLane, Sku = whetherHaveSkuInfo ? sku.Sku : null, SkuGroup = whetherHaveSkuInfo ? sku.SkuGroup : null, ProductGroup = whetherHaveSkuInfo ? sku.ProductGroup : null, AllowConsolidation = whetherHaveSkuInfo ? sku.AllowConsolidation : YesOrNo.否, Special = special ? YesOrNo.是 : YesOrNo.否, SpecialFlag = palletizeEntity.SpecialFlag };
                    var locationEntity = await _locationService.GetEmptyLocation(availableEmptyLocationVM);
                    if (locationEntity.Successful)
                    {
                        availableEmptyLocation = locationEntity.Data;
                    }
                    else
                        return ResultModel.Failed(locationEntity.Msg);
                    if (availableEmptyLocation == null) return ResultModel.Failed($"目标储区：{_toZone}，目标巷道：{_toLane}，没有可使用储位");
                    // Set on the in-memory entity because GetReceiptPathRote receives the entity
                    // itself.
                    palletizeEntity.LocOfLoading = model.StartPoint;
                    //物流路线
                    var receipts = await _receiptService.GetReceiptPathRote(palletizeEntity);
                    if (!receipts.Successful)
                    {
                        _result = false;
                        await _messageLogger.MessageLog("STD04--入库任务申请接口执行异常=>", MethodBase.GetCurrentMethod(),
                            model.taskId, model.RefTaskId.IsNull() ? model.ContainerCode : model.RefTaskId, $"规划入库物流路线信息异常=>入库单号【{receipt.ReceiptKey}】,【{receipts.Msg}】");
                        return ResultModel.Failed($"规划入库物流路线信息异常=>入库单号【{receipt.ReceiptKey}】,【{receipts.Msg}】");
                    }
                    paths = receipts.Data;
                    //配置终点定义任务类型
                    if (paths.Count == 1 && paths[0].EndStation == null)
                    {
                        paths[0].StartStation.StationType = StationType.提升机出入口点;
                        paths[0].EndStation = new PathStation()
                        {
                            StationType = StationType.缓存点,
                            StationCode = availableEmptyLocation.Id.ToString(),
                            Next = false,
                        };
                        paths[0].NodeType = NodeType.物理结点;
                    }
                    //获取组盘中的一个调度任务
                    string group = null;
                    // A row with a ReceiptLot joins the group of an existing task with the same
                    // lot. Otherwise a new group id comes from IdHelper.NextId.
                    if (palletizeEntity.ReceiptLot.NotNull())
                    {
                        var task = await _repository.Find(m => m.ReceiptLot == palletizeEntity.ReceiptLot).FirstAsync();
                        if (task == null)
                        {
                            await _messageLogger.MessageLog("STD04--入库任务申请接口执行异常=>", MethodBase.GetCurrentMethod(),
                                model.taskId, model.RefTaskId.IsNull() ? model.ContainerCode : model.RefTaskId, $"检查前置调度任务信息异常=>入库批次【{palletizeEntity.ReceiptLot}】找不到前置调度任务");
                            return ResultModel.Failed($"检查前置调度任务信息异常=>入库批次【{palletizeEntity.ReceiptLot}】找不到前置调度任务");
                        }
                        group = task.Group;
                    }
                    else
                    {
                        group = IdHelper.NextId().ToString();
                    }
                    //调度任务
                    var logisticsTaskResult = await _receiptService.ReceiptLogisticsTask(new ReceiptLogisticsTaskModel
                    {
                        RefTaskId = model.taskId,
                        LogisticsTaskPaths = paths,
                        SourceOrderType = receipt.ExternReceiptKey.StartsWith("31") ? SourceOrderType.ASN预入库单 : SourceOrderType.无,
                        PalletizeEntity = palletizeEntity,
                        Group = group,
                        Udf01 = palletizeEntity.Udf01,
                        Udf02 = palletizeEntity.Udf02,
                        Udf03 = palletizeEntity.Udf03,
                    }, keyValuePairs, unitOfWork);
                    if (!logisticsTaskResult.Successful)
                    {
                        _result = false;
                        await _messageLogger.MessageLog("STD04--入库任务申请接口执行异常=>", MethodBase.GetCurrentMethod(),
                            model.taskId, model.RefTaskId.IsNull() ? model.ContainerCode : model.RefTaskId, $"创建入库物流调度任务接口执行异常=>{logisticsTaskResult.Msg}");
                        return ResultModel.Failed($"创建入库物流调度任务接口执行异常=>{logisticsTaskResult.Msg}");
                    }
                    //占用目标储位
                    flag = await _repositoryLocation.Find(m => m.Id == availableEmptyLocation.Id && m.Enabled == Enabled.有效
                            && (m.Lpn == "" || m.Lpn == null) && m.TakeUpType == TakeUpType.未占用).UseUow(unitOfWork)
                        .UpdateWithAffectedNumAsync(u => new LocationEntity
                        {
                            Lpn = lpn,
                            TakeUpType = TakeUpType.入库占用,
                            IsEmpty = YesOrNo.否,
                            Sku = palletizeEntity.Sku
                        });
                    if (flag == 0)
                    {
                        await _messageLogger.MessageLog("STD04--堆垛机入库任务申请接口执行异常 =>", MethodBase.GetCurrentMethod(),
                            model.taskId, model.RefTaskId.IsNull() ? model.ContainerCode : model.RefTaskId, $"更新储位占用异常，未找到匹配数据，储位ID【{availableEmptyLocation.Id}】，前置任务ID【{model.RefTaskId}】|容器号【{lpn}】");
                        return ResultModel.Failed("更新储位占用失败");
                    }
                    // On the conveyor path, zone, lane and the request flag are already set on the
                    // rows, so only ToLoc is written, to every requested and unstored row of this
                    // container.
                    if (model.RefTaskId.NotNull())
                    {
                        //更新组盘目标储位
                        flag = await _repositoryPalletize.Find(m => m.Lpn == lpn && m.QuestFlag == YesOrNo.是 && m.StorageFlag == YesOrNo.否
                                && m.Enabled == Enabled.有效).UseUow(unitOfWork)
                            .UpdateWithAffectedNumAsync(u => new PalletizeEntity
                            {
                                ToLoc = availableEmptyLocation.Id
                            });
                        if (flag == 0)
                        {
                            await _messageLogger.MessageLog("STD04--堆垛机入库任务申请接口执行异常 =>", MethodBase.GetCurrentMethod(),
                                model.taskId, model.RefTaskId.IsNull() ? model.ContainerCode : model.RefTaskId, $"更新组盘储位异常，未找到匹配数据，前置任务ID【{model.RefTaskId}】|容器号【{lpn}】");
                            return ResultModel.Failed("更新组盘储位失败");
                        }
                    }
                    else
                    {
                        //更新组盘目标储位、请求标识、储区、巷道
                        flag = await _repositoryPalletize.Find(m => m.Lpn == lpn && m.QuestFlag == YesOrNo.否 && m.StorageFlag == YesOrNo.否
                                && m.Enabled == Enabled.有效).UseUow(unitOfWork)
                            .UpdateWithAffectedNumAsync(u => new PalletizeEntity
                            {
                                WhseId = availableEmptyLocation.WhseId,
                                AreaId = availableEmptyLocation.AreaId,
                                ToLoc = availableEmptyLocation.Id,
                                QuestFlag = YesOrNo.是,
                                ToLane = _toLane,
                                ToZone = _toZone,
                                Grossweight = grossWeight
                            });
                        if (flag == 0)
                        {
                            await _messageLogger.MessageLog("STD04--堆垛机入库任务申请接口执行异常 =>", MethodBase.GetCurrentMethod(),
                                palletizeEntity.PalletizeKey, palletizeEntity.Id.ToString(), $"更新组盘储位、请求标识，储区，巷道异常，未找到匹配数据，前置任务ID【{model.RefTaskId}】|容器号【{lpn}】");
                            return ResultModel.Failed("更新组盘储位、请求标识，储区，巷道时发生异常，未找到匹配数据");
                        }
                    }
                }
                else
                {
                    //先判断有没有未结入库堆垛机任务
                    if (await _repository.ExistsAsync(m => m.Lpn == lpn && m.LogisticsDevice == LogisticsDevice.堆垛机 && m.Enabled == Enabled.有效
                                        && (m.LogisticsStatus == LogisticsStatus.待下发 || m.LogisticsStatus == LogisticsStatus.执行中
                                        || m.LogisticsStatus == LogisticsStatus.已下发)))
                    {
                        return ResultModel.Failed($"检查条码信息异常=>容器条码【{lpn}】,有未结入库堆垛机任务");
                    }
                    // The existing ToLoc is converted with ToLong and must still resolve to a
                    // location row.
                    availableEmptyLocation = await _repositoryLocation.GetAsync(palletizeEntity.ToLoc.ToLong());//目标储位已存在
                    if (availableEmptyLocation == null)
                    {
                        return ResultModel.Failed($"目标储位 {palletizeEntity.ToLoc} 不存在");
                    }
                    //物流路线
                    palletizeEntity.LocOfLoading = model.StartPoint;
                    var receipts = await _receiptService.GetReceiptPathRote(palletizeEntity);
                    if (!receipts.Successful)
                    {
                        _result = false;
                        await _messageLogger.MessageLog("STD04--入库任务申请接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId,
                            model.RefTaskId.IsNull() ? model.ContainerCode : model.RefTaskId, $"规划入库物流路线信息异常=>入库单号【{receipt.ReceiptKey}】,【{receipts.Msg}】");
                        return ResultModel.Failed($"规划入库物流路线信息异常=>入库单号【{receipt.ReceiptKey}】,【{receipts.Msg}】");
                    }
                    paths = receipts.Data;//配置栈路线信息
                    //配置终点定义任务类型
                    if (paths.Count == 1 && paths[0].EndStation == null)
                    {
                        paths[0].StartStation.StationType = StationType.提升机出入口点;
                        paths[0].EndStation = new PathStation()
                        {
                            StationType = StationType.缓存点,
                            StationCode = availableEmptyLocation.Id.ToString(),
                            Next = false,
                        };
                        paths[0].NodeType = NodeType.物理结点;
                    }
                    //获取组盘中的一个调度任务
                    string group = null;
                    if (palletizeEntity.ReceiptLot.NotNull())
                    {
                        var task = await _repository.Find(m => m.ReceiptLot == palletizeEntity.ReceiptLot).FirstAsync();
                        if (task == null)
                        {
                            await _messageLogger.MessageLog("STD04--入库任务申请接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId,
                                model.RefTaskId.IsNull() ? model.ContainerCode : model.RefTaskId, $"检查前置调度任务信息异常=>入库批次【{palletizeEntity.ReceiptLot}】找不到前置调度任务");
                            return ResultModel.Failed($"检查前置调度任务信息异常=>入库批次【{palletizeEntity.ReceiptLot}】找不到前置调度任务");
                        }
                        group = task.Group;
                    }
                    else
                    {
                        group = IdHelper.NextId().ToString();
                    }
                    //调度任务
                    var logisticsTaskResult = await _receiptService.ReceiptLogisticsTask(new ReceiptLogisticsTaskModel
                    {
                        RefTaskId = model.taskId,
                        LogisticsTaskPaths = paths,
                        SourceOrderType = receipt.ExternReceiptKey.StartsWith("31") ? SourceOrderType.ASN预入库单 : SourceOrderType.无,
                        PalletizeEntity = palletizeEntity,
                        Group = group,
                        Udf01 = palletizeEntity.Udf01,
                        Udf02 = palletizeEntity.Udf02,
                        Udf03 = palletizeEntity.Udf03,
                    }, keyValuePairs, unitOfWork);
                    if (!logisticsTaskResult.Successful)
                    {
                        _result = false;
                        await _messageLogger.MessageLog("STD04--入库任务申请接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.RefTaskId.IsNull() ? model.ContainerCode : model.RefTaskId,
                            $"创建入库物流调度任务接口执行异常=>{logisticsTaskResult.Msg}");
                        return ResultModel.Failed($"创建入库物流调度任务接口执行异常=>{logisticsTaskResult.Msg}");
                    }
                }

                //更新储位和库存
                if (model.RefTaskId.IsNull())//RGV目标无储位所以不处理
                {
                    // A single ReceiptLot value is shared by every row of this container. It is
                    // built from the numeric value of OrderPrefix.入库 followed by a new id.
                    var _line = $"{(int)OrderPrefix.入库}{IdHelper.NextId()}";//同一容器内所有sku流水 同一行号
                    // The mapped list is indexed in step with palletizeList, so inventory row i
                    // belongs to palletize row i.
                    var inventoryEntities = (IList<InventoryEntity>)_mapper.Map<IEnumerable<InventoryEntity>>(palletizeList);
                    for (int i = 0; i < palletizeList.Count; i++)
                    {
                        inventoryEntities[i].WhseId = availableEmptyLocation.WhseId;
                        inventoryEntities[i].AreaId = availableEmptyLocation.AreaId;
                        inventoryEntities[i].ZoneId = availableEmptyLocation.ZoneId;
                        inventoryEntities[i].LocId = availableEmptyLocation.Id;
                        inventoryEntities[i].LocationType = availableEmptyLocation.LocationType;
                        // Each inventory row gets its own system lot, built from the numeric value
                        // of OrderPrefix.调整增加 and a new id; its details are then linked to it.
                        inventoryEntities[i].Lot = $"{(int)OrderPrefix.调整增加}{IdHelper.NextId()}";//系统批次
                        inventoryEntities[i].ReceiptLot = _line;
                        inventoryEntities[i].Grossweight = grossWeight;//总量

                        #region 库存明细
                        // Enabled detail rows of this palletize row become inventory details.
                        var palletizeDetails = await _palletizedetailrepository.Find(m => m.ParentId == palletizeList[i].Id && m.Enabled == Enabled.有效).ToListAsync();
                        if (palletizeDetails.Count > 0)
                        {
                            var invDetails = (IList<InventoryDetailEntity>)_mapper.Map<IEnumerable<InventoryDetailEntity>>(palletizeDetails);
                            for (int j = 0; j < invDetails.Count; j++)
                            {
                                // Line numbers start at 1 in list order; for example, three
                                // details get 1, 2 and 3, all tied to the parent inventory row's
                                // Lot.
                                invDetails[j].SourceOrderLine = j + 1;
                                invDetails[j].InventoryLot = inventoryEntities[i].Lot;
                            }
                            _result = _result && await _inventoryDetailRepository.AddAsync(invDetails.ToList(), unitOfWork);
                        }
                        #endregion

                        // Rows already flagged as requested are not written again by this loop.
                        // The in-memory rows do not reflect the bulk update made earlier in the
                        // direct path.
                        if (palletizeList[i].QuestFlag != YesOrNo.是)
                        {
                            palletizeList[i].QuestFlag = YesOrNo.是;//请求入库标识
                            palletizeList[i].QuestTime = System.DateTime.Now;
                            palletizeList[i].Grossweight = grossWeight;//总量
                            palletizeList[i].ReceiptLot = _line;
                            // _toZone is positive on the allocation path and still zero when an
                            // existing ToLoc was reused. In the reuse case the location fields on
                            // the row are left as they were.
                            if (_toZone > 0)
                            {
                                palletizeList[i].WhseId = availableEmptyLocation.WhseId;
                                palletizeList[i].AreaId = availableEmptyLocation.AreaId;
                                palletizeList[i].ToLoc = availableEmptyLocation.Id;
                                palletizeList[i].ToLane = _toLane;
                                palletizeList[i].ToZone = _toZone;
                            }
                            _result = _result && await _repositoryPalletize.UpdateAsync(palletizeList[i], unitOfWork);
                        }
                    }
                    // All inventory rows are added in one call, after the loop has filled them and
                    // written their details.
                    _result = _result && await _repositoryInventory.AddAsync(inventoryEntities.ToList(), unitOfWork);
                    //储位、库存占用成功后才更容器、组盘状态，避免发生物流系统占用了储位，而堆垛机没有执行（容器信息BarcodeInfo无容器找不到库存，会发生异常）
                    var barcode = await _barcodeInfoRepository.Find(m => m.Lpn == lpn).FirstAsync();
                    if (barcode == null)
                    {
                        if (_result)
                        {
                            var barcodeInfo = await _barcodeInfoRepository.AddAsync(new BarcodeInfoEntity
                            {
                                Lpn = lpn,
                                Status = BarcodeStatus.已建立, // 状态=>已建立
                                IsEmpty = YesOrNo.否,
                                ContainerType = palletizeEntity.ContainerType,
                                SourceOrder = palletizeEntity.ReceiptKey,
                                Enabled = Enabled.有效
                            }, unitOfWork);
                            _result = barcodeInfo;
                        }
                    }
                    else
                    {
                        // These fields are changed in memory in every case, but they are saved
                        // only while _result is still true.
                        barcode.Status = BarcodeStatus.已建立; //状态=>已建立
                        barcode.IsEmpty = YesOrNo.否;
                        barcode.ContainerType = palletizeEntity.ContainerType;
                        barcode.SourceOrder = palletizeEntity.ReceiptKey;
                        if (_result)
                        {
                            _result = await _barcodeInfoRepository.UpdateAsync(barcode, unitOfWork);
                        }
                    }
                    // Only a receipt still in 新建 is moved to 执行; receipts in other statuses keep
                    // their status.
                    if (receipt.ReceiptStatus == ReceiptStatus.新建) //更新入库单为执行
                    {
                        receipt.ReceiptStatus = ReceiptStatus.执行;
                        if (_result)
                        {
                            _result = await _receiptRepository.UpdateAsync(receipt, unitOfWork);
                        }
                    }
                }
                // The commit is reached only if no guarded write reported failure; otherwise the
                // method returns failure without committing.
                if (_result)
                {
                    unitOfWork.Commit();
                }
                else
                {
                    return ResultModel.Failed("堆垛机入库任务申请接口执行异常");
                }
                // Issuing runs only after the commit and only when IsIssue is set. The outcome of
                // the call does not change the result returned here.
                if (_result && IsIssue)
                {
                    await STDIssueStackerTask(model.taskId);//下达堆垛机任务
                }
            }
            catch (Exception ex)
            {
                // The full exception text is returned in the message; the unit of work is then
                // disposed without being committed.
                return ResultModel.Failed($"堆垛机入库任务申请接口执行异常：{ex?.ToString()}");
            }
            return ResultModel.Success();
        }
    }
}
