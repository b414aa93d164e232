/*
 * Yes or no. Yes is 1 and No is 0, so a default value reads as No.
 */
using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 是否
    /// </summary>
    public enum YesOrNo
    {
        [Description("N")]
        No = 0,
        N = 0,
        否 = 0,

        [Description("Y")]
        Yes = 1,
        Y = 1
    }
}
