/*
 * Manually completes a logistics task that is currently executing. It loads the stored task by the
 * id mapped from the update model and returns early for closed tasks. It then requires both the
 * source and target locations to exist and the task to be executing. Inside one unit of work,
 * stacker and conveyor tasks first report the finish to WCS and then pass a status model through
 * the matching status handler. Only after those succeed is the task marked Finished, stamped with
 * the time and operator, updated and committed, and any exception comes back as a failed result
 * instead of being thrown.
 */
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions.DataRule.Enum;
using SysaTro.Lib.Data.Core.Extensions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Utils.Core.Extends;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 执行服务--物流任务服务
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        #region 任务手动完成

        /// <summary>
        /// 任务手动完成
        /// </summary>
        /// <param name="entity">物流任务主表</param>
        /// <returns></returns>
        public async Task<IResultModel> STDTaskManual(LogisticsTaskUpdateModel entity)
        {
            IResultModel result = new ResultModel();
            try
            {
                // Only the Id of the mapped entity is used; the other values in the form are not
                // applied, and every later step works on the stored task.
                LogisticsTaskEntity formTask = _mapper.Map<LogisticsTaskEntity>(entity);

                LogisticsTaskEntity task = await _repository.GetAsync(formTask.Id);
                if (task == null)
                {
                    return ResultModel.Failed("任务不存在");
                }

                // Dropped, cancelled, finished and errored tasks count as closed and return
                // success, so calling again on a finished task reports success instead of failing.
                if (task.LogisticsStatus == LogisticsStatus.Dropped || task.LogisticsStatus == LogisticsStatus.Cancel || task.LogisticsStatus == LogisticsStatus.Finished || task.LogisticsStatus == LogisticsStatus.Error)
                {
                    return ResultModel.Success("任务已结案");
                }

                // Both locations are loaded before the status gate, so for a task that is not
                // executing, a missing location is reported instead of the status error.
                var locationFrom = await _repositoryLocation.GetAsync(task.LocFrom);
                var locationTo = await _repositoryLocation.GetAsync(task.LocTo);

                if (locationTo == null || locationFrom == null)
                    return ResultModel.Failed("该任务起始站点或目标点位储位异常");

                // 任务执行中的可以手动完成
                if (task.LogisticsStatus != LogisticsStatus.Executing)
                    return ResultModel.Failed("任务状态是执行中的才可以手动完成");

                WcsResponseModel wcsResponse = new WcsResponseModel();

                // The handlers below and the final update all share this unit of work, and Commit
                // is reached only when every step has succeeded.
                using (var uow = _dbContext.NewUnitOfWork())
                {
                    switch (task.LogisticsDevice)
                    {
                        case LogisticsDevice.Stacker:
                            {
                                // Only inbound, outbound and move map to a WCS task type; between,
                                // return and any other type throw NotSupportedException, which the
                                // catch block turns into a failed result.
                                var taskType = task.LogisticsType switch
                                {
                                    LogisticsType.Inbound => TaskType.Inbound,
                                    LogisticsType.Outbound => TaskType.Outbound,
                                    LogisticsType.Move => TaskType.Move,
                                    LogisticsType.Between => throw new NotSupportedException(),
                                    LogisticsType.Return => throw new NotSupportedException(),
                                    _ => throw new NotSupportedException(),
                                };

                                wcsResponse = await IssueStackerToWCS(task, TaskState.Finish, locationFrom.LocationCode, locationTo.LocationCode, taskType);
                                // A response code of "0" is treated as a WCS rejection, ending the
                                // call with WCS's message before any local change.
                                if (wcsResponse.code == "0")
                                {
                                    return ResultModel.Failed($"堆垛机任务手动完成失败,WCS返回错误：{wcsResponse.msg}");
                                }

                                // The task Id is sent as a string, and the logged-in account is
                                // recorded as both the user and the request source.
                                StackerStatusModel stackerStatusModel = new StackerStatusModel
                                {
                                    refTaskId = task.Id.ToString(),
                                    taskState = "2",
                                    user = _loginInfo.AccountName,
                                    reqSource = _loginInfo.AccountName,
                                    reqTime = DateTime.Now,
                                };

                                IResultModel resultStd07 = await STDStackerTaskStatus(stackerStatusModel, false, uow);
                                if (!resultStd07.Successful)
                                {
                                    return ResultModel.Failed($"堆垛机任务手动完成失败：{resultStd07.Msg}");
                                }
                            }
                            break;
                        case LogisticsDevice.Conveyor:
                            {
                                // Unlike the stacker call, the conveyor issue is not awaited and
                                // takes no task type.
                                wcsResponse = IssueConveyorToWCS(task, TaskState.Finish, locationFrom.LocationCode, locationTo.LocationCode);
                                if (wcsResponse.code == "0")
                                {
                                    return ResultModel.Failed($"输送线任务手动完成失败,WCS返回错误：{wcsResponse.msg}");
                                }

                                ConveyorStatusModel conveyorStatusModel = new ConveyorStatusModel()
                                {
                                    refTaskId=task.Id.ToString(),
                                    reqSource = _loginInfo.AccountName,
                                    reqTime = DateTime.Now,
                                };
                                IResultModel resultStd03 = await STDConveyorTaskStatus(conveyorStatusModel, uow);
                                if (!resultStd03.Successful)
                                {
                                    return ResultModel.Failed($"输送线任务手动完成失败：{resultStd03.Msg}");
                                }
                            }
                            break;
                        // Other devices skip WCS and the status handlers and go straight to being
                        // marked finished.
                        default:
                            break;
                    }

                    task.LogisticsStatus = LogisticsStatus.Finished;
                    task.FinishTime = DateTime.Now;
                    // The Udf03 audit note reuses the FinishTime set just above, so the text and
                    // the field show the same time.
                    task.Udf03 = _loginInfo.AccountName + "，手动完成任务，操作时间：" + task.FinishTime;

                    // 更新所有表
                    await _repository.UpdateAsync(task, uow);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the full exception text, stack trace included, into the
                // returned message.
                return ResultModel.Failed("任务手动完成接口执行异常：" + ex?.ToString());
            }

            // Reached only after the commit, because every failure path returns earlier.
            return ResultModel.Success();
        }
        #endregion
    }
}
