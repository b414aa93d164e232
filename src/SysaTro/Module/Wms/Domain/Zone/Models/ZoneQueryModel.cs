using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Zone.Models
{
    /// <summary>
    /// 储区查询模型
    /// </summary>
    public class ZoneQueryModel : QueryModel
    {
    }
}
