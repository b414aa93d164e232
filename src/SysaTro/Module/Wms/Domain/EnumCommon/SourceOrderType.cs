/*
 * Source order kind. 0 means created inside the WMS and is the default.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 来源单据类型
    /// </summary>
    public enum SourceOrderType
    {
        Normal = 0,
        WMS = 0,

        远程创建 = 1,

        入库单 = 2,

        出库单 = 3,
        OutboundOrder = 3,

        TransferOrder = 4,
        TransferSource = 4
    }
}
