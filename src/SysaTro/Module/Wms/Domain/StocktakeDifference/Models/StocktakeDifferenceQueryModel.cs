using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.StocktakeDifference.Models
{
    /// <summary>
    /// 盘点差异查询模型
    /// </summary>
    public class StocktakeDifferenceQueryModel : QueryModel
    {
    }
}
