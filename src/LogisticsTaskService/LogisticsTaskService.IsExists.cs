/*
 * Validates a conveyor task request for a container arriving at an inbound station. For the
 * Template container type it also builds the inbound logistics task, with all writes made through
 * one unit of work. Control runs in three stages: container checks chosen by ContainerType
 * (barcode, palletize lines, open tasks, elevator locations, inventory, receipt), then a search
 * for inbound ports near the start station whose open task count is still under the facility
 * limit, then a second ContainerType switch that picks a zone and creates the task. Pallet and box
 * types hand off to CreateReceipt and return straight from that call. Template plans a route,
 * calls ReceiptLogisticsTask, then updates palletize lines, zone count, receipt status and barcode
 * record before committing, and issues the conveyor task afterwards when IsIssue is true. Every
 * failure is logged through _messageLogger and returned as ResultModel.Failed with the same text.
 */
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.ReceiptService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.BarcodeInfo.Models;
using SysaTro.Module.Wms.Domain.ContainerMasterData;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Facility.Models;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Palletize.Models;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.Receipt.Models;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SkuMasterData.Models;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.Zone.Models;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 物流任务服务
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// 判断物流输送机任务是否已存在
        /// </summary>
        /// <param name="model"></param>
        /// <param name="IsIssue">是否下发输送线任务</param>
        /// <returns></returns>
        public async Task<IResultModel> IsExists(ConveyorModel model, bool IsIssue)
        {
            // Starts empty and is passed to _receiptService.ReceiptLogisticsTask together with the
            // unit of work; this method reads nothing back from it.
            List<LogisticsTaskWay> logisticsTasks = new List<LogisticsTaskWay>();
            // Stays true until a check or a repository write fails. Once it is false, every later
            // UpdateAsync/AddAsync is skipped and the commit branch is not taken, so it acts as
            // the single success gate for the Template write path.
            bool IsSuccess = true;
            #region 输送线任务申请

            // Zero means no palletize id was supplied, which makes the palletize query below use
            // the container code instead of the id.
            long _palletizeId = 0;//组盘ID
            // Stays a freshly constructed entity for the pallet and box types; only the Template
            // branch replaces it with the first palletize line that is neither requested nor
            // stored. Its ToLoc, Sku, Executer, Lpn and ReceiptKey then drive port lookup, zone
            // choice and the created task.
            PalletizeEntity palletizeEntity = new PalletizeEntity();//组盘单
            // Replaced only in the Template branch by the open receipt matching the chosen
            // palletize line; later code reads its SpecialFlag, Tactics, ReceiptKey and
            // ExternReceiptKey.
            ReceiptEntity receiptEntity = new ReceiptEntity();//入库单
            // Holds the distinct ReceiptKey values of all palletize lines found; more than one key
            // is treated as a conflict unless the empty tray tactic applies.
            List<string> ReceiptKeys = new List<string>();//入库单集合
            // Comma joined form of ReceiptKeys, used only to build log and failure messages; with
            // keys A and B it becomes "A,B".
            string IssReceiptKeys = string.Empty;
            // The weight reported by the upper system; it is copied into Grossweight of every
            // palletize line once the task has been created.
            decimal Grossweight = model.Weight.ToDecimal(null); //取上位参数的重量

            // Every repository write, the task creation and TransmitLog receive this uow. Changes
            // are committed only in the final step, after all writes have reported success.
            using (SysaTro.Lib.Data.Core.IUnitOfWork uow = _dbContext.NewUnitOfWork())
            {
                // Any exception thrown in the checks, writes or issue step is caught below, logged
                // with its full text and returned as a failure. In that case the commit call is
                // never reached.
                try
                {
                    #region 检查上位组盘信息

                    // WmsConfig.TacticsConfig is a list of step/tactic switches; the same config
                    // object is searched again later for ConveyorEmpty and
                    // During_InboundSlitting_CheckInventory.
                    var wmsConfig = _configProvider.Get<WmsConfig>();
                    //检查上位组盘信息
                    bool IsCheckOrder = wmsConfig.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.ASRSCommissioneCheckUpperInformationTask && m.StepTactics == Domain.EnumCommon.WorkflowTactics.During_CheckUpperinformation_CheckShipInfo && m.Enabled == Enabled.Enabled);
                    if (IsCheckOrder)
                    {
                        //容器类型：拆垛机上架、空筐回库，依据容器条码检查上位组盘信息
                        var binding_task = this.QueryBindingTask(model);

                        if (!binding_task.Successful)
                        {
                            IsSuccess = false;

                            //记录业务日志
                            await _messageLogger.MessageLog("STD01--检查上位组盘执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, string.Format("容器条码：{0}，{1}", model.ContainerCode, binding_task.Msg));

                            // Returns before any palletize lookup, so a failed binding check
                            // leaves no data touched.
                            return ResultModel.Failed($"检查上位组盘信息异常=>容器条码：{model.ContainerCode}，{binding_task.Msg}");
                        }
                    }

                    #endregion

                    #region 3.1检查组盘信息

                    //根据WCS输送机指定WMS下发的PalletizeKey（并非LPN），检查组盘信息
                    if (model.PalletizeId.NotNull())
                    {
                        // A supplied PalletizeId is converted once and then selects the palletize
                        // by Id instead of by container code.
                        _palletizeId = model.PalletizeId.ToLong();
                    }
                    // Only enabled palletize lines are loaded. When _palletizeId is positive the
                    // Id predicate is used; the Lpn predicate (container code) is passed as the
                    // alternative for the case without an id. The resulting list is reused by both
                    // switch statements and by the final update loop.
                    var palletizes = await _repositoryPalletize.Find(m => m.Enabled == Enabled.Enabled).WhereIf(_palletizeId > 0, m => m.Id == _palletizeId, m => m.Lpn == model.ContainerCode).ToListAsync();

                    ContainerType ContainerType = model.ContainerType;
                    // The four pallet/box container types share one set of checks, Template has
                    // its own palletize-based checks, and any other type is rejected outright.
                    switch (ContainerType)
                    {
                        case ContainerType.Pallet:
                        case ContainerType.Material_box_large:
                        case ContainerType.Material_box_small:
                        case ContainerType.Bin_for_withdrawal:
                            // A barcode record for this container that is enabled and marked
                            // IsIgnore = Yes bypasses every check in this branch: barcode status,
                            // open palletize lines, open tasks, elevator locations and inventory.
                            bool IsBarcodeOrder = await _barcodeInfoRepository.ExistsAsync(m => (int)m.Enabled == (int)Enabled.Enabled && (int)m.IsIgnore == (int)YesOrNo.Yes && m.Lpn == model.ContainerCode);
                            if (!IsBarcodeOrder)
                            {
                                // Looks for an enabled, non-ignored barcode record for the
                                // container whose status is anything but Free. Finding one means
                                // the container is already in use, and the request is refused with
                                // that record's status and source order.
                                var barcodeInfo = await _barcodeInfoRepository.Find(m => (int)m.Enabled == (int)Enabled.Enabled && (int)m.IsIgnore == (int)YesOrNo.No && (int)m.Status != (int)BarcodeStatus.Free && m.Lpn == model.ContainerCode).FirstAsync();
                                //检查条码信息
                                if (barcodeInfo != null)
                                {
                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查条码信息异常=>容器条码：{barcodeInfo.Lpn}，{barcodeInfo.Status.ToDescription()}中，来源单号：{barcodeInfo.SourceOrder}");

                                    return ResultModel.Failed($"检查条码信息异常=>容器条码：{barcodeInfo.Lpn}，{barcodeInfo.Status.ToDescription()}中，来源单号：{barcodeInfo.SourceOrder}");
                                }

                                //检查上位组盘执行异常
                                if (palletizes.Count > 0)
                                {
                                    // Because palletizes is non-empty here, Distinct always yields
                                    // at least one key. In effect, any enabled palletize line for
                                    // this container rejects a pallet or box request.
                                    ReceiptKeys = palletizes.Select(m => m.ReceiptKey).Distinct().ToList();
                                    if (ReceiptKeys.Count > 0)
                                    {
                                        IssReceiptKeys = string.Join(",", ReceiptKeys.ToArray());
                                        //记录业务日志
                                        await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查组盘信息异常=>容器条码：{model.ContainerCode}，有前置未结组盘明细，入库单号：{IssReceiptKeys}");

                                        return ResultModel.Failed($"检查组盘信息异常=>容器条码：{model.ContainerCode}，有前置未结组盘明细，入库单号：{IssReceiptKeys}");
                                    }
                                }

                                //检查物流调度任务
                                bool IsExistsLogisticsTask = await _repository.ExistsAsync(m => m.Lpn == model.ContainerCode && (int)m.Enabled == (int)Enabled.Enabled && (m.LogisticsStatus == ExWorkWStatus.OrderPlaced || m.LogisticsStatus == ExWorkWStatus.AssignedTask || m.LogisticsStatus == ExWorkWStatus.InTransit));
                                if (IsExistsLogisticsTask)
                                {
                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查任务信息异常=>容器条码【{model.ContainerCode}】,有未结调度任务占用");

                                    return ResultModel.Failed($"检查任务信息异常=>容器条码【{model.ContainerCode}】,有未结调度任务占用");
                                }

                                //检查提升机
                                bool IsExistsLocation = await _repositoryLocation.ExistsAsync(m => m.Lpn == model.ContainerCode && (int)m.Enabled == (int)Enabled.Enabled && (int)m.AreaType != (int)AreaType.Shelf && (int)m.LocationType == (int)LocationType.Elevator);
                                if (IsExistsLocation)
                                {
                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查储位信息异常=>容器条码【{model.ContainerCode}】,有储位占用");

                                    return ResultModel.Failed($"检查储位信息异常=>容器条码【{model.ContainerCode}】,有储位占用");
                                }

                                //检查库存
                                bool IsExistsInventory = await _repositoryInventory.ExistsAsync(m => m.Lpn == model.ContainerCode && m.Qty - m.QtyExpected - m.QtyAllocated - m.QtyPicked - m.QtyTransfer - m.PendingMoveIn - m.ArchiveQty > 0.0m);
                                if (IsExistsInventory)
                                {
                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查库存信息异常=>容器条码【{model.ContainerCode}】,有库存占用");

                                    return ResultModel.Failed($"检查库存信息异常=>容器条码【{model.ContainerCode}】,有库存占用");
                                }
                            }
                            // Leaving the switch here moves on to the port search with
                            // palletizeEntity and receiptEntity still freshly constructed.
                            break;
                        case ContainerType.Template:
                            // A Template container needs at least one enabled palletize line. The
                            // message names the palletize id when one was given and the container
                            // code otherwise.
                            if (palletizes.Count == 0)
                            {
                                if (model.PalletizeId.NotNull())
                                {
                                    IsSuccess = false;

                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查组盘信息异常=>组盘ID【{model.PalletizeId}】 ，找不到有效组盘明细");

                                    return ResultModel.Failed($"检查组盘信息异常=>组盘ID【{model.PalletizeId}】 ，找不到有效组盘明细");
                                }
                                else
                                {
                                    IsSuccess = false;

                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查组盘信息异常=>容器条码【{model.ContainerCode}】，找不到有效组盘明细");

                                    return ResultModel.Failed($"检查组盘信息异常=>容器条码【{model.ContainerCode}】，找不到有效组盘明细");
                                }
                            }

                            // At least one line must be neither requested (QuestFlag) nor stored
                            // (StorageFlag); otherwise there is nothing left to send in.
                            if (!palletizes.Where(m => m.QuestFlag == YesOrNo.No && m.StorageFlag == YesOrNo.No).Any())
                            {
                                IsSuccess = false;

                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，不存在未请求，未入库的有效组盘明细");

                                return ResultModel.Failed($"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，不存在未请求，未入库的有效组盘明细");
                            }

                            // The first unrequested, unstored line becomes the representative
                            // palletize for receipt lookup, target location, SKU, executer and the
                            // new task.
                            palletizeEntity = palletizes.Where(m => m.QuestFlag == YesOrNo.No && m.StorageFlag == YesOrNo.No).FirstOrDefault();

                            // Only an enabled receipt in AwaitReceipt, InProgress or Reclaimed
                            // status with the line's ReceiptKey qualifies. If several match, the
                            // first returned is used.
                            receiptEntity = (await _receiptRepository.Find(m => (int)m.Enabled == (int)Enabled.Enabled && ((int)m.ReceiptStatus == (int)ReceiptStatus.AwaitReceipt || (int)m.ReceiptStatus == (int)ReceiptStatus.InProgress || (int)m.ReceiptStatus == (int)ReceiptStatus.Reclaimed) && m.ReceiptKey == palletizeEntity.ReceiptKey).ToListAsync()).FirstOrDefault();
                            if (receiptEntity == null)
                            {
                                IsSuccess = false;

                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查入库单信息异常=>组盘单号【{palletizeEntity.PalletizeKey}】，未找到对应的未结入库单");

                                return ResultModel.Failed($"检查入库单信息异常=>组盘单号【{palletizeEntity.PalletizeKey}】，未找到对应的未结入库单");
                            }
                            // Keys are collected from every palletize line, including requested or
                            // stored ones, so the multi-receipt check below sees all of them.
                            ReceiptKeys = palletizes.Select(m => m.ReceiptKey).Distinct().ToList();
                            IssReceiptKeys = string.Join(",", ReceiptKeys.ToArray());

                            // Tactics are read from the receipt found above; the ConveyorEmpty
                            // tactic can come either from the receipt itself or from an enabled
                            // global TacticsConfig entry.
                            var tacticsArray = _utils.ResolveTactics(receiptEntity.Tactics);
                            //空调整托盘不按入库单过账，取默认托盘
                            bool IsEmptyTray = tacticsArray.Exists(m => m.Equals(WorkflowTactics.ConveyorEmpty)) || wmsConfig.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.ASRSCommissioneCheckUpperInformationTask && m.StepTactics == WorkflowTactics.ConveyorEmpty && m.Enabled == Enabled.Enabled);

                            //检查当前组盘信息ReceiptKey是否已分配多个入库单，已分配多个入库单，退出当前请求并记录日志（必要检查）
                            if (!IsEmptyTray)
                            {
                                // Example: lines with keys R1, R1 and R2 give two distinct keys
                                // and are refused, unless the empty tray tactic is active, in
                                // which case mixed receipts are allowed.
                                if (ReceiptKeys.Count > 1)
                                {
                                    IsSuccess = false;

                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，有多单未结有效组盘明细，入库单号：【{IssReceiptKeys}】");

                                    return ResultModel.Failed($"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，有多单未结有效组盘明细，入库单号：【{IssReceiptKeys}】");
                                }
                            }

                            //判断组盘的输送线任务是否已请求[存在请求未入库的组盘任务-待转移，可以按组盘ID请求]
                            if (palletizes.Where(m => m.QuestFlag == YesOrNo.Yes && m.StorageFlag == YesOrNo.No).Any())
                            {
                                IsSuccess = false;

                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，存在已请求，未入库的有效组盘明细，不可重复请求，入库单号：【{IssReceiptKeys}】");

                                return ResultModel.Failed($"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，存在已请求，未入库的有效组盘明细，不可重复请求，入库单号：【{IssReceiptKeys}】");
                            }
                            //判断组盘的输送线任务是否已入库[存在未请求已入库-待拣货的组盘任务-待转移，可以按组盘ID请求]
                            if (palletizes.Where(m => m.QuestFlag == YesOrNo.No && m.StorageFlag == YesOrNo.Yes).Any())
                            {
                                IsSuccess = false;

                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，存在未请求，已入库的有效组盘明细，不可重复请求，入库单号：【{IssReceiptKeys}】");

                                return ResultModel.Failed($"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，存在未请求，已入库的有效组盘明细，不可重复请求，入库单号：【{IssReceiptKeys}】");
                            }
                            //判断组盘的输送线任务是否已入库[存在请求已入库-待拣货的组盘任务-待转移]
                            if (palletizes.Where(m => m.QuestFlag == YesOrNo.Yes && m.StorageFlag == YesOrNo.Yes).Any())
                            {
                                IsSuccess = false;

                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，存在已请求，已入库的有效组盘明细，不可重复请求，入库单号：【{IssReceiptKeys}】");

                                return ResultModel.Failed($"检查组盘信息异常=>容器条码|组盘ID：【{model.ContainerCode}|{model.PalletizeId}】，存在已请求，已入库的有效组盘明细，不可重复请求，入库单号：【{IssReceiptKeys}】");
                            }

                            // 组盘ID为空，上架
                            if (model.PalletizeId.IsNull())
                            {
                                //检查物流调度任务
                                bool IsExistsLogisticsTask = await _repository.ExistsAsync(m => m.Lpn == model.ContainerCode && (int)m.Enabled == (int)Enabled.Enabled && (m.LogisticsType == ExWorkType.Sys || m.LogisticsType == ExWorkType.Ordemaking) && (m.LogisticsStatus == ExWorkWStatus.OrderPlaced || m.LogisticsStatus == ExWorkWStatus.AssignedTask || m.LogisticsStatus == ExWorkWStatus.InTransit));
                                if (IsExistsLogisticsTask)
                                {
                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查任务信息异常=>容器条码【{model.ContainerCode}】,有未结调度任务");

                                    return ResultModel.Failed($"检查任务信息异常=>容器条码【{model.ContainerCode}】,有未结调度任务");
                                }

                                //检查提升机
                                bool IsExistsLocation = await _repositoryLocation.ExistsAsync(m => m.Lpn == model.ContainerCode && (int)m.Enabled == (int)Enabled.Enabled && (int)m.AreaType != (int)AreaType.Shelf && (int)m.LocationType == (int)LocationType.Elevator);
                                if (IsExistsLocation)
                                {
                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查储位信息异常=>容器条码【{model.ContainerCode}】,有储位占用");

                                    return ResultModel.Failed($"检查储位信息异常=>容器条码【{model.ContainerCode}】,有储位占用");
                                }

                                //检查库存
                                bool IsExistsInventory = await _repositoryInventory.ExistsAsync(m => m.Lpn == model.ContainerCode && m.Qty - m.QtyExpected - m.QtyAllocated - m.QtyPicked - m.QtyTransfer - m.PendingMoveIn - m.ArchiveQty > 0.0m);
                                if (IsExistsInventory)
                                {
                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查库存信息异常=>容器条码【{model.ContainerCode}】,有库存占用");

                                    return ResultModel.Failed($"检查库存信息异常=>容器条码【{model.ContainerCode}】,有库存占用");
                                }
                            }
                            // With a palletize id these container-level checks are skipped, and
                            // the palletize line checks above are relied on instead.
                            break;
                        default:
                            // Container types outside both groups are rejected before any port or
                            // zone lookup.
                            IsSuccess = false;
                            //记录业务日志
                            await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"容器类型：【{model.ContainerType.ToDescription()}】，未定义业务处理流程");

                            return ResultModel.Failed($"容器类型：【{model.ContainerType.ToDescription()}】，未定义业务处理流程");
                    }

                    #endregion

                    #region 3.2检查可用储位
                    //待上架托盘查询可用储位
                    ZoneEntity availableZone = new ZoneEntity();

                    // zones and locationTasks are declared for this stage; the ports that survive
                    // the checks are gathered in locations instead.
                    List<ZoneEntity> zones = new List<ZoneEntity>();
                    List<LocationEntity> locationTasks = new List<LocationEntity>();
                    //可用入库口
                    var stationLocation = await _repositoryLocation.Find(m => m.StationCode == model.StartPoint && (int)m.Enabled == (int)Enabled.Enabled).FirstAsync();
                    if (stationLocation == null)
                    {
                        IsSuccess = false;

                        //记录业务日志
                        await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查站点信息异常=>起始站点【{model.StartPoint}】，不存在");

                        return ResultModel.Failed($"检查站点信息异常=>起始站点【{model.StartPoint}】，不存在");
                    }
                    // LogisticsTaskPaths is filled later from the route planner, and only on the
                    // Template path.
                    List<LogisticsTaskPath> LogisticsTaskPaths = new List<LogisticsTaskPath>();
                    // Receives the candidate ports that pass the blacklist and are under their
                    // task limit; zone matching in both branches works only from this list.
                    List<LocationEntity> locations = new List<LocationEntity>();
                    // Starts as every enabled PortIn or PortInOut location outside the Shelf area
                    // in the chosen scope, then is narrowed by the station blacklist.
                    List<LocationEntity> PortIn = new List<LocationEntity>();
                    //判断组盘是否设置了储位ID[大于0才有效]
                    if (palletizeEntity.ToLoc == null || palletizeEntity.ToLoc < 1)
                    {
                        //判断该入库口是否存在可用储位
                        var PortInInv = await _repositoryLocation.QueryAll(new LocationQueryModel { Group = stationLocation.Group, Layer = stationLocation.Layer, Enabled = Domain.EnumCommon.Enabled.Enabled });
                        // No target location set (ToLoc null or below 1): the candidates are all
                        // ports in the start station's group and layer.
                        PortIn = PortInInv.Where(t => t.ExAreaType != AreaType.Shelf && (t.LocationType == LocationType.PortIn || t.LocationType == LocationType.PortInOut)).ToList();
                    }
                    else
                    {
                        // A palletize that names a target location restricts the ports to that
                        // location's area and lane, within the start station's group and layer.
                        var locationTask = await _repositoryLocation.GetAsync(palletizeEntity.ToLoc.ToLong());
                        if (locationTask == null)
                        {
                            IsSuccess = false;

                            //记录业务日志
                            await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查站点信息异常=>组盘指定的目标储位ID【{palletizeEntity.ToLoc}】不存在");

                            return ResultModel.Failed($"检查站点信息异常=>组盘指定的目标储位ID【{palletizeEntity.ToLoc}】不存在");
                        }

                        //查询目标巷道同组同层的入库口
                        var PortInInv = await _repositoryLocation.QueryAll(new LocationQueryModel { AreaId = locationTask.AreaId, Layer = stationLocation.Layer, Lane = locationTask.Lane, Group = stationLocation.Group, Enabled = Domain.EnumCommon.Enabled.Enabled });
                        // Uses the same PortIn/PortInOut, non-Shelf filter as the branch without a
                        // target location, so both paths produce comparable candidate lists.
                        PortIn = PortInInv.Where(t => t.ExAreaType != AreaType.Shelf && (t.LocationType == LocationType.PortIn || t.LocationType == LocationType.PortInOut)).ToList();
                    }

                    // No candidate port in scope stops the request before the blacklist and
                    // task-count checks run.
                    if (PortIn.Count == 0)
                    {
                        IsSuccess = false;

                        //记录业务日志
                        await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查站点信息异常=>起始站点【{model.StartPoint}】同组同层找不到可用的入库口");

                        return ResultModel.Failed($"检查站点信息异常=>起始站点【{model.StartPoint}】同组同层找不到可用的入库口");
                    }
                    else
                    {
                        //检查站点黑/白名单
                        var IsPortInQuery = await _utils.CheckStationBlacnlist(PortIn, BlacklistChekType.LocationStation, stationLocation);
                        // CheckStationBlacnlist receives the candidates and the start station; a
                        // failure aborts the request with its message.
                        if (!IsPortInQuery.Successful)
                        {
                            IsSuccess = false;

                            //记录业务日志
                            await _messageLogger.MessageLog("STD01--检查站点黑名单执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"容器条码：{model.ContainerCode}，{IsPortInQuery.Msg}");

                            return ResultModel.Failed($"检查站点黑名单执行异常=>容器条码：{model.ContainerCode}，{IsPortInQuery.Msg}");
                        }
                        else
                        {
                            // The filtered list returned by the blacklist check replaces the
                            // candidates, so only permitted ports are counted below.
                            PortIn = IsPortInQuery.Data;
                        }
                        //存放到这些入库口的任务数没有达到阈值【取入库线取任务阈值】
                        for (int i = 0; i < PortIn.Count; i++)
                        {
                            //判断该入库口的任务数是否已达阈值
                            var stationLocat = await _facilityRepository.Find(m => m.LocationId == (long?)PortIn[i].Id && (int?)m.Enabled == (int)Enabled.Enabled).FirstAsync();
                            // A port with an enabled facility record is limited by MultiTask. For
                            // example, with MultiTask 3, two open tasks (OrderPlaced, AssignedTask
                            // or InTransit) targeting it keep it as a candidate, while three drop
                            // it.
                            if (stationLocat != null)
                            {
                                //[物流调度任务中不同状态的托盘任务]，
                                var Tasks = await _repository.Find(m => m.LocTo == PortIn[i].Id && (m.LogisticsStatus == ExWorkWStatus.OrderPlaced || m.LogisticsStatus == ExWorkWStatus.AssignedTask || m.LogisticsStatus == ExWorkWStatus.InTransit) && (int)m.Enabled == (int)Enabled.Enabled).ToListAsync();
                                int taskNum = Tasks.ToList().Count();
                                if (stationLocat.MultiTask > taskNum)
                                {
                                    locations.Add(PortIn[i]);
                                }
                            }
                            else
                            {
                                // A port without an enabled facility record has no task limit and
                                // is always kept.
                                locations.Add(PortIn[i]);
                            }
                        }

                        // Every permitted port being at its limit refuses the request, and the
                        // message lists their station codes.
                        if (locations.Count == 0)
                        {
                            IsSuccess = false;

                            //记录业务日志
                            await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查站点任务数异常=>立库入库口：【{string.Join(",", PortIn.Select(m => m.StationCode).ToArray())}】任务数已达上限");

                            return ResultModel.Failed($"检查站点任务数异常=>立库入库口：【{string.Join(",", PortIn.Select(m => m.StationCode).ToArray())}】任务数已达上限");
                        }
                    }
                    #endregion

                    #region 物流物流任务
                    //检查可用储位与托盘类型对应的规格，匹配储区
                    ContainerType ContainerTypes = model.ContainerType;
                    // Ports are settled at this point; this switch picks the zone and creates the
                    // task according to the container type.
                    switch (ContainerTypes)
                    {
                        case ContainerType.Pallet:
                        case ContainerType.Material_box_large:
                        case ContainerType.Material_box_small:
                        case ContainerType.Bin_for_withdrawal:

                            #region 单条形码匹配

                            // All enabled container master records of the request's type are
                            // loaded, and the first whose ConditionFunc accepts the request model
                            // supplies the SKU.
                            var containerMasterDatas = await _containerMasterDataRepository.Find(m => (int)m.ContainerType == (int)model.ContainerType && (int)m.Enabled == (int)Enabled.Enabled).ToListAsync();
                            //服务系统服务启动时，末收集到容器主档数据
                            var containerMasterDataFirst = containerMasterDatas.Where(f => f.ConditionFunc(model)).FirstOrDefault();
                            // No matching container master record means there is no SKU to size
                            // the zone by, so the request stops here.
                            if (containerMasterDataFirst == null)
                            {
                                IsSuccess = false;

                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查容器主档信息异常=>未找到容器类型：【{model.ContainerType}】的容器主档配置");

                                return ResultModel.Failed($"检查容器主档信息异常=>未找到容器类型：【{model.ContainerType.ToDescription()}】的容器主档配置");
                            }

                            // The container's own SKU record, not a palletized goods SKU,
                            // describes the empty container for zone matching.
                            var skuMasterDatas = await _skuMasterDataRepository.Find(m => m.Sku == containerMasterDataFirst.Sku && (int)m.Enabled == (int)Enabled.Enabled).ToListAsync();
                            if (skuMasterDatas.Count == 0)
                            {
                                IsSuccess = false;

                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查料号主档信息异常=>未找到容器料号：【{containerMasterDataFirst.Sku}】的物料主档配置");

                                return ResultModel.Failed($"检查料号主档信息异常=>未找到容器料号：【{containerMasterDataFirst.Sku}】的物料主档配置");
                            }

                            // When several SKU records share the code, the first returned is used.
                            var skuMasterDataFirst = skuMasterDatas.FirstOrDefault();

                            //检查容器主档尺寸与可用储位一致，匹配可用储区
                            var availableZoneResult = await GetAvailableZone(skuMasterDataFirst, locations, model.Height, receiptEntity.SpecialFlag, false, "");
                            // GetAvailableZone is given the reported height, the candidate ports
                            // and receiptEntity.SpecialFlag. In this branch receiptEntity is still
                            // the freshly constructed entity, and the check-inventory flag is
                            // false with an empty SKU text.
                            if (!availableZoneResult.Successful)
                            {
                                IsSuccess = false;

                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"查询可用储区信息接口异常=>=>{availableZoneResult.Msg}");

                                return ResultModel.Failed($"查询可用储区信息接口异常=>{availableZoneResult.Msg}");
                            }

                            // The zone chosen by GetAvailableZone is handed directly to
                            // CreateReceipt.
                            availableZone = availableZoneResult.Data;

                            //创建入库物流调度任务
                            var createConveyorTaskResult = await CreateReceipt(skuMasterDataFirst, availableZone, model);
                            // Success returns straight away, so the TransmitLog, commit and issue
                            // steps at the end of the method do not run for these container types.
                            if (createConveyorTaskResult.Successful)
                                return ResultModel.Success();

                            IsSuccess = false;

                            //记录业务日志
                            await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"自动入库组盘接口信息异常=>{createConveyorTaskResult.Msg}");

                            // The message from CreateReceipt is passed on prefixed with the step
                            // name.
                            return ResultModel.Failed($"自动入库组盘接口信息异常=>{createConveyorTaskResult.Msg}");

                        #endregion

                        case ContainerType.Template:
                            // An empty Executer cannot be routed and is refused, with the same
                            // message used for an unknown executer.
                            if (string.IsNullOrEmpty(palletizeEntity.Executer))
                            {
                                IsSuccess = false;
                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查执行单位信息异常=>执行单位【{palletizeEntity.Executer}】未定义业务处理流程");
                                return ResultModel.Failed($"检查执行单位信息异常=>执行单位【{palletizeEntity.Executer}】未定义业务处理流程");
                            }

                            //空调整托盘不按入库单过账，取默认托盘
                            var tacticsList = _utils.ResolveTactics(receiptEntity.Tactics);
                            // The check-inventory flag can come from the receipt's own tactics or
                            // from an enabled global rule for the ConveyorTaskIn step. It is
                            // forwarded to GetAvailableZone together with the palletize SKU.
                            bool IsDefaultinventory = tacticsList.Exists(m => m.Equals(WorkflowTactics.During_InboundSlitting_CheckInventory)) || wmsConfig.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.ConveyorTaskIn && m.StepTactics == WorkflowTactics.During_InboundSlitting_CheckInventory && m.Enabled == Enabled.Enabled);

                            // The Executer match ignores case. Any non-empty Executer other than
                            // "WMS" is refused as having no defined business flow.
                            if (palletizeEntity.Executer.ToUpper().Equals("WMS"))
                            {
                                //先判断组盘是否设置了储位ID[大于0才有效]
                                if (palletizeEntity.ToLoc == null || palletizeEntity.ToLoc < 1)
                                {
                                    // The zone is sized by the palletized goods SKU. When no SKU
                                    // record exists, null is passed on and GetAvailableZone also
                                    // receives the SKU code as text.
                                    skuMasterDatas = await _skuMasterDataRepository.Find(m => m.Sku == palletizeEntity.Sku && (int)m.Enabled == (int)Enabled.Enabled).ToListAsync();
                                    if (skuMasterDatas.Count > 0)
                                    {
                                        skuMasterDataFirst = skuMasterDatas.FirstOrDefault();
                                    }
                                    else
                                    {
                                        skuMasterDataFirst = null;
                                    }
                                    //检查容器主档尺寸与可用储位一致，匹配可用储区
                                    availableZoneResult = await GetAvailableZone(skuMasterDataFirst, locations, model.Height, receiptEntity.SpecialFlag, IsDefaultinventory, palletizeEntity.Sku);
                                    // A failed zone match returns the helper's message unchanged,
                                    // prefixed with the step name.
                                    if (!availableZoneResult.Successful)
                                    {
                                        //记录业务日志
                                        await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"查询可用储区信息接口异常=>{availableZoneResult.Msg}");

                                        return ResultModel.Failed($"查询可用储区信息接口异常=>{availableZoneResult.Msg}");
                                    }
                                    else
                                    {
                                        availableZone = availableZoneResult.Data;
                                    }
                                }
                                else
                                {
                                    // With a target location set, the zone is taken from that
                                    // location rather than matched by size.
                                    LocationEntity locationTask = await this._repositoryLocation.GetAsync(palletizeEntity.ToLoc.ToLong());
                                    if (locationTask == null)
                                    {
                                        IsSuccess = false;

                                        //记录业务日志
                                        await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查站点信息异常=>组盘指定的目标储位【{palletizeEntity.ToLoc}】不存在");

                                        return ResultModel.Failed($"检查站点信息异常=>组盘指定的目标储位【{palletizeEntity.ToLoc}】不存在");
                                    }

                                    //查询组盘指定去向储位的储区是否存在
                                    var ToLocZone = await this._repositoryZone.GetAsync(locationTask.ZoneId);
                                    // The target location's zone is used as is, so its Lane must
                                    // match one of the candidate ports found earlier.
                                    if (ToLocZone != null)
                                    {
                                        availableZone = ToLocZone;
                                    }
                                    else
                                    {
                                        IsSuccess = false;

                                        //记录业务日志
                                        await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"未匹配到可用储区，原因可能是可用储位数不足、没有可用设备、设备任务数已达上限");

                                        return ResultModel.Failed($"未匹配到可用储区，原因可能是可用储位数不足、没有可用设备、设备任务数已达上限");
                                    }
                                }

                                //获取入库口对应的巷道关联的上下层入库口
                                var worktLocationIn = locations.Find(m => m.Lane == availableZone.Lane);
                                // The port is chosen by lane: the first candidate whose Lane
                                // equals the zone's Lane. If no candidate shares the lane, the
                                // request is refused.
                                if (worktLocationIn == null)
                                {
                                    IsSuccess = false;

                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查站点信息异常=>未获取到目标巷道【{availableZone.Lane}】，对应的入库口");

                                    return ResultModel.Failed($"检查站点信息异常=>未获取到目标巷道【{availableZone.Lane}】，对应的入库口");
                                }

                                //规划物流路线
                                if (palletizeEntity.LocOfLoading.IsNull())
                                {
                                    // A palletize without a loading location takes the start
                                    // station, so the route planner always has a starting point.
                                    palletizeEntity.LocOfLoading = model.StartPoint;
                                }

                                // GetReceiptPathRote works from the palletize entity, including
                                // its LocOfLoading; the returned paths become the task's route.
                                var pathRoteResult = await _receiptService.GetReceiptPathRote(palletizeEntity);
                                if (!pathRoteResult.Successful)
                                {
                                    IsSuccess = false;

                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"规划入库物流路线信息异常=>入库单号【{receiptEntity.ReceiptKey}】,【{pathRoteResult.Msg}】");

                                    return ResultModel.Failed($"规划入库物流路线信息异常=>入库单号【{receiptEntity.ReceiptKey}】,【{pathRoteResult.Msg}】");
                                }

                                // The planned paths are copied into the task model below; only a
                                // single open-ended path is adjusted here.
                                LogisticsTaskPaths = pathRoteResult.Data;

                                //判断物流路径，到最后一个节点，并且到入库口，要把库口传给下一个节点控制使用
                                if (LogisticsTaskPaths.Count == 1 && LogisticsTaskPaths[0].EndStation == null)
                                {
                                    // For a one-leg route with no end station, the leg is closed
                                    // at the matched port as an inbound station with Next set to
                                    // false, so the next control step knows the entry point.
                                    LogisticsTaskPaths[0].EndStation = new PathStation() { StationType = StationType.Inbound, StationCode = worktLocationIn.StationCode, Next = false };

                                    LogisticsTaskPaths[0].NodeType = 0;
                                }

                                // Group ties together tasks of one batch; it is either inherited
                                // from an earlier task or newly generated.
                                string Group;

                                //创建输送线主任务 使用上地批次，生成托盘任务关联输送线主任务
                                if (palletizeEntity.ReceiptLot.NotNull())
                                {
                                    // A palletize carrying ReceiptLot must find an earlier task
                                    // with the same lot, and that task's Group is reused. Without
                                    // ReceiptLot a new id from IdHelper becomes the Group.
                                    var logisticsTaskEntity = await _repository.Find(m => m.ReceiptLot == palletizeEntity.ReceiptLot).FirstAsync();
                                    if (logisticsTaskEntity == null)
                                    {
                                        //记录业务日志
                                        await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查前置调度任务信息异常=>入库批次【{palletizeEntity.ReceiptLot}】找不到前置调度任务");

                                        return ResultModel.Failed($"检查前置调度任务信息异常=>入库批次【{palletizeEntity.ReceiptLot}】找不到前置调度任务");
                                    }
                                    else
                                    {
                                        //使用上地批次
                                        Group = logisticsTaskEntity.Group;
                                    }
                                }
                                else
                                {
                                    //创建入库批次
                                    Group = IdHelper.NextId().ToString();
                                }

                                //创建入库输送线调度任务
                                ReceiptLogisticsTaskModel receiptLogistcisTask = new ReceiptLogisticsTaskModel
                                {
                                    ConveyorModel = model,
                                    RefTaskId = model.taskId,
                                    LogisticsTaskPaths = LogisticsTaskPaths,
                                    SourceOrderType = receiptEntity.ExternReceiptKey.StartsWith("31") ? Domain.EnumCommon.SourceOrderType.Inbound : Domain.EnumCommon.SourceOrderType.Reversed_outbound,
                                    PalletizeEntity = palletizeEntity,
                                    Group = Group,
                                    Udf01 = palletizeEntity.Udf01,
                                    Udf02 = palletizeEntity.Udf02,
                                    Udf03 = palletizeEntity.Udf03 //班次
                                };

                                // The model built above sets SourceOrderType from the receipt's
                                // ExternReceiptKey: a key starting with "31" gives Inbound, any
                                // other key gives Reversed_outbound. The task is created inside
                                // uow.
                                var conveyorTaskResult = await _receiptService.ReceiptLogisticsTask(receiptLogistcisTask, logisticsTasks, uow);
                                if (!conveyorTaskResult.Successful)
                                {
                                    IsSuccess = false;

                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"创建入库物流调度任务接口执行异常=>{conveyorTaskResult.Msg}");

                                    return ResultModel.Failed($"创建入库物流调度任务接口执行异常=>{conveyorTaskResult.Msg}");
                                }
                                // After creation, another open conveyor task (Sys or Ordemaking)
                                // for the same LPN under a different SourceOrder refuses the
                                // request, and the method returns before the commit step.
                                var logisticsTask = _repository.Find(t => t.SourceOrder != palletizeEntity.ReceiptKey && t.Lpn == palletizeEntity.Lpn && t.LogisticsDevice == Domain.EnumCommon.LogisticsDevice.Conveyor && (t.LogisticsType == Domain.EnumCommon.ExWorkType.Sys || t.LogisticsType == Domain.EnumCommon.ExWorkType.Ordemaking) && (t.LogisticsStatus == ExWorkWStatus.OrderPlaced || t.LogisticsStatus == ExWorkWStatus.AssignedTask || t.LogisticsStatus == ExWorkWStatus.InTransit)).ToList().FirstOrDefault();

                                if (logisticsTask != null)
                                {
                                    IsSuccess = false;

                                    //记录业务日志
                                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查任务信息异常=>容器条码【{model.ContainerCode}】，有未结输送线任务，任务ID【{logisticsTask.Id}】");

                                    return ResultModel.Failed($"检查任务信息异常=>容器条码【{model.ContainerCode}】，有未结输送线任务，任务ID【{logisticsTask.Id}】");
                                }

                                //保存输送机上传的重量
                                if (palletizeEntity.ToLoc == null || palletizeEntity.ToLoc < 1)
                                {
                                    // Every palletize line loaded earlier, not just the
                                    // representative one, is marked as requested and stamped with
                                    // the weight and loading point. Lane and zone are written only
                                    // here, where no target location was given.
                                    for (int i = 0; i < palletizes.Count; i++)
                                    {
                                        palletizes[i].ToLane = availableZone.Lane;
                                        palletizes[i].ToZone = availableZone.Id;
                                        palletizes[i].QuestFlag = YesOrNo.Yes;
                                        palletizes[i].QuestTime = DateTime.Now;
                                        palletizes[i].Grossweight = Grossweight;
                                        palletizes[i].LocOfLoading = model.StartPoint;
                                        // Once one update returns false, the remaining lines are
                                        // still changed in memory but are no longer written.
                                        if (IsSuccess)
                                        {
                                            IsSuccess = await _repositoryPalletize.UpdateAsync(palletizes[i], uow);
                                        }
                                    }
                                }
                                else
                                {
                                    // Lines with a target location keep their existing ToLane and
                                    // ToZone; only the request flag, time, weight and loading
                                    // point change.
                                    for (int i = 0; i < palletizes.Count; i++)
                                    {
                                        palletizes[i].QuestFlag = YesOrNo.Yes;
                                        palletizes[i].QuestTime = DateTime.Now;
                                        palletizes[i].Grossweight = Grossweight;
                                        palletizes[i].LocOfLoading = model.StartPoint;
                                        if (IsSuccess)
                                        {
                                            IsSuccess = await _repositoryPalletize.UpdateAsync(palletizes[i], uow);
                                        }
                                    }
                                }

                                //储区分配计数加1托盘任务条码计数加1
                                availableZone.AvailableLocQty = GetAvailableLocQty(availableZone.Id) - 1;
                                if (IsSuccess)
                                {
                                    IsSuccess = await _repositoryZone.UpdateAsync(availableZone, uow);
                                }

                                //入库任务创建完成后修改入库单为已分配
                                if (receiptEntity.ReceiptStatus == ReceiptStatus.AwaitReceipt)//入库批次状态（10待处理，20进行中，30已完成）
                                {
                                    // Only a receipt still in AwaitReceipt moves to InProgress;
                                    // InProgress and Reclaimed receipts are left unchanged.
                                    receiptEntity.ReceiptStatus = ReceiptStatus.InProgress;
                                    if (IsSuccess)
                                    {
                                        IsSuccess = await _receiptRepository.UpdateAsync(receiptEntity, uow);
                                    }
                                }
                                #region 维护数据

                                //根据WCS输送机指定WMS下发的条码，追溯获取到条码【Barcode（LPN）】
                                var barcodeInfo = await _barcodeInfoRepository.Find(m => m.Lpn == palletizeEntity.Lpn).FirstAsync();

                                // The barcode record is looked up by the palletize LPN without any
                                // status filter. A new record is created as Occupied, non-empty,
                                // enabled and tied to the receipt.
                                if (barcodeInfo == null)
                                {
                                    if (IsSuccess)
                                    {
                                        var barcodeResult = await _barcodeInfoRepository.AddAsync(new BarcodeInfoEntity
                                        {
                                            Lpn = palletizeEntity.Lpn,
                                            Status = BarcodeStatus.Occupied,
                                            IsEmpty = YesOrNo.No,
                                            ContainerType = palletizeEntity.ContainerType,
                                            SourceOrder = palletizeEntity.ReceiptKey,
                                            Enabled = Enabled.Enabled
                                        }, uow);

                                        IsSuccess = barcodeResult;
                                    }
                                }
                                else
                                {
                                    // An existing record gets its empty flag, container type and
                                    // source order refreshed, while its Status is left as it was.
                                    barcodeInfo.IsEmpty = YesOrNo.No;
                                    barcodeInfo.ContainerType = palletizeEntity.ContainerType;
                                    barcodeInfo.SourceOrder = palletizeEntity.ReceiptKey;
                                    if (IsSuccess)
                                    {
                                        IsSuccess = await _barcodeInfoRepository.UpdateAsync(barcodeInfo, uow);
                                    }
                                }

                                #endregion
                            }
                            else
                            {
                                // Any non-empty Executer other than WMS is refused before anything
                                // is written.
                                IsSuccess = false;
                                //记录业务日志
                                await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"检查执行单位信息异常=>执行单位【{palletizeEntity.Executer}】未定义业务处理流程");
                                return ResultModel.Failed($"检查执行单位信息异常=>执行单位【{palletizeEntity.Executer}】未定义业务处理流程");
                            }

                            // Leaving the switch here is the only way to reach the commit step.
                            break;
                        default:
                            // Unreachable for the types rejected by the first switch; it also
                            // covers any type not handled in this second one.
                            IsSuccess = false;
                            //记录业务日志
                            await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"容器类型【{model.ContainerType.ToDescription()}】，未定义业务处理流程");

                            return ResultModel.Failed($"容器类型【{model.ContainerType.ToDescription()}】，未定义业务处理流程");
                    }
                    #endregion

                    #region 5.事务提交
                    //提交修改
                    if (IsSuccess)
                    {
                        // The finish log is written through the same uow, so it is committed
                        // together with the task and entity updates.
                        await _utils.TransmitLog("LogisticsTask", "InConveyorTaskFinished", palletizeEntity.ReceiptKey, palletizeEntity.Id, palletizeEntity.WhseId, palletizeEntity.AreaId, palletizeEntity.Lpn, "", "", uow);

                        // The commit happens only while every write has succeeded. If one failed,
                        // nothing is committed and Failed is returned.
                        uow.Commit();
                    }
                    else
                    {
                        //记录业务日志
                        await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"保存数据异常=>容器条码【{model.ContainerCode}】，组盘、储区、入库单或条码信息更新失败");

                        // Reached when any palletize, zone, receipt or barcode write returned
                        // false; the message names all four entity kinds because the flag does not
                        // record which one failed.
                        return ResultModel.Failed($"保存数据异常=>容器条码【{model.ContainerCode}】，组盘、储区、入库单或条码信息更新失败");
                    }

                    #endregion

                    #region 输送线任务下发
                    // Issuing happens only after the commit, so a failed issue returns Failed
                    // while the created task and updates stay stored.
                    if (IsIssue && IsSuccess)
                    {
                        // The conveyor task is looked up for issuing by the request's taskId.
                        var result = await STDIssueConveyorTask(model.taskId);
                        if (!result.Successful)
                        {
                            IsSuccess = false;
                            //记录业务日志
                            await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"输送线任务下发接口执行异常=>{result.Msg}");

                            return ResultModel.Failed($"输送线任务下发接口执行异常=>{result.Msg}");
                        }
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    //记录业务日志
                    await _messageLogger.MessageLog("STD01--入库输送线任务申请接口执行异常=>", System.Reflection.MethodBase.GetCurrentMethod(), model.taskId, !model.PalletizeId.IsNull() ? model.PalletizeId : model.ContainerCode, $"输送线任务申请接口执行异常：{ex?.ToString()}");

                    // The full exception text, including stack trace, is returned to the caller as
                    // well as logged.
                    return ResultModel.Failed($"输送线任务申请接口执行异常：{ex?.ToString()}");
                }

                // Reached on the Template path after a successful commit, and after a successful
                // issue when IsIssue is true.
                return ResultModel.Success();
            }
            #endregion
        }
    }
}
