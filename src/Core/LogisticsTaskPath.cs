/*
 * Holds one logistics path as a node type with start and end stations; each new instance starts
 * with NodeType.None and two separate new PathStation objects, so neither station is null until
 * reassigned.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Infrastructure;

namespace SysaTro.Module.Wms.Application.Core
{
    public class LogisticsTaskPath
    {

        /// <summary>
        /// 路径类型
        /// </summary>
        public NodeType NodeType { get; set; } = NodeType.None;

        /// <summary>
        /// 起始站点
        /// </summary>
        public PathStation StartStation { get; set; } = new PathStation();

        /// <summary>
        /// 结束站点
        /// </summary>
        public PathStation EndStation { get; set; } = new PathStation();
    }
}
