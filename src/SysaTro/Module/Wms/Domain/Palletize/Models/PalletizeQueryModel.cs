using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Palletize.Models
{
    /// <summary>
    /// 组盘查询模型
    /// </summary>
    public class PalletizeQueryModel : QueryModel
    {
    }
}
