using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;
using System.Collections.Generic;
using SysaTro.Module.Wms.Application.TransferDetailService.ViewModels;


namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    /// <summary>
    /// 添加调拨单模型
    /// </summary>
    public class TransferAddModel
    {
        /// <summary>
        /// 货主仓库ID
        /// </summary>
        public int? WhseId { get; set; } = 0;

        /// <summary>
        /// 外部关联键值
        /// </summary>
        public string ExternKey { get; set; } = string.Empty;

        /// <summary>
        /// 调拨类型
        /// </summary>
        public string TransferType { get; set; } = "1";

        /// <summary>
        /// 优先级
        /// </summary>
        public int? Priority { get; set; } = 0;

        /// <summary>
        /// 策略
        /// </summary>
        public string Tactics { get; set; } = string.Empty;

        /// <summary>
        /// 制单人
        /// </summary>
        public string MakerName { get; set; } = string.Empty;

        /// <summary>
        /// 调拨日期
        /// </summary>
        public DateTime? TransferDate { get; set; } = DateTime.Now;

        /// <summary>
        /// 预计日期
        /// </summary>
        public DateTime? ExpectedDate { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string Po { get; set; } = string.Empty;

        /// <summary>
        /// 来源区域ID
        /// </summary>
        public int FromAreaId { get; set; } = 0;

        /// <summary>
        /// 目标区域ID
        /// </summary>
        public int ToAreaId { get; set; } = 0;

        /// <summary>
        /// 来源是否保留
        /// </summary>
        public HoldFlag FromHoldFlag { get; set; } = HoldFlag.UNSELECTED;

        /// <summary>
        /// 目标保留标志
        /// </summary>
        public HoldFlag ToHoldFlag { get; set; } = HoldFlag.UNSELECTED;

        /// <summary>
        /// 来源质检标志
        /// </summary>
        public QcFlag FromQcFlag { get; set; } = QcFlag.UNSELECTED;

        /// <summary>
        /// 目标质检标志
        /// </summary>
        public QcFlag ToQcFlag { get; set; } = QcFlag.UNSELECTED;

        /// <summary>
        /// 起运点
        /// </summary>
        public string PlaceOfLoading { get; set; } = string.Empty;

        /// <summary>
        /// 到达点
        /// </summary>
        public string PlaceOfDischarge { get; set; } = string.Empty;

        /// <summary>
        /// 自定义字段1
        /// </summary>
        public string Udf1 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义字段2
        /// </summary>
        public string Udf2 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义字段3
        /// </summary>
        public string Udf3 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义字段4
        /// </summary>
        public string Udf4 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义字段5
        /// </summary>
        public string Udf5 { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; } = string.Empty;

        /// <summary>
        /// 关闭时间
        /// </summary>
        public DateTime? ClosedDate { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 是否启用标志
        /// </summary>
        public Enabled Enabled { get; set; } = Enabled.ACTIVE;

        /// <summary>
        /// 原始消息备份ID
        /// </summary>
        public long? MessageBackupId { get; set; } = 0;

        /// <summary>
        /// 特殊标记
        /// </summary>
        public string SpecialFlag { get; set; } = string.Empty;

        /// <summary>
        /// 执行者
        /// </summary>
        public string Executer { get; set; } = "WMS";

        /// <summary>
        /// 调拨状态
        /// </summary>
        public TransferStatus? TransferStatus { get; set; }

        /// <summary>
        /// 流程是否开启
        /// </summary>
        public ExecuteFlag? ExecuteFlag  { get; set; }
        
        /// <summary>
        /// 添加的调拨批次
        /// </summary>
        public List<TransferDetailAddModel> Details { get; set; } = new List<TransferDetailAddModel>();
    }
}
