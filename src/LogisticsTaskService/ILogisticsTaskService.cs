using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Udone;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Zone;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 物流任务表 
    /// </summary>
    public interface ILogisticsTaskService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(LogisticsTaskQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(LogisticsTaskAddModel model);

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Edit(long id);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Update(LogisticsTaskUpdateModel model);
        /// <summary>
        /// 批量物流任务
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        Task<IResultModel> BatchCreate(BatchLogisticsTaskCreateModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 手动操作
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> TaskManual(LogisticsTaskUpdateModel model);

        #region WCS

        /// <summary>
        /// 操作输送线
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> STDConveyorTask(ConveyorModel model, bool IsIssue = true);
        /// <summary>
        /// 操作输送线-和WCS下发
        /// </summary>
        /// <param name="RefTaskId">物流任务ID</param>
        /// <returns></returns>
        Task<IResultModel> STDIssueConveyorTask(string RefTaskId = "");
        /// <summary>
        /// 输送线回调
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> STDConveyorTaskStatus(ConveyorStatusModel model, IUnitOfWork uow = null);


        /// <summary>
        /// 操作堆垛机
        /// </summary>
        /// <param name="model"></param>
        /// <param name="IsIssue"></param>
        /// <returns></returns>
        Task<IResultModel> STDStackerTask(StackerModel model, bool IsIssue = true);

        /// <summary>
        /// 操作堆垛机-和WCS下发
        /// </summary>
        /// <param name="RefTaskId">物流任务ID</param>
        /// <returns></returns>
        Task<IResultModel> STDIssueStackerTask(string RefTaskId = "");
        /// <summary>
        /// 堆垛机完成操作回调
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> STDStackerExecuteTask(StackerExcuteModel model);
        /// <summary>
        /// 堆垛回调
        /// </summary>
        /// <param name="model"></param>
        /// <param name="issend"></param>
        /// <returns></returns>
        Task<IResultModel> STDStackerTaskStatus(StackerStatusModel model, bool issend = true, IUnitOfWork uow = null);

        /// <summary>
        /// 搬运工
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> STDEquipmentTask(EquipmentTaskModel model);

        #endregion

        #region 物流任务最后操作
        /// <summary>
        /// 物流任务取消
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        Task<IResultModel> STDTaskCancel(LogisticsTaskUpdateModel entity);
        /// <summary>
        /// 物流任务强制完成
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        Task<IResultModel> STDTaskManual(LogisticsTaskUpdateModel entity);
        #endregion

        #region 上架 (堆垛机，冷水机，输送线)

        /// <summary>
        /// 获取可以上架的库区
        /// </summary>
        /// <param name="listZone"></param>
        /// <param name="height"></param>
        /// <param name="whseId"></param>
        /// <param name="commonAllowConsolidation"></param>
        /// <param name="skuAvgPutaway"></param>
        /// <param name="skuAvg"></param>
        /// <returns></returns>
        Task<ZoneEntity> GetUsableZoneInList(System.Collections.Generic.List<ZoneEntity> listZone, string height, long whseId = 0, bool commonAllowConsolidation = false, bool skuAvgPutaway = false, string skuAvg = "");
        /// <summary>
        /// 根据量纲组装上架任务
        /// </summary>
        /// <param name="skuMaster"></param>
        /// <param name="zoneEntiy"></param>
        /// <param name="wcsModel"></param>
        /// <returns></returns>
        Task<IResultModel> CreateReceipt(Domain.SkuMasterData.SkuMasterDataEntity skuMaster, ZoneEntity zoneEntiy, ConveyorModel wcsModel);

        #endregion

        /// <summary>
        /// Sends a stacker crane task to WCS and returns the WCS response model directly, not
        /// wrapped in IResultModel. Task state and task type are the WCS enums, and the start and
        /// end positions are passed as location strings.
        /// </summary>
        Task<Domain.Wcs.Models.WcsResponseModel> IssueStackerToWCS(LogisticsTaskEntity taskModel, Domain.Wcs.Enums.TaskState taskState, string startLocation, string endLocation, Domain.Wcs.Enums.TaskType taskType);

        /// <summary>
        /// 手动移位
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> STDManualMoveTask(ManualMoveModel model);
    }
}
