/*
 * Handles stacker reports from WCS for one logistics task. STDWcsTaskCallback loads the task and
 * skips tasks that are missing, cancelled or failed. It maps the WCS state to a logistics status
 * and saves it through UpdateStackleLogisticsStatus. It then marks the storage locations and, for
 * a finished move, moves inventory and the pallet number to the target. All writes go through one
 * unit of work: the caller's if one is given, otherwise one opened, committed and disposed here.
 * ExceptionHandle2 separately marks a task as failed and stores the alarm text.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.Wcs.Models;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 设备状态上报的公共处理（输送线、堆垛机）
    /// </summary>
    public partial class LogisticsTaskService
    {
        /// <summary>
        /// 堆垛机状态更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> STDUpdateStackerTask(StackerStatusModel model)
        {
            // The result is whatever STDStackerTaskStatus returns for the same model.
            return await STDStackerTaskStatus(model);
        }

        /// <summary>
        /// WCS任务状态回调（堆垛机）
        /// </summary>
        /// <param name="taskNo">任务号</param>
        /// <param name="state">WCS任务状态</param>
        /// <param name="lpn">托盘号</param>
        /// <param name="issend">处理后是否继续下发待执行的堆垛机任务</param>
        /// <param name="uow">调用方的事务，为空时自建</param>
        /// <returns></returns>
        public async Task<IResultModel> STDWcsTaskCallback(string taskNo, TaskState state, string lpn, bool issend, IUnitOfWork uow)
        {
            // Records who owns the unit of work: true means the caller passed it in, so this
            // method neither commits nor disposes it.
            bool hasTran = true;
            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }
            try
            {
                // A task number that is not numeric leaves id at 0, and that value is still looked
                // up.
                long.TryParse(taskNo, out long id);
                var task = await _repository.GetAsync(id);
                //任务不存在、已取消或已失败：应答成功，不做处理
                if (task == null || task.LogisticsStatus == LogisticsStatus.TaskCancel
                                 || task.LogisticsStatus == LogisticsStatus.MissionExecutionFailed
                                 || task.LogisticsStatus == LogisticsStatus.TaskIdleFailed)
                {
                    // On this path nothing is written and issend is ignored, so no further stacker
                    // task is issued.
                    return ResultModel.Success();
                }
                //task重复上报
                if (task.LogisticsStatus == LogisticsStatus.TaskFinished)
                {
                    // A repeated END report writes nothing, but it can still trigger issuing the
                    // next pending stacker task.
                    return issend ? await STDIssueStackerTask("") : ResultModel.Success();
                }
                //将wcs的堆垛机任务状态->wms物流状态映射
                var currentLogisticsState = TaskStateMapToLogisticsState(state);
                // A WCS cancel is acknowledged without touching the task. An unknown state throws
                // in the mapper and ends in the catch below as a failure.
                if (currentLogisticsState == LogisticsStatus.TaskCancel)
                {
                    return ResultModel.Success();
                }
                // Saves the mapped status, plus the finish time on completion, inside uow. A
                // failed save returns before any location is changed.
                var result = await UpdateStackleLogisticsStatus(task, currentLogisticsState, uow);
                if (!result.Successful)
                {
                    return ResultModel.Failed(result.Msg);
                }
                // The target location is set to Occupy for every accepted state, including NEW and
                // executing; a finished task may free it again below.
                await _locationService.UpdateLocationStatus(task.LocTo, LocationStatus.Occupy, uow.Connection);
                // The same entity was updated by UpdateStackleLogisticsStatus, so this tests the
                // newly mapped state. For example, END maps to TaskFinished and enters this
                // branch.
                if (task.LogisticsStatus == LogisticsStatus.TaskFinished)
                {
                    //入库、移库完成后货物留在目标储位
                    if (task.LogisticsType != LogisticsType.InBound && task.LogisticsType != LogisticsType.Move)
                    {
                        // For outbound and any other type except InBound and Move, the target that
                        // was just occupied is freed again.
                        await _locationService.UpdateLocationStatus(task.LocTo, LocationStatus.Free, uow.Connection);
                    }
                    // The source location is freed for every finished task type.
                    await _locationService.UpdateLocationStatus(task.LocFrom, LocationStatus.Free, uow.Connection);
                    //移库完成：库存与容器随任务到目标储位
                    if (task.LogisticsType == LogisticsType.Move)
                    {
                        // Inventory rows at the source location are moved to the target. The
                        // source's pallet number is then cleared and the target's set to the
                        // task's Lpn, all in the same unit of work.
                        await _repositoryInventory.Find(m => m.LocId == task.LocFrom).UseUow(uow).UpdateAsync(u => new InventoryEntity { LocId = task.LocTo });
                        await _repositoryLocation.Find(m => m.Id == task.LocFrom).UseUow(uow).UpdateAsync(u => new LocationEntity { Lpn = "" });
                        await _repositoryLocation.Find(m => m.Id == task.LocTo).UseUow(uow).UpdateAsync(u => new LocationEntity { Lpn = task.Lpn });
                    }
                }
                if (!hasTran)
                {
                    // Only a self-opened unit of work is committed here; a caller's one is left
                    // for the caller to commit.
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and returned as a failure. The next task is not issued,
                // and a self-opened unit of work is disposed uncommitted in finally.
                await _messageLogger.MessageLog("堆垛机运行状态上报执行异常=>", MethodBase.GetCurrentMethod(), String.Empty, taskNo, "调度任务更新异常：" + ex.Message);
                return ResultModel.Failed("调度任务更新异常：" + ex.Message);
            }
            finally
            {
                if (!hasTran)
                {
                    // Disposes only the unit of work this method opened.
                    uow.Dispose();
                }
            }
            // After successful processing, the next pending stacker task is issued only when
            // issend is true.
            return issend ? await STDIssueStackerTask("") : ResultModel.Success();
        }

        /// <summary>
        /// 设备异常上报：任务置为执行失败并记录异常
        /// </summary>
        /// <param name="taskNo">任务号</param>
        /// <param name="errorCode">异常代码</param>
        /// <param name="alarmMsg">异常信息</param>
        /// <param name="uow"></param>
        /// <returns>更新后的任务</returns>
        private async Task<IResultModel<LogisticsTaskEntity>> ExceptionHandle2(long taskNo, long errorCode, string alarmMsg, IUnitOfWork uow)
        {
            var result = new ResultModel<LogisticsTaskEntity>();
            var task = await _repository.GetAsync(taskNo);
            if (task == null)
            {
                return result.Failed("任务号【" + taskNo + "】不存在");
            }
            // The status is changed on the entity before saving, so the returned failure still
            // leaves the object marked failed in memory.
            task.LogisticsStatus = LogisticsStatus.MissionExecutionFailed;
            // Replaces any earlier Udf03 text with the error code, the alarm message and the local
            // report time.
            task.Udf03 = "设备异常，异常代码：" + errorCode + "，异常信息：" + alarmMsg + "，上报时间：" + DateTime.Now;
            if (!await _repository.UpdateAsync(task, uow))
            {
                return result.Failed("任务号【" + taskNo + "】更新任务状态为：【" + LogisticsStatus.MissionExecutionFailed.ToDescription() + "】操作失败");
            }
            return result.Success(task);
        }

        /// <summary>
        /// wcs任务状态->wms物流状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private LogisticsStatus TaskStateMapToLogisticsState(TaskState state)
        {
            // Only four WCS states are accepted. Any other value throws, with the numeric state in
            // the message.
            return state switch
            {
                TaskState.NEW => LogisticsStatus.TaskIssued,
                TaskState.TASK_EXECUTING => LogisticsStatus.TaskExecuting,
                TaskState.END => LogisticsStatus.TaskFinished,
                TaskState.cancel => LogisticsStatus.TaskCancel,
                _ => throw new ArgumentOutOfRangeException(nameof(state), "未知的WCS任务状态：" + (int)state)
            };
        }

        /// <summary>
        /// 更新任务的物流状态
        /// </summary>
        /// <param name="task"></param>
        /// <param name="logisticsStatus"></param>
        /// <param name="uow"></param>
        /// <returns>更新后的任务</returns>
        private async Task<IResultModel<LogisticsTaskEntity>> UpdateStackleLogisticsStatus(LogisticsTaskEntity task, LogisticsStatus logisticsStatus, IUnitOfWork uow)
        {
            var result = new ResultModel<LogisticsTaskEntity>();
            // The entity is changed in memory before the save, so a failed update still leaves the
            // caller's object with the new status.
            task.LogisticsStatus = logisticsStatus;
            if (logisticsStatus == LogisticsStatus.TaskFinished)
            {
                // The finish time is stamped only when the new status is TaskFinished; other
                // statuses leave it as it was.
                task.FinishTime = DateTime.Now;
            }
            if (!await _repository.UpdateAsync(task, uow))
            {
                return result.Failed("任务号【" + task.Id + "】更新任务状态为：【" + logisticsStatus.ToDescription() + "】操作失败");
            }
            return result.Success(task);
        }
    }
}
