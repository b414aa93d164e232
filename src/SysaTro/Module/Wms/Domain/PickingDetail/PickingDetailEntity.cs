using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.PickingDetail
{
    /// <summary>
    /// 拣货明细
    /// </summary>
    public class PickingDetailEntity : EntityBase<long>
    {
        /// <summary>
        /// 拣货单ID
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 上级条码
        /// </summary>
        public string ParentKey { get; set; }

        /// <summary>
        /// 拣货单号
        /// </summary>
        public string PickingKey { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 外箱码
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 料号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 包装层级
        /// </summary>
        public string Level { get; set; }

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
