using SysaTro.Module.Wms.Domain.EnumCommon;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.TransmitLogService.ViewModels
{
    /// <summary>
    /// 业务事件日志添加模型
    /// </summary>
    public class TransmitLogAddModel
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
        /// 业务事件日志ID
        /// </summary>
        public long TransmitLogId { get; set; }

        /// <summary>
        /// 业务事件日志KEY
        /// </summary>
        public string TransmitLogKey { get; set; }

        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string Udf1 { get; set; }

        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string Udf2 { get; set; }

        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string Udf3 { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; } = 1;

        /// <summary>
        /// 区域ID
        /// </summary>
        public int AreaId { get; set; } = 0;

        /// <summary>
        /// 标志1
        /// </summary>
        public YesOrNo TransmitFlag01 { get; set; } = YesOrNo.N;

        /// <summary>
        /// 标志2
        /// </summary>
        public YesOrNo TransmitFlag02 { get; set; } = YesOrNo.N;

        /// <summary>
        /// 标志3
        /// </summary>
        public YesOrNo TransmitFlag03 { get; set; } = YesOrNo.N;

        /// <summary>
        /// 是否回调
        /// </summary>
        public YesOrNo SyncFlag { get; set; } = YesOrNo.N;
    }
}
