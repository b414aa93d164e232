using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.PickingDetail.Models
{
    /// <summary>
    /// 拣货明细查询模型
    /// </summary>
    public class PickingDetailQueryModel : QueryModel
    {
    }
}
