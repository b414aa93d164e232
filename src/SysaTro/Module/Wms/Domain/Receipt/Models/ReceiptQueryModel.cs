using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Receipt.Models
{
    /// <summary>
    /// 入库单查询模型
    /// </summary>
    public class ReceiptQueryModel : QueryModel
    {
    }
}
