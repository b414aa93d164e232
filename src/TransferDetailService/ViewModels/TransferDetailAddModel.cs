using System;
using SysaTro.Lib.Data.Abstractions.Attributes;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.TransferDetailService.ViewModels
{
    /// <summary>
    ///  调拨明细新增Model
    /// </summary>
    public class TransferDetailAddModel
    {

        /// <summary>
        /// 调拨单号
        /// </summary>
        public string TransferKey { get; set; } = string.Empty;

        /// <summary>
        /// 调拨主表标识
        /// </summary>
        public long ParentId { get; set; } = 0;
        /// <summary>
        /// 调拨行
        /// </summary>
        public int TransferLine { get; set; } = 0;
        /// <summary>
        /// 调拨数量
        /// </summary>
        [Precision]
        public decimal Qty { get; set; }

        /// <summary>
        /// 关联批次
        /// </summary>
        public string RefLot { get; set; } = string.Empty;
        /// <summary>
        /// 状态
        /// </summary>
        public TransferDetailStatus TransferDetailStatus { get; set; } = TransferDetailStatus.未开始;
        /// <summary>
        /// 行号
        /// </summary>
        public string ExternLine { get; set; } = string.Empty;

        /// <summary>
        /// 数据状态
        /// </summary>
        public Enabled Enabled { get; set; } = Enabled.正常;
        /// <summary>
        /// 业务系统预留1
        /// </summary>
        [Nullable]
        public string Udf1 { get; set; }
        /// <summary>
        /// 业务系统预留2
        /// </summary>
        [Nullable]
        public string Udf2 { get; set; }
        /// <summary>
        /// 业务系统预留3
        /// </summary>
        [Nullable]
        public string Udf3 { get; set; }
        /// <summary>
        /// 业务系统预留4
        /// </summary>
        [Nullable]
        public string Udf4 { get; set; }
        /// <summary>
        /// 业务系统预留5
        /// </summary>
        [Nullable]
        public string Udf5 { get; set; }
        /// <summary>
        /// 货主
        /// </summary>
        public string FromStorerKey { get; set; } = string.Empty;
        /// <summary>
        /// 物料
        /// </summary>
        public string FromSku { get; set; } = string.Empty;
        /// <summary>
        /// 订单
        /// </summary>
        public string FromPo { get; set; } = string.Empty;
        /// <summary>
        /// 生产订单
        /// </summary>
        public string FromMo { get; set; } = string.Empty;
        /// <summary>
        /// 箱号
        /// </summary>
        public string FromLpn { get; set; } = string.Empty;
        /// <summary>
        /// 托盘标签
        /// </summary>
        public string FromCtn { get; set; } = string.Empty;
        /// <summary>
        /// 生产日期
        /// </summary>
        public string FromLottable03 { get; set; } = string.Empty;
        /// <summary>
        /// Unlike its neighbours this field has no label; it keeps the same empty-string default as
        /// the other From lottables.
        /// </summary>
        public string FromLottable04 { get; set; } = string.Empty;
        /// <summary>
        /// 损耗数量
        /// </summary>
        public string FromLottable05 { get; set; } = string.Empty;
        /// <summary>
        /// 损耗原因
        /// </summary>
        public string FromLottable06 { get; set; } = string.Empty;
        /// <summary>
        /// 不合格处理结果
        /// </summary>
        public string FromLottable07 { get; set; } = string.Empty;
        /// <summary>
        /// 不合格数量
        /// </summary>
        public string FromLottable08 { get; set; } = string.Empty;
        /// <summary>
        /// 不合格原因
        /// </summary>
        public string FromLottable09 { get; set; } = string.Empty;
        /// <summary>
        /// Last source lottable; the source side has no lottable 01 or 02 here, while the target
        /// side types those as nullable dates.
        /// </summary>
        public string FromLottable10 { get; set; } = string.Empty;
        /// <summary>
        /// 货主
        /// </summary>
        public string ToStorerKey { get; set; } = string.Empty;
        /// <summary>
        /// 物料
        /// </summary>
        public string ToSku { get; set; } = string.Empty;
        /// <summary>
        /// 订单
        /// </summary>
        public string ToPo { get; set; } = string.Empty;
        /// <summary>
        /// 生产订单
        /// </summary>
        public string ToMo { get; set; } = string.Empty;
        /// <summary>
        /// 箱号
        /// </summary>
        public string ToLpn { get; set; } = string.Empty;
        /// <summary>
        /// 托盘标签
        /// </summary>
        public string ToCtn { get; set; } = string.Empty;
        /// <summary>
        /// Target lottables 01 and 02 are the only date-typed attributes and start at
        /// DateTimeHelper.DefaultTime rather than null, so a caller must assign null explicitly to
        /// clear them.
        /// </summary>
        public DateTime? ToLottable01 { get; set; } = DateTimeHelper.DefaultTime;
        public DateTime? ToLottable02 { get; set; } = DateTimeHelper.DefaultTime;
        /// <summary>
        /// 生产日期
        /// </summary>
        public string ToLottable03 { get; set; } = string.Empty;
        /// <summary>
        /// 优先级
        /// </summary>
        public string ToLottable04 { get; set; } = string.Empty;
        /// <summary>
        /// 损耗数量
        /// </summary>
        public string ToLottable05 { get; set; } = string.Empty;
        /// <summary>
        /// 损耗原因
        /// </summary>
        public string ToLottable06 { get; set; } = string.Empty;
        /// <summary>
        /// 不合格处理结果
        /// </summary>
        public string ToLottable07 { get; set; } = string.Empty;
        /// <summary>
        /// 不合格数量
        /// </summary>
        public string ToLottable08 { get; set; } = string.Empty;
        /// <summary>
        /// 不合格原因
        /// </summary>
        public string ToLottable09 { get; set; } = string.Empty;
        /// <summary>
        /// Every string field in this model defaults to an empty string rather than null, except
        /// Udf1 to Udf5, which are marked Nullable.
        /// </summary>
        public string ToLottable10 { get; set; } = string.Empty;

    }
}
