using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Picking.Models
{
    /// <summary>
    /// 拣货单查询模型
    /// </summary>
    public class PickingQueryModel : QueryModel
    {
    }
}
