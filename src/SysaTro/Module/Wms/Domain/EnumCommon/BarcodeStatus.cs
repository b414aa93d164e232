/*
 * Barcode state. 未使用 is 0. 已用, Bound and Putaway all share 1, so they compare equal.
 */
using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 条码状态
    /// </summary>
    public enum BarcodeStatus
    {
        [Description("未使用")]
        未使用 = 0,

        [Description("已使用")]
        已用 = 1,
        Bound = 1,
        Putaway = 1
    }
}
