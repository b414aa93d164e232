using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.WmsCore.Abstractions
{
    /// <summary>
    /// Describes one logistics task as a move of a pallet between two machines, with an optional
    /// dispatch group and priority.
    /// </summary>
    public class LogisticsTaskWay
    {
        /// <summary>
        /// Group defaults to an empty string rather than null, and GroupPriority stays null when no
        /// priority is given.
        /// </summary>
        public LogisticsDevice LogisticsDevice { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public long TaskId { get; set; }

        /// <summary>
        /// 起始机械id
        /// </summary>
        public int From { get; set; }

        /// <summary>
        /// 目标机械id
        /// </summary>
        public int To { get; set; }

        /// <summary>
        /// 托盘号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 入库批号
        /// </summary>
        public string ReceiptLot { get; set; }

        /// <summary>
        /// 调度组
        /// </summary>
        public string Group { get; set; } = string.Empty;

        /// <summary>
        /// 调度优先级
        /// </summary>
        public int? GroupPriority { get; set; }
    }
}
