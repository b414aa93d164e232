using System.Collections.Generic;
using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Shipment.Models
{
    /// <summary>
    /// 出库单ID列表查询模型
    /// </summary>
    public class ShipmentNosQueryModel : QueryModel
    {
        /// <summary>
        /// 出库单ID列表
        /// </summary>
        public List<long> Ids { get; set; }
    }
}
