using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Transfer
{
    /// <summary>
    /// 调拨单
    /// </summary>
    public class TransferEntity : EntityBase<long>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int? WhseId { get; set; }

        /// <summary>
        /// 调拨单号
        /// </summary>
        public string TransferKey { get; set; }

        /// <summary>
        /// 外部单号
        /// </summary>
        public string ExternKey { get; set; }

        /// <summary>
        /// 调拨类型
        /// </summary>
        public string TransferType { get; set; }

        /// <summary>
        /// 调拨状态
        /// </summary>
        public TransferStatus TransferStatus { get; set; }

        /// <summary>
        /// 来源库区ID
        /// </summary>
        public int FromAreaId { get; set; }

        /// <summary>
        /// 目标库区ID
        /// </summary>
        public int ToAreaId { get; set; }

        /// <summary>
        /// 来源冻结标识
        /// </summary>
        public HoldFlag FromHoldFlag { get; set; }

        /// <summary>
        /// 来源质检标识
        /// </summary>
        public QcFlag FromQcFlag { get; set; }

        /// <summary>
        /// 目标冻结标识
        /// </summary>
        public HoldFlag ToHoldFlag { get; set; }

        /// <summary>
        /// 目标质检标识
        /// </summary>
        public QcFlag ToQcFlag { get; set; }

        /// <summary>
        /// 执行标识
        /// </summary>
        public ExecuteFlag ExecuteFlag { get; set; }

        /// <summary>
        /// 执行者
        /// </summary>
        public string Executer { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 预计日期
        /// </summary>
        public DateTime? ExpectedDate { get; set; }

        /// <summary>
        /// 调拨日期
        /// </summary>
        public DateTime? TransferDate { get; set; }

        /// <summary>
        /// 结案日期
        /// </summary>
        public DateTime? ClosedDate { get; set; }

        /// <summary>
        /// 装货地点（拣货站点）
        /// </summary>
        public string PlaceOfLoading { get; set; }

        /// <summary>
        /// 卸货地点
        /// </summary>
        public string PlaceOfDischarge { get; set; }

        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; }

        /// <summary>
        /// 特殊标识
        /// </summary>
        public string SpecialFlag { get; set; }

        /// <summary>
        /// 策略
        /// </summary>
        public string Tactics { get; set; }

        /// <summary>
        /// 制单人
        /// </summary>
        public string MakerName { get; set; }

        /// <summary>
        /// 报文备份ID
        /// </summary>
        public long? MessageBackupId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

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
