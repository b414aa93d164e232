using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.TransferDetail.Models
{
    /// <summary>
    /// 调拨单明细查询模型
    /// </summary>
    public class TransferDetailQueryModel : QueryModel
    {
    }
}
