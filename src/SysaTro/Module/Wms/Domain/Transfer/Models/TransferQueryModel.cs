using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Transfer.Models
{
    /// <summary>
    /// 调拨单查询模型
    /// </summary>
    public class TransferQueryModel : QueryModel
    {
    }
}
