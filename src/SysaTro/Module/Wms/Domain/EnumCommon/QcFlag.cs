/*
 * Quality check state. 0 means waiting for inspection, so a default value counts as not yet
 * checked. All five names in the second group mean passed (1).
 */
using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 质检状态
    /// </summary>
    public enum QcFlag
    {
        [Description("待检")]
        NotCompleted = 0,
        UNSELECTED = 0,

        [Description("合格")]
        合格 = 1,
        Qualified = 1,
        QUALIFIED = 1,
        Validated = 1,
        Normal = 1
    }
}
