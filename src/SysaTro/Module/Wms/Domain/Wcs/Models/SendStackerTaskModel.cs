using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 堆垛机任务下发报文
    /// </summary>
    public class SendStackerTaskModel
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
        /// 关联任务ID
        /// </summary>
        public string refTaskId { get; set; }

        /// <summary>
        /// 容器编码
        /// </summary>
        public string containerCode { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType containerType { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public string taskState { get; set; }

        /// <summary>
        /// 起始库位
        /// </summary>
        public string posCode { get; set; }

        /// <summary>
        /// 巷道
        /// </summary>
        public string channelCode { get; set; }

        /// <summary>
        /// 目标库位
        /// </summary>
        public string targetPos { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public string taskType { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public string priorityLevel { get; set; }

        /// <summary>
        /// 库区
        /// </summary>
        public string wareHouse { get; set; }

        /// <summary>
        /// 终点站
        /// </summary>
        public string endPoint { get; set; }

        /// <summary>
        /// 自定义1
        /// </summary>
        public string define1 { get; set; }

        /// <summary>
        /// 自定义2
        /// </summary>
        public string define2 { get; set; }
    }
}
