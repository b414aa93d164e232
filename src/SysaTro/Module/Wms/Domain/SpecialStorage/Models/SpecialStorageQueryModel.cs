using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.SpecialStorage.Models
{
    /// <summary>
    /// 特殊存储查询模型
    /// </summary>
    public class SpecialStorageQueryModel : QueryModel
    {
    }
}
