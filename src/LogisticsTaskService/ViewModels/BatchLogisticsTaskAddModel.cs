using System.Collections.Generic;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels
{
    /// <summary>
    /// 批量物流调度任务添加模型
    /// </summary>
    public class BatchLogisticsTaskAddModel
    {
        /// <summary>
        /// 批量物流调度任务列表
        /// </summary>
        public List<LogisticsTaskAddModel> BatchLogisticsTasks { get; set; } = new List<LogisticsTaskAddModel>();
    }

    /// <summary>
    /// 批量物流调度任务创建模型
    /// </summary>
    public class BatchLogisticsTaskCreateModel
    {
        /// <summary>
        /// 批量物流调度任务头
        /// </summary>
        public BatchLogisticsTaskAddModel BatchLogisticsTaskHeader { get; set; } = new BatchLogisticsTaskAddModel();
    }
}
