using System;

namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 输送线任务下发报文
    /// </summary>
    public class SendConveyorTaskModel
    {
        /// <summary>
        /// 请求来源
        /// </summary>
        public string reqSource { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string taskId { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public string taskState { get; set; }

        /// <summary>
        /// 关联任务ID
        /// </summary>
        public string refTaskId { get; set; }

        /// <summary>
        /// 容器编码
        /// </summary>
        public string containerCode { get; set; }

        /// <summary>
        /// 起点
        /// </summary>
        public string startPoint { get; set; }

        /// <summary>
        /// 终点
        /// </summary>
        public string endpoint { get; set; }

        /// <summary>
        /// 自定义1
        /// </summary>
        public string define1 { get; set; }

        /// <summary>
        /// 自定义2
        /// </summary>
        public string define2 { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime dateTime { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime reqTime { get; set; }
    }
}
