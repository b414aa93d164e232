using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Inventory.Models
{
    /// <summary>
    /// 库存分配查询条件
    /// </summary>
    public class InventoryAllocateModel
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int? WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int? AreaId { get; set; }

        /// <summary>
        /// 冻结标识
        /// </summary>
        public HoldFlag? HoldFlag { get; set; }

        /// <summary>
        /// 检验标识
        /// </summary>
        public QcFlag? QcFlag { get; set; }

        /// <summary>
        /// 追加分配：已被占用的库存也可分配
        /// </summary>
        public bool AppendAllocate { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 物料编号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 箱号
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 批号03
        /// </summary>
        public string Lottable03 { get; set; }

        /// <summary>
        /// 批号04
        /// </summary>
        public string Lottable04 { get; set; }

        /// <summary>
        /// 批号05
        /// </summary>
        public string Lottable05 { get; set; }

        /// <summary>
        /// 批号06
        /// </summary>
        public string Lottable06 { get; set; }

        /// <summary>
        /// 批号07
        /// </summary>
        public string Lottable07 { get; set; }

        /// <summary>
        /// 批号08
        /// </summary>
        public string Lottable08 { get; set; }

        /// <summary>
        /// 批号09
        /// </summary>
        public string Lottable09 { get; set; }

        /// <summary>
        /// 批号10
        /// </summary>
        public string Lottable10 { get; set; }
    }
}
