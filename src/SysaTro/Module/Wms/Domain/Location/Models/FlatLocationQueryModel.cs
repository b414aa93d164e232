using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Location.Models
{
    /// <summary>
    /// 平库储位查询模型
    /// </summary>
    public class FlatLocationQueryModel : QueryModel
    {
    }
}
