using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Facility.Models
{
    /// <summary>
    /// 设备查询模型
    /// </summary>
    public class FacilityQueryModel : QueryModel
    {
    }
}
