using System;
using SysaTro.Module.Wms.Domain.Wcs.Enums;

namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 输送线任务状态上报
    /// </summary>
    public class ConveyorStatusModel
    {
        /// <summary>
        /// 任务号
        /// </summary>
        public string taskNo { get; set; }

        /// <summary>
        /// 任务状态（不带状态的上报为完成上报）
        /// </summary>
        public TaskState state { get; set; } = TaskState.END;

        /// <summary>
        /// 异常代码
        /// </summary>
        public string errorCode { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        public string errorMsg { get; set; }

        /// <summary>
        /// 关联任务ID（即任务号）
        /// </summary>
        public string refTaskId { get => taskNo; set => taskNo = value; }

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
