using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.TransmitLog
{
    /// <summary>
    /// 事务日志
    /// </summary>
    public class TransmitLogEntity : EntityBase<long>
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 事件名
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public long TransmitLogId { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public string TransmitLogKey { get; set; }

        /// <summary>
        /// 自定义1
        /// </summary>
        public string Udf1 { get; set; }

        /// <summary>
        /// 自定义2
        /// </summary>
        public string Udf2 { get; set; }

        /// <summary>
        /// 自定义3
        /// </summary>
        public string Udf3 { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 传输标记1
        /// </summary>
        public YesOrNo TransmitFlag01 { get; set; }

        /// <summary>
        /// 传输标记2
        /// </summary>
        public YesOrNo TransmitFlag02 { get; set; }

        /// <summary>
        /// 传输标记3
        /// </summary>
        public YesOrNo TransmitFlag03 { get; set; }

        /// <summary>
        /// 同步标记
        /// </summary>
        public YesOrNo SyncFlag { get; set; }
    }
}
