using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.LogisticsTask
{
    /// <summary>
    /// 物流调度任务
    /// </summary>
    public class LogisticsTaskEntity : EntityBase<long>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 物流设备
        /// </summary>
        public LogisticsDevice LogisticsDevice { get; set; }

        /// <summary>
        /// 托盘号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceOrder { get; set; }

        /// <summary>
        /// 物流类型
        /// </summary>
        public LogisticsType LogisticsType { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string ReceiptLot { get; set; }

        /// <summary>
        /// 物流状态
        /// </summary>
        public LogisticsStatus LogisticsStatus { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime FinishTime { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 关联任务ID
        /// </summary>
        public string RefTaskId { get; set; }

        /// <summary>
        /// 是否移动
        /// </summary>
        public YesOrNo MoveFlag { get; set; }

        /// <summary>
        /// 分组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 分组优先级
        /// </summary>
        public int? GroupPriority { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 执行设备ID
        /// </summary>
        public int DoDevice { get; set; }

        /// <summary>
        /// 起始库位ID
        /// </summary>
        public int LocFrom { get; set; }

        /// <summary>
        /// 目的库位ID
        /// </summary>
        public int LocTo { get; set; }

        /// <summary>
        /// 中间库位
        /// </summary>
        public string LocMiddle { get; set; }

        /// <summary>
        /// 最终目的库位
        /// </summary>
        public string LocEnd { get; set; }

        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string Udf01 { get; set; }

        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string Udf02 { get; set; }

        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string Udf03 { get; set; }
    }
}
