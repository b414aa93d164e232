using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.SkuMasterData.Models
{
    /// <summary>
    /// 物料主档查询模型
    /// </summary>
    public class SkuMasterDataQueryModel : QueryModel
    {
    }
}
