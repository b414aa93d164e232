using System;
using SysaTro.Module.Wms.Domain.Wcs.Enums;

namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 堆垛机任务状态上报
    /// </summary>
    public class StackerStatusModel
    {
        /// <summary>
        /// 任务号
        /// </summary>
        public string taskNo { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public TaskState state { get; set; }

        /// <summary>
        /// 托盘号
        /// </summary>
        public string lpn { get; set; }

        /// <summary>
        /// 关联任务ID（即任务号）
        /// </summary>
        public string refTaskId { get => taskNo; set => taskNo = value; }

        /// <summary>
        /// 任务状态值（即任务状态的数值）
        /// </summary>
        public string taskState { get => ((int)state).ToString(); set => state = (TaskState)int.Parse(value); }

        /// <summary>
        /// 操作人
        /// </summary>
        public string user { get; set; }

        /// <summary>
        /// 请求来源
        /// </summary>
        public string reqSource { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime reqTime { get; set; }
    }
}
