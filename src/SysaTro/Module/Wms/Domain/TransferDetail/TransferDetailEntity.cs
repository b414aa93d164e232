using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.TransferDetail
{
    /// <summary>
    /// 调拨单明细
    /// </summary>
    public class TransferDetailEntity : EntityBase<long>
    {
        /// <summary>
        /// 调拨单ID
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 调拨单号
        /// </summary>
        public string TransferKey { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public short TransferLine { get; set; }

        /// <summary>
        /// 外部行号
        /// </summary>
        public string ExternLine { get; set; }

        /// <summary>
        /// 明细状态
        /// </summary>
        public TransferDetailStatus TransferDetailStatus { get; set; }

        /// <summary>
        /// 调拨数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 参考批次（来源库存批次）
        /// </summary>
        public string RefLot { get; set; }

        /// <summary>
        /// 来源货主
        /// </summary>
        public string FromStorerKey { get; set; }

        /// <summary>
        /// 来源料号
        /// </summary>
        public string FromSku { get; set; }

        /// <summary>
        /// 来源托盘条码
        /// </summary>
        public string FromLpn { get; set; }

        /// <summary>
        /// 来源外箱码
        /// </summary>
        public string FromCtn { get; set; }

        /// <summary>
        /// 来源采购单号
        /// </summary>
        public string FromPo { get; set; }

        /// <summary>
        /// 来源采购单行号
        /// </summary>
        public string FromPoLine { get; set; }

        /// <summary>
        /// 来源工单号
        /// </summary>
        public string FromMo { get; set; }

        /// <summary>
        /// 来源工单行号
        /// </summary>
        public string FromMoLine { get; set; }

        /// <summary>
        /// 来源批次属性03
        /// </summary>
        public string FromLottable03 { get; set; }

        /// <summary>
        /// 来源批次属性04
        /// </summary>
        public string FromLottable04 { get; set; }

        /// <summary>
        /// 来源批次属性05
        /// </summary>
        public string FromLottable05 { get; set; }

        /// <summary>
        /// 来源批次属性06
        /// </summary>
        public string FromLottable06 { get; set; }

        /// <summary>
        /// 来源批次属性07
        /// </summary>
        public string FromLottable07 { get; set; }

        /// <summary>
        /// 来源批次属性08
        /// </summary>
        public string FromLottable08 { get; set; }

        /// <summary>
        /// 来源批次属性09
        /// </summary>
        public string FromLottable09 { get; set; }

        /// <summary>
        /// 来源批次属性10
        /// </summary>
        public string FromLottable10 { get; set; }

        /// <summary>
        /// 目标货主
        /// </summary>
        public string ToStorerKey { get; set; }

        /// <summary>
        /// 目标料号
        /// </summary>
        public string ToSku { get; set; }

        /// <summary>
        /// 目标托盘条码
        /// </summary>
        public string ToLpn { get; set; }

        /// <summary>
        /// 目标外箱码
        /// </summary>
        public string ToCtn { get; set; }

        /// <summary>
        /// 目标采购单号
        /// </summary>
        public string ToPo { get; set; }

        /// <summary>
        /// 目标采购单行号
        /// </summary>
        public string ToPoLine { get; set; }

        /// <summary>
        /// 目标工单号
        /// </summary>
        public string ToMo { get; set; }

        /// <summary>
        /// 目标工单行号
        /// </summary>
        public string ToMoLine { get; set; }

        /// <summary>
        /// 目标批次属性01
        /// </summary>
        public DateTime? ToLottable01 { get; set; }

        /// <summary>
        /// 目标批次属性02
        /// </summary>
        public DateTime? ToLottable02 { get; set; }

        /// <summary>
        /// 目标批次属性03
        /// </summary>
        public string ToLottable03 { get; set; }

        /// <summary>
        /// 目标批次属性04
        /// </summary>
        public string ToLottable04 { get; set; }

        /// <summary>
        /// 目标批次属性05
        /// </summary>
        public string ToLottable05 { get; set; }

        /// <summary>
        /// 目标批次属性06
        /// </summary>
        public string ToLottable06 { get; set; }

        /// <summary>
        /// 目标批次属性07
        /// </summary>
        public string ToLottable07 { get; set; }

        /// <summary>
        /// 目标批次属性08
        /// </summary>
        public string ToLottable08 { get; set; }

        /// <summary>
        /// 目标批次属性09
        /// </summary>
        public string ToLottable09 { get; set; }

        /// <summary>
        /// 目标批次属性10
        /// </summary>
        public string ToLottable10 { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 自定义字段1
        /// </summary>
        public string Udf1 { get; set; }

        /// <summary>
        /// 自定义字段2
        /// </summary>
        public string Udf2 { get; set; }

        /// <summary>
        /// 自定义字段3
        /// </summary>
        public string Udf3 { get; set; }

        /// <summary>
        /// 自定义字段4
        /// </summary>
        public string Udf4 { get; set; }

        /// <summary>
        /// 自定义字段5
        /// </summary>
        public string Udf5 { get; set; }
    }
}
