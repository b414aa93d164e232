using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Area.Models
{
    /// <summary>
    /// 库区查询模型
    /// </summary>
    public class AreaQueryModel : QueryModel
    {
    }
}
