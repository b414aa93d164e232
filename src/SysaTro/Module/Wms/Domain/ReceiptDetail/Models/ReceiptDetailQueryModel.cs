using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.ReceiptDetail.Models
{
    /// <summary>
    /// 入库单明细查询模型
    /// </summary>
    public class ReceiptDetailQueryModel : QueryModel
    {
    }
}
