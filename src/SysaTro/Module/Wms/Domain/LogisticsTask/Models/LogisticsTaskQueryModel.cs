using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.LogisticsTask.Models
{
    /// <summary>
    /// 物流调度任务查询模型
    /// </summary>
    public class LogisticsTaskQueryModel : QueryModel
    {
        /// <summary>
        /// 物流状态
        /// </summary>
        public LogisticsStatus? LogisticsStatus { get; set; }

        /// <summary>
        /// 物流设备
        /// </summary>
        public LogisticsDevice? LogisticsDevice { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled? Enabled { get; set; }

        /// <summary>
        /// 关联任务ID
        /// </summary>
        public string RefTaskId { get; set; }

        /// <summary>
        /// 执行设备ID
        /// </summary>
        public int? DoDevice { get; set; }

        /// <summary>
        /// 起始储位ID
        /// </summary>
        public int? LocFrom { get; set; }
    }
}
