using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Infrastructure
{
    /// <summary>
    /// 事务日志配置
    /// </summary>
    public class TransmitLogConfiguration
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 事件名
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// 库区ID(0表示不分库区)
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
