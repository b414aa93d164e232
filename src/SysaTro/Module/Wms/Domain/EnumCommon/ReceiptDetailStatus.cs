/*
 * Inbound line state, in steps of ten. The four names for 10 are aliases.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 入库明细状态
    /// </summary>
    public enum ReceiptDetailStatus
    {
        New = 10,
        Created = 10,
        初始化 = 10,
        Pending = 10,

        组盘 = 20,

        已收货 = 30
    }
}
