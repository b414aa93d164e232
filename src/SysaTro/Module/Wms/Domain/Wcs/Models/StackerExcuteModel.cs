namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 堆垛机作业任务下达
    /// </summary>
    public class StackerExcuteModel
    {
        /// <summary>
        /// 物流任务ID
        /// </summary>
        public long logisticsTaskId { get; set; }

        /// <summary>
        /// 起始点位ID
        /// </summary>
        public int? sourceStationId { get; set; }

        /// <summary>
        /// 目标点位ID
        /// </summary>
        public int? targetStationId { get; set; }

        /// <summary>
        /// 作业类型 1入库 2出库 3移库
        /// </summary>
        public int planeType { get; set; }

        /// <summary>
        /// WCS任务号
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
    }
}
