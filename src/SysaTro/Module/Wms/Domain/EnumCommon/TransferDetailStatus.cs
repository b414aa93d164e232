/*
 * Transfer line state. AwaitInExecute, AwaitOutExecute and Picking all share 20.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 调拨明细状态
    /// </summary>
    public enum TransferDetailStatus
    {
        AwaitExecute = 10,
        PENDING = 10,
        未开始 = 10,

        AwaitInExecute = 20,
        AwaitOutExecute = 20,
        Picking = 20,

        AwaitTransferIn = 30
    }
}
