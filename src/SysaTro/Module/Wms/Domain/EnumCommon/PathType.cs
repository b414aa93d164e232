using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 路线模板类型
    /// </summary>
    public enum PathType
    {
        [Description("入库")]
        Onbound = 1,
        入库 = 1,

        [Description("出库")]
        Backbound = 2,
        OutToOutInBoundTask = 2,

        [Description("调拨")]
        Transfer = 3,
        DefaultPath = 3,

        [Description("逆向出库")]
        InverseToOutInBoundTask = 4
    }
}
