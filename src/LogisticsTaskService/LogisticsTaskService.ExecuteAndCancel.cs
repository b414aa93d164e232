/*
 * Drives WMS logistics tasks through their handoff to the WCS: issuing stacker and conveyor tasks,
 * passing on stacker status feedback, and cancelling tasks. Each issue or cancel path loads the
 * task and its source and target locations, checks the device and type, then calls
 * IssueStackerToWCS or IssueConveyorToWCS. A response code of "1" counts as acceptance, and only
 * after acceptance are local rows changed: task status, palletize flags, picking records,
 * shipment-detail and inventory quantities, locations and zone counts. Most writes go through one
 * unit of work from _dbContext, committed at the end of a successful branch. A WCS refusal returns
 * a failed result before that commit, and stacker status feedback is handed on to
 * STDWcsTaskCallback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Dapper;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Lib.Data.Abstractions;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        #region 堆垛机作业任务下达
        /// <summary>
        /// 堆垛机作业任务下达
        /// Platform-WMS-LogisticsTask-From-103-接口描述
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDStackerExecuteTask(StackerExcuteModel model)
        {
            // The task id comes from the request, and a missing task fails before any location,
            // device or type check runs.
            var logisticsTask = await _repository.GetAsync(model.logisticsTaskId);
            if (logisticsTask == null) return ResultModel.Failed("任务不存在");
            // Missing station ids fall back to 0, which is passed to the location lookup like any
            // other id; both locations must resolve before the device is checked.
            var sourceStation = model.sourceStationId ?? 0;
            var targetStation = model.targetStationId ?? 0;
            LocationEntity sourceLocation = await _repositoryLocation.GetAsync(sourceStation);
            if (sourceLocation == null) return ResultModel.Failed("起始点位不存在");
            LocationEntity targetLocation = await _repositoryLocation.GetAsync(targetStation);
            if (targetLocation == null) return ResultModel.Failed("目标点位不存在");
            // The device check comes after both location lookups, so a request with a wrong device
            // and a bad station reports the station error first.
            if (logisticsTask.LogisticsDevice != LogisticsDevice.Stacker) return ResultModel.Failed("任务设备错误(的任务不是堆垛机设备任务).");

            //入库
            if (logisticsTask.LogisticsType != LogisticsType.InBound && model.planeType == 1) return ResultModel.Failed("任务下发和当前设备的入库状态不符");
            // Together with the line above and the one below, planeType 1, 2 and 3 must agree with
            // InBound, OutBound and Move; for example planeType 2 on an InBound task fails here.
            // Any other planeType value skips all three checks, and then the task's own type alone
            // picks the branch below.
            if (logisticsTask.LogisticsType != LogisticsType.OutBound && model.planeType == 2) return ResultModel.Failed("任务下发和当前设备的出库状态不符");
            if (logisticsTask.LogisticsType != LogisticsType.Move && model.planeType == 3) return ResultModel.Failed("任务下发和当前设备的移库状态不符");

            // The three type branches exclude each other, so at most one runs. A type other than
            // InBound, OutBound or Move falls through to success without contacting the WCS. The
            // task's current status is not checked, so a task is issued whatever its status.
            if (logisticsTask.LogisticsType == LogisticsType.InBound)
            {
                TaskType taskType = TaskType.In;
                // The stacker call sends LocationCode values for both ends, while the conveyor
                // calls further down send StationCode values.
                WcsResponseModel result = await IssueStackerToWCS(logisticsTask, TaskState.issue, sourceLocation.LocationCode, targetLocation.LocationCode, taskType);

                // Only code "1" counts as acceptance; any other code returns the WCS message and
                // leaves the database untouched.
                if (result.code == "1")
                {
                    ///下发任务后更新入库状态
                    using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
                    {
                        // Marks every palletize row for this receipt and LPN as issued now and
                        // resets its storage flag and time. It runs in the same unit of work as
                        // the task status change, so both are committed together by the Commit
                        // below.
                        var outProperty = await _repositoryPalletize.Find(m => m.ReceiptKey == logisticsTask.SourceOrder && m.Lpn == logisticsTask.Lpn, true).UseUow(uow).UpdateAsync(m => new PalletizeEntity()
                        {
                            IssueFlag = YesOrNo.Yes,
                            IssueTime = DateTime.Now,
                            StorageFlag = YesOrNo.No,
                            StorageTime = DateTimeHelper.DefaultTime
                        });
                        ///任务开始
                        logisticsTask.LogisticsStatus = LogisticsStatus.TaskBegin;
                        // The task row is saved as TaskBegin inside the unit of work, so nothing
                        // is persisted until Commit runs.
                        await _repository.UpdateAsync(logisticsTask, uow);

                        // Commit is the last step; an exception before it leaves the using block
                        // without committing.
                        uow.Commit();
                    }
                }
                else
                {
                    // The WCS message is appended so the caller can see why the WCS refused the
                    // task.
                    return ResultModel.Failed("WMS任务下发WCS失败，WCS：" + result.msg);
                }
            }
            if (logisticsTask.LogisticsType == LogisticsType.OutBound)
            {
                TaskType taskType = TaskType.Out;
                // Outbound issuing changes only the task status after acceptance; no palletize
                // rows are touched.
                WcsResponseModel result = await IssueStackerToWCS(logisticsTask, TaskState.issue, sourceLocation.LocationCode, targetLocation.LocationCode, taskType);
                if (result.code == "1")
                {
                    ///下发任务后更新入库状态
                    using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
                    {
                        ///任务开始
                        logisticsTask.LogisticsStatus = LogisticsStatus.TaskBegin;
                        await _repository.UpdateAsync(logisticsTask, uow);

                        uow.Commit();
                    }
                }
                else
                {
                    return ResultModel.Failed("WMS任务下发WCS失败，WCS：" + result.msg);
                }
            }
            if (logisticsTask.LogisticsType == LogisticsType.Move)
            {
                TaskType taskType = TaskType.Move;
                // Move issuing follows the outbound pattern, sending TaskType.Move and changing
                // only the task status.
                WcsResponseModel result = await IssueStackerToWCS(logisticsTask, TaskState.issue, sourceLocation.LocationCode, targetLocation.LocationCode, taskType);
                if (result.code == "1")
                {
                    ///下发任务后更新入库状态
                    using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
                    {
                        logisticsTask.LogisticsStatus = LogisticsStatus.TaskBegin;
                        await _repository.UpdateAsync(logisticsTask, uow);
                        uow.Commit();
                    }
                }
                else
                {
                    return ResultModel.Failed("WMS任务下发WCS失败，WCS：" + result.msg);
                }
            }

            // Reached after a successful commit, or when the task's type matched none of the three
            // branches and nothing was written.
            return ResultModel.Success();
        }

        /// <summary>
        /// 堆垛机执行状态反馈
        /// Platform-WMS-LogisticsTask-From-103-接口描述
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDStackerTaskStatus(StackerStatusModel model, bool issend = true, IUnitOfWork uows = null)
        {
            if (uows == null)
            {
                _dbContext.NewUnitOfWork();
            }
            // Hands the WCS task number, state and LPN to STDWcsTaskCallback together with issend
            // and the caller's unit of work, which is still null when none was passed; its result
            // is returned unchanged.
            return await STDWcsTaskCallback(model.taskNo, model.state, model.lpn, issend, uows);
        }

        #endregion

        #region 与wcs输送线任务接口
        /// <summary>
        /// 输送线下达任务
        /// Platform-WMS-LogisticsTask-From-102-接口描述
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDEquipmentTask(EquipmentTaskModel model)
        {
            var logisticsTask = await _repository.GetAsync(model.LogisticsTaskId);
            if (logisticsTask == null) return ResultModel.Failed("任务不存在");
            // Unlike the stacker issue, the task must already be in TaskBegin before the conveyor
            // leg is issued.
            if (logisticsTask.LogisticsStatus != LogisticsStatus.TaskBegin) return ResultModel.Failed("任务状态错误，非【任务下发】状态");

            // Locations come from the task's stored LocFrom and LocTo, not from the request.
            LocationEntity sourceLocation = await _repositoryLocation.GetAsync(logisticsTask.LocFrom);
            if (sourceLocation == null) return ResultModel.Failed("起始点位不存在");
            LocationEntity targetLocation = await _repositoryLocation.GetAsync(logisticsTask.LocTo);
            if (targetLocation == null) return ResultModel.Failed("目标点位不存在");
            // Only conveyor tasks pass; a conveyor task of any type other than InBound then
            // returns success without calling the WCS.
            if (logisticsTask.LogisticsDevice != LogisticsDevice.Convey) return ResultModel.Failed("任务设备错误(的任务不是输送线设备任务).");
            //入库
            if (logisticsTask.LogisticsType == LogisticsType.InBound)
            {
                // The conveyor call is synchronous and sends StationCode values rather than
                // LocationCode.
                WcsResponseModel wcsResult = IssueConveyorToWCS(logisticsTask, TaskState.issue, sourceLocation.StationCode, targetLocation.StationCode);
                if (wcsResult.code == "1")
                {
                    ///任务开始
                    logisticsTask.LogisticsStatus = LogisticsStatus.TaskBegin;
                    // Saved without a unit of work, so this status write stands alone; after
                    // acceptance the status is written back as TaskBegin.
                    await _repository.UpdateAsync(logisticsTask);
                }
                else
                {
                    return ResultModel.Failed("输送线任务下发失败，WCS：" + wcsResult.msg);
                }
            }

            return ResultModel.Success();
        }
        #endregion

        #region 物流任务取消
        /// <summary>
        /// Cancels a logistics task according to its device and type. When the task has reached the
        /// WCS, the WCS must accept the cancel first, and then the local side effects of that stage
        /// are undone. Returns a failed result for a missing or terminal task, an unresolved
        /// location, a WCS refusal or any exception.
        /// </summary>
        public async Task<IResultModel> STDTaskCancel(LogisticsTaskUpdateModel entity)
        {
            try
            {
                // The update model is mapped only to get the task id; from here on the stored task
                // is used, not the mapped one.
                LogisticsTaskEntity formTask = _mapper.Map<LogisticsTaskEntity>(entity);
                LogisticsTaskEntity task = await _repository.GetAsync(formTask.Id);
                if (task == null)
                {
                    return ResultModel.Failed("任务不存在");
                }

                ///任务状态满足取消
                if (task.LogisticsStatus == LogisticsStatus.Cancel || task.LogisticsStatus == LogisticsStatus.TaskError || task.LogisticsStatus == LogisticsStatus.TaskCompleted || task.LogisticsStatus == LogisticsStatus.Completed)
                {
                    // Cancel, TaskError, TaskCompleted and Completed are treated as final, so
                    // these are refused before any location is read or anything is written.
                    return ResultModel.Failed("任务状态不满足取消条件");
                }
                // Locations are loaded by the task's stored LocFrom and LocTo ids.
                LocationEntity start = await _repositoryLocation.GetAsync(task.LocFrom);
                LocationEntity end = await _repositoryLocation.GetAsync(task.LocTo);

                // Both ends must resolve, because every WCS cancel call sends their codes and
                // several branches free or refill them.
                if (start == null || end == null) return ResultModel.Failed("此任务的起始站点或目标点位异常");

                //判断设备
                using (IUnitOfWork uow = _dbContext.NewUnitOfWork())
                {
                    // All branches share this one unit of work, committed only after the switch;
                    // every failure return inside leaves through the using block without reaching
                    // the commit. A device other than Stacker or Convey writes nothing and still
                    // returns success.
                    switch (task.LogisticsDevice)
                    {
                        //堆垛机
                        case LogisticsDevice.Stacker:
                            // Within each type the status checks are consecutive ifs, not
                            // else-ifs. Each successful branch sets the status to Cancel, so the
                            // later checks no longer match. For example, a TaskReady inbound task
                            // is reverted locally, and it then skips the WCS branch because its
                            // status is now Cancel.
                            switch (task.LogisticsType)
                            {
                                //移库
                                case LogisticsType.Move:
                                    // A stacker move is cancelled through the WCS whatever its
                                    // non-terminal status, TaskReady included.
                                    WcsResponseModel wcsResult = await IssueStackerToWCS(task, TaskState.cancel,
                                        start.LocationCode, end.LocationCode, TaskType.Move);
                                    if (wcsResult.code == "1")
                                    {
                                        ///释放源库位
                                        start.TakeUpType = TakeUpType.Free;
                                        // The source location is freed without changing its LPN.
                                        // The target is freed and its LPN cleared. All of these
                                        // writes wait in the unit of work for the final commit.
                                        await _repositoryLocation.UpdateAsync(start, uow);

                                        ///释放取消任务，目标库位Lpn的所有权
                                        end.Lpn = "";
                                        end.TakeUpType = TakeUpType.Free;
                                        await _repositoryLocation.UpdateAsync(end, uow);

                                        // The status becomes Cancel only after both location
                                        // releases are queued.
                                        task.LogisticsStatus = LogisticsStatus.Cancel;
                                        await _repository.UpdateAsync(task, uow);
                                    }
                                    else
                                    {
                                        // A refusal returns before any location or status write is
                                        // made.
                                        return ResultModel.Failed("堆垛机任务取消失败，WCS：" + wcsResult.msg);
                                    }
                                    break;
                                //入库
                                case LogisticsType.InBound:
                                    ///未下发的任务，只回退组盘入库标记
                                    if (task.LogisticsStatus == LogisticsStatus.TaskReady)
                                    {
                                        // TaskReady means the WCS has not been sent the task, so
                                        // only the palletize storage flag and time are reset, with
                                        // no WCS call.
                                        await _repositoryPalletize.Find(m => m.ReceiptKey == task.SourceOrder && m.Lpn == task.Lpn, true).UseUow(uow).UpdateAsync(u => new PalletizeEntity()
                                        {
                                            StorageFlag = YesOrNo.No,
                                            StorageTime = DateTimeHelper.DefaultTime
                                        }, true);
                                        task.LogisticsStatus = LogisticsStatus.Cancel;
                                        await _repository.UpdateAsync(task, uow);
                                    }
                                    // Issued or running inbound tasks need the WCS to accept the
                                    // cancel before the same palletize reset is applied. A status
                                    // matching neither check changes nothing here, yet still
                                    // reaches the commit and returns success.
                                    if (task.LogisticsStatus == LogisticsStatus.TaskBegin || task.LogisticsStatus == LogisticsStatus.TaskExecuting)
                                    {
                                        WcsResponseModel wcsResultInBound = await IssueStackerToWCS(task, TaskState.cancel,
                                            start.LocationCode, end.LocationCode, TaskType.In);
                                        if (wcsResultInBound.code == "1")
                                        {
                                            await _repositoryPalletize.Find(m => m.ReceiptKey == task.SourceOrder && m.Lpn == task.Lpn, true).UseUow(uow).UpdateAsync(u => new PalletizeEntity()
                                            {
                                                StorageFlag = YesOrNo.No,
                                                StorageTime = DateTimeHelper.DefaultTime
                                            }, true);
                                            task.LogisticsStatus = LogisticsStatus.Cancel;
                                            await _repository.UpdateAsync(task, uow);
                                        }
                                        else
                                        {
                                            return ResultModel.Failed("堆垛机任务取消失败，WCS：" + wcsResultInBound.msg);
                                        }
                                    }
                                    break;
                                //出库
                                case LogisticsType.OutBound:
                                    ///未下发的任务，释放拣货单与库存锁定量
                                    if (task.LogisticsStatus == LogisticsStatus.TaskReady)
                                    {
                                        // The pickings are read before they are soft-deleted, so
                                        // the loop can still subtract their quantities.
                                        var pickings = await _pickingRepository.Find(m => m.ShipmentKey == task.SourceOrder && m.Lpn == task.Lpn, true).ToListAsync();
                                        await _pickingRepository.Find(m => m.ShipmentKey == task.SourceOrder && m.Lpn == task.Lpn, true).UseUow(uow).SoftDeleteAsync();

                                        foreach (var picking in pickings)
                                        {
                                            //更新发货明细已分配数量
                                            var shipmentDetailEntity = await _shipmentDetailRepository.GetAsync(picking.ParentId);
                                            // Each picking's allocated and picked quantities come
                                            // off its parent shipment detail, found by ParentId;
                                            // for example, a detail with Qtyallocated 12 and a
                                            // picking with QtyAllocated 5 ends at 7.
                                            shipmentDetailEntity.Qtyallocated -= picking.QtyAllocated;
                                            shipmentDetailEntity.QtyPicked -= picking.QtyPicked;
                                            await _shipmentDetailRepository.UpdateAsync(shipmentDetailEntity, uow);

                                            //更新库存已分配数量
                                            var inventoryEntity = await _repositoryInventory.Find(t => t.Lot == picking.Lot, true).FirstAsync();
                                            // The inventory row is the first one whose Lot matches
                                            // the picking's Lot, and it gets the same subtraction
                                            // as the shipment detail.
                                            inventoryEntity.QtyAllocated -= picking.QtyAllocated;
                                            inventoryEntity.QtyPicked -= picking.QtyPicked;
                                            await _repositoryInventory.UpdateAsync(inventoryEntity, uow);
                                        }
                                        // After every picking is released, the task is marked
                                        // Cancel, which stops the TaskBegin and TaskExecuting
                                        // checks below from matching.
                                        task.LogisticsStatus = LogisticsStatus.Cancel;
                                        await _repository.UpdateAsync(task, uow);
                                    }
                                    // TaskBegin repeats the TaskReady release of pickings and
                                    // quantities, but only after the WCS accepts the cancel; the
                                    // locations are left as they are.
                                    if (task.LogisticsStatus == LogisticsStatus.TaskBegin)
                                    {
                                        WcsResponseModel wcsResultOutBound = await IssueStackerToWCS(task, TaskState.cancel,
                                            start.LocationCode, end.LocationCode, TaskType.Out);
                                        if (wcsResultOutBound.code == "1")
                                        {
                                            var pickings = await _pickingRepository.Find(m => m.ShipmentKey == task.SourceOrder && m.Lpn == task.Lpn, true).ToListAsync();
                                            await _pickingRepository.Find(m => m.ShipmentKey == task.SourceOrder && m.Lpn == task.Lpn, true).UseUow(uow).SoftDeleteAsync();

                                            foreach (var picking in pickings)
                                            {
                                                //更新发货明细已分配数量
                                                var shipmentDetailEntity = await _shipmentDetailRepository.GetAsync(picking.ParentId);
                                                shipmentDetailEntity.Qtyallocated -= picking.QtyAllocated;
                                                shipmentDetailEntity.QtyPicked -= picking.QtyPicked;
                                                await _shipmentDetailRepository.UpdateAsync(shipmentDetailEntity, uow);

                                                //更新库存已分配数量
                                                var inventoryEntity = await _repositoryInventory.Find(t => t.Lot == picking.Lot, true).FirstAsync();
                                                inventoryEntity.QtyAllocated -= picking.QtyAllocated;
                                                inventoryEntity.QtyPicked -= picking.QtyPicked;
                                                await _repositoryInventory.UpdateAsync(inventoryEntity, uow);
                                            }
                                            task.LogisticsStatus = LogisticsStatus.Cancel;
                                            await _repository.UpdateAsync(task, uow);
                                        }
                                        else
                                        {
                                            return ResultModel.Failed("取消失败，WCS：" + wcsResultOutBound.msg);
                                        }
                                    }
                                    // TaskExecuting also frees both locations and clears the
                                    // target LPN. When the WCS refuses here, nothing is written
                                    // and the method reports a failure.
                                    if (task.LogisticsStatus == LogisticsStatus.TaskExecuting)
                                    {
                                        WcsResponseModel wcsResultOutBound = await IssueStackerToWCS(task, TaskState.cancel,
                                            start.LocationCode, end.LocationCode, TaskType.Out);
                                        if (wcsResultOutBound.code == "1")
                                        {
                                            // Pickings and quantities are released exactly as in
                                            // the TaskReady and TaskBegin branches before the
                                            // locations are touched.
                                            var pickings = await _pickingRepository.Find(m => m.ShipmentKey == task.SourceOrder && m.Lpn == task.Lpn, true).ToListAsync();
                                            await _pickingRepository.Find(m => m.ShipmentKey == task.SourceOrder && m.Lpn == task.Lpn, true).UseUow(uow).SoftDeleteAsync();

                                            foreach (var picking in pickings)
                                            {
                                                //更新发货明细已分配数量
                                                var shipmentDetailEntity = await _shipmentDetailRepository.GetAsync(picking.ParentId);
                                                shipmentDetailEntity.Qtyallocated -= picking.QtyAllocated;
                                                shipmentDetailEntity.QtyPicked -= picking.QtyPicked;
                                                await _shipmentDetailRepository.UpdateAsync(shipmentDetailEntity, uow);

                                                //更新库存已分配数量
                                                var inventoryEntity = await _repositoryInventory.Find(t => t.Lot == picking.Lot, true).FirstAsync();
                                                inventoryEntity.QtyAllocated -= picking.QtyAllocated;
                                                inventoryEntity.QtyPicked -= picking.QtyPicked;
                                                await _repositoryInventory.UpdateAsync(inventoryEntity, uow);
                                            }
                                            //释放起始库位
                                            start.TakeUpType = TakeUpType.Free;
                                            await _repositoryLocation.UpdateAsync(start, uow);

                                            //释放目标库位（被占用的货位，以及释放库位对应的容器）
                                            end.TakeUpType = TakeUpType.Free;
                                            end.Lpn = "";
                                            await _repositoryLocation.UpdateAsync(end, uow);

                                            task.LogisticsStatus = LogisticsStatus.Cancel;
                                            await _repository.UpdateAsync(task, uow);
                                        }
                                        else
                                        {
                                            return ResultModel.Failed("取消失败，WCS：" + wcsResultOutBound.msg);
                                        }
                                    }
                                    break;
                            }

                            break;

                        //输送线
                        case LogisticsDevice.Convey:
                            // Conveyor cancels call IssueConveyorToWCS with station codes and undo
                            // different data from the stacker cancels.
                            switch (task.LogisticsType)
                            {
                                //入库
                                case LogisticsType.InBound:
                                    if (task.LogisticsStatus == LogisticsStatus.TaskReady)
                                    {
                                        // A ready conveyor inbound task only resets the palletize
                                        // target zone and lane to 0 and clears the quest flag and
                                        // time; the WCS is not contacted.
                                        await _repositoryPalletize.Find(m => m.ReceiptKey == task.SourceOrder && m.Lpn == task.Lpn, true).UseUow(uow).UpdateAsync(u => new PalletizeEntity()
                                        {
                                            ToZone = 0,
                                            ToLane = 0,
                                            QuestFlag = YesOrNo.No,
                                            QuestTime = DateTimeHelper.DefaultTime
                                        }, true);
                                        task.LogisticsStatus = LogisticsStatus.Cancel;
                                        await _repository.UpdateAsync(task, uow);
                                    }
                                    // Issued or running conveyor inbound tasks need WCS acceptance
                                    // before the same palletize reset.
                                    if (task.LogisticsStatus == LogisticsStatus.TaskBegin || task.LogisticsStatus == LogisticsStatus.TaskExecuting)
                                    {
                                        WcsResponseModel wcsResultLog = IssueConveyorToWCS(task, TaskState.cancel,
                                           start.StationCode, end.StationCode);
                                        if (wcsResultLog.code == "1")
                                        {
                                            await _repositoryPalletize.Find(m => m.ReceiptKey == task.SourceOrder && m.Lpn == task.Lpn, true).UseUow(uow).UpdateAsync(u => new PalletizeEntity()
                                            {
                                                ToZone = 0,
                                                ToLane = 0,
                                                QuestFlag = YesOrNo.No,
                                                QuestTime = DateTimeHelper.DefaultTime
                                            }, true);
                                            task.LogisticsStatus = LogisticsStatus.Cancel;
                                            await _repository.UpdateAsync(task, uow);
                                        }
                                        else
                                        {
                                            return ResultModel.Failed("输送线任务取消失败，WCS：" + wcsResultLog.msg);
                                        }
                                    }
                                    break;
                                //出库
                                case LogisticsType.OutBound:
                                    if (task.LogisticsStatus == LogisticsStatus.TaskReady)
                                    {
                                        // A ready conveyor outbound task has nothing else to undo,
                                        // so only its status changes.
                                        task.LogisticsStatus = LogisticsStatus.Cancel;
                                        await _repository.UpdateAsync(task, uow);
                                    }
                                    // An issued conveyor outbound task that is not yet running
                                    // changes only its status once the WCS accepts; locations and
                                    // inventory are left as they are.
                                    if (task.LogisticsStatus == LogisticsStatus.TaskBegin)
                                    {
                                        WcsResponseModel wcsResultLog = IssueConveyorToWCS(task, TaskState.cancel,
                                           start.StationCode, end.StationCode);
                                        if (wcsResultLog.code == "1")
                                        {
                                            task.LogisticsStatus = LogisticsStatus.Cancel;
                                            await _repository.UpdateAsync(task, uow);
                                        }
                                        else
                                        {
                                            return ResultModel.Failed("输送线任务取消失败，WCS：" + wcsResultLog.msg);
                                        }
                                    }
                                    // A WCS refusal in this branch writes nothing and returns
                                    // a failure.
                                    if (task.LogisticsStatus == LogisticsStatus.TaskExecuting)
                                    {
                                        WcsResponseModel wcsResultLog = IssueConveyorToWCS(task, TaskState.cancel,
                                           start.StationCode, end.StationCode);
                                        if (wcsResultLog.code == "1")
                                        {
                                            ///容器回到起始库位
                                            start.Lpn = task.Lpn;
                                            // The container's LPN goes back onto the source
                                            // location, and that location is marked occupied.
                                            start.TakeUpType = TakeUpType.Occupied;
                                            await _repositoryLocation.UpdateAsync(start, uow);

                                            ///起始区域可用库位数量减少
                                            var zoneEntity = await _repositoryZone.GetAsync(start.ZoneId);
                                            // The zone count is recomputed from GetAvailableLocQty
                                            // for the source zone and then reduced by one for the
                                            // refilled location; for example, 10 available becomes
                                            // 9.
                                            zoneEntity.AvailableLocQty = GetAvailableLocQty(zoneEntity.Id) - 1;
                                            await _repositoryZone.UpdateAsync(zoneEntity, uow);

                                            ///库存移回起始库位
                                            InventoryQueryModel inventoryModel = new InventoryQueryModel()
                                            {
                                                LocId = task.LocTo
                                            };
                                            // The query model sets only LocId, so every inventory
                                            // row at the target location is moved back to LocFrom,
                                            // not only the rows for this task's LPN.
                                            var newInventoryList = await _repositoryInventory.Query(inventoryModel);
                                            if (newInventoryList.Count > 0)
                                            {
                                                foreach (var item in newInventoryList)
                                                {
                                                    // Each row's LocId is rewritten and saved in the
                                                    // unit of work, so the move is committed together
                                                    // with the location, zone and status changes.
                                                    item.LocId = task.LocFrom;
                                                    await _repositoryInventory.UpdateAsync(item, uow);
                                                }
                                            }

                                            task.LogisticsStatus = LogisticsStatus.Cancel;
                                            await _repository.UpdateAsync(task, uow);
                                        }
                                        else
                                        {
                                            return ResultModel.Failed("输送线任务取消失败，WCS：" + wcsResultLog.msg);
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                    // One commit covers whichever branch ran; a branch that returned a failure
                    // never gets here.
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a repository or WCS call, becomes a failed
                // result carrying the full exception text, and the unit of work has left its using
                // block without being committed.
                return ResultModel.Failed("任务取消接口执行异常：" + ex?.ToString());
            }
            // Also reached when the device, type or status matched no branch, in which case
            // nothing was written.
            return ResultModel.Success();
        }
        #endregion
    }
}
