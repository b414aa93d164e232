using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.ReceiptDetail
{
    /// <summary>
    /// 入库单明细
    /// </summary>
    public class ReceiptDetailEntity : EntityBase<long>
    {
        /// <summary>
        /// 入库单ID
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// ASN单号
        /// </summary>
        public string ReceiptKey { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public short ReceiptLine { get; set; }

        /// <summary>
        /// 外部行号
        /// </summary>
        public string ExternLine { get; set; }

        /// <summary>
        /// 明细状态
        /// </summary>
        public ReceiptDetailStatus ReceiptDetailStatus { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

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
        /// 预期数量
        /// </summary>
        public decimal QtyExpected { get; set; }

        /// <summary>
        /// 收货数量
        /// </summary>
        public decimal QtyReceived { get; set; }

        /// <summary>
        /// 调整数量
        /// </summary>
        public decimal QtyAdjusted { get; set; }

        /// <summary>
        /// 数量（待收数量：预期数量减收货数量）
        /// </summary>
        public decimal Qty => QtyExpected - QtyReceived;

        /// <summary>
        /// 单位
        /// </summary>
        public string Uom { get; set; }

        /// <summary>
        /// 包装编码
        /// </summary>
        public string PackKey { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }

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
        /// 目标库位
        /// </summary>
        public long ToLoc { get; set; }

        /// <summary>
        /// 目标批次
        /// </summary>
        public string ToLot { get; set; }

        /// <summary>
        /// 关联批次
        /// </summary>
        public string RefLot { get; set; }

        /// <summary>
        /// 批号01
        /// </summary>
        public DateTime Lottable01 { get; set; }

        /// <summary>
        /// 批号02
        /// </summary>
        public DateTime Lottable02 { get; set; }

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

        /// <summary>
        /// PO
        /// </summary>
        public string Po { get; set; }

        /// <summary>
        /// PO行号
        /// </summary>
        public string PoLine { get; set; }

        /// <summary>
        /// MO
        /// </summary>
        public string Mo { get; set; }

        /// <summary>
        /// MO行号
        /// </summary>
        public string MoLine { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal Grossweight { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        public decimal Netweight { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 收货时间
        /// </summary>
        public DateTime? ReceivedDate { get; set; }

        /// <summary>
        /// 报文明细ID
        /// </summary>
        public long MessageDetailId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 自定义1
        /// </summary>
        public string Udf01 { get; set; }

        /// <summary>
        /// 自定义2
        /// </summary>
        public string Udf02 { get; set; }

        /// <summary>
        /// 自定义3
        /// </summary>
        public string Udf03 { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
