using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.ShipmentDetail
{
    /// <summary>
    /// 出库单明细查询模型
    /// </summary>
    public class ShipmentDetailQueryModel : QueryModel
    {
    }
}
