using System.Collections.Generic;

namespace SysaTro.Module.Wms.Infrastructure
{
    /// <summary>
    /// WMS配置
    /// </summary>
    public class WmsConfig
    {
        /// <summary>
        /// 接口配置
        /// </summary>
        public List<InterfaceConfiguration> InterfaceConfig { get; set; } = new List<InterfaceConfiguration>();

        /// <summary>
        /// 工序策略配置
        /// </summary>
        public List<TacticsConfiguration> TacticsConfig { get; set; } = new List<TacticsConfiguration>();

        /// <summary>
        /// 路线模板配置
        /// </summary>
        public List<PathTemplateConfiguration> PathTemplateConfig { get; set; } = new List<PathTemplateConfiguration>();

        /// <summary>
        /// 事务日志配置
        /// </summary>
        public List<TransmitLogConfiguration> TransmitLogConfig { get; set; } = new List<TransmitLogConfiguration>();
    }
}
