using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Infrastructure
{
    /// <summary>
    /// 接口配置
    /// </summary>
    public class InterfaceConfiguration
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        public string InterfaceName { get; set; }

        /// <summary>
        /// 库区ID(0表示不分库区)
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 接口地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
