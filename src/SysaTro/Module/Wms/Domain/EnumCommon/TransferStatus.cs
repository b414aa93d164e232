/*
 * Transfer order state, 10 to 50. AwaitIn and Picking alias Execute (20).
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 调拨单状态
    /// </summary>
    public enum TransferStatus
    {
        AwaitExecute = 10,

        Execute = 20,
        AwaitIn = 20,
        Picking = 20,

        InExecute = 30,

        TransferIn = 40,

        Completed = 50
    }
}
