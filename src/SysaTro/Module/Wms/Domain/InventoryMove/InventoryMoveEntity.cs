using SysaTro.Lib.Data.Core.Entities;

namespace SysaTro.Module.Wms.Domain.InventoryMove
{
    /// <summary>
    /// 库存移动
    /// </summary>
    public class InventoryMoveEntity : EntityBase<long>
    {
        /// <summary>
        /// 库存ID
        /// </summary>
        public long InventoryId { get; set; }

        /// <summary>
        /// 来源库位ID
        /// </summary>
        public long FormLocId { get; set; }

        /// <summary>
        /// 目标库位ID
        /// </summary>
        public long ToLocId { get; set; }

        /// <summary>
        /// 移库类型
        /// </summary>
        public string InventoryMoveType { get; set; }

        /// <summary>
        /// 移库状态
        /// </summary>
        public string InventoryMoveStatus { get; set; }
    }
}
