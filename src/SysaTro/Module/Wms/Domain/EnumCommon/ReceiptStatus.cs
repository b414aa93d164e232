namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 入库单状态 10：待处理 20：进行中 30：已完成
    /// </summary>
    public enum ReceiptStatus
    {
        Created = 10,
        创建 = 10,
        AwaitExecute = 10,
        Pending = 10,

        接收 = 20
    }
}
