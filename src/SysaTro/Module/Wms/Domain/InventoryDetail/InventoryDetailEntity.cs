using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.InventoryDetail
{
    /// <summary>
    /// 库存明细
    /// </summary>
    public class InventoryDetailEntity : EntityBase<long>
    {
        /// <summary>
        /// 库存批次
        /// </summary>
        public string InventoryLot { get; set; }

        /// <summary>
        /// 来源单行号
        /// </summary>
        public int SourceOrderLine { get; set; }

        /// <summary>
        /// 物料编号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 客户物料编号
        /// </summary>
        public string AltSku { get; set; }

        /// <summary>
        /// 箱号
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 父级Key
        /// </summary>
        public int ParentKey { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal? Grossweight { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        public decimal? Netweight { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
