/*
 * Route template kind. Each Description applies to the first name in its group.
 */
using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 路线模板类型
    /// </summary>
    public enum PathType
    {
        [Description("出库")]
        Onbound = 1,
        OutToOutInBoundTask = 1,

        [Description("入库")]
        Backbound = 2,
        入库 = 2,

        [Description("调拨")]
        Transfer = 3,
        DefaultPath = 3,

        /// <summary>
        /// InverseToOutInBoundTask (4) has no alias.
        /// </summary>
        [Description("逆向出库")]
        InverseToOutInBoundTask = 4
    }
}
