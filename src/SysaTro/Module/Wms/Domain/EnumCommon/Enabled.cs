using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 数据状态 1：正常 2：冻结 9：作废. The names below are the spellings the code uses for one state each.
    /// </summary>
    public enum Enabled
    {
        [Description("禁用")]
        禁用 = 0,
        Disabled = 0,
        DISABLE = 0,
        Disable = 0,
        NOT = 0,

        [Description("启用")]
        启用 = 1,
        Enable = 1,
        Enabled = 1,
        Yes = 1,
        YES = 1,
        Y = 1,
        T = 1,
        有效 = 1,
        Valid = 1,
        Normal = 1,
        正常 = 1,
        Active = 1,
        ACTIVE = 1,
        Default = 1,
        Available = 1,
        Deblocking = 1,

        [Description("冻结")]
        Blocking = 2,

        [Description("作废")]
        作废 = 9
    }
}
