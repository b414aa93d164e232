using System.Collections.Generic;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Infrastructure
{
    /// <summary>
    /// 路线模板配置
    /// </summary>
    public class PathTemplateConfiguration
    {
        /// <summary>
        /// 模板代码(起点-终点)
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 路线类型
        /// </summary>
        public PathType PathType { get; set; }

        /// <summary>
        /// 路线站点
        /// </summary>
        public List<PathStation> PathRoute { get; set; } = new List<PathStation>();

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
