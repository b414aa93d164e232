/*
 * Picking state: 10 allocated, 20 in progress. NotHair is an alias of 10.
 */
using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 拣货状态
    /// </summary>
    public enum PickingStatus
    {
        [Description("已分配")]
        ALLOCATED = 10,
        NotHair = 10,

        [Description("拣货中")]
        InProgress = 20
    }
}
