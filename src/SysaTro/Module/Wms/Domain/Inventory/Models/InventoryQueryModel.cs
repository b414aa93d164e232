using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Inventory.Models
{
    /// <summary>
    /// 库存查询模型
    /// </summary>
    public class InventoryQueryModel : QueryModel
    {
        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 批号04
        /// </summary>
        public string Lottable04 { get; set; }

        /// <summary>
        /// 库位ID
        /// </summary>
        public int? LocId { get; set; }

        /// <summary>
        /// 批量修改的冻结标识
        /// </summary>
        public HoldFlag? ExHoldFlag { get; set; }

        /// <summary>
        /// 批量修改的检验标识
        /// </summary>
        public QcFlag? ExQcFlag { get; set; }
    }
}
