using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.MessageLog
{
    /// <summary>
    /// 报文日志
    /// </summary>
    public class MessageLogEntity : EntityBase<long>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 报文分组
        /// </summary>
        public string MessageGroup { get; set; }

        /// <summary>
        /// 报文代码
        /// </summary>
        public string MessageCode { get; set; }

        /// <summary>
        /// 报文名称
        /// </summary>
        public string MessageName { get; set; }

        /// <summary>
        /// 报文号
        /// </summary>
        public string MessageNo { get; set; }

        /// <summary>
        /// 来源类型
        /// </summary>
        public LogType SourceType { get; set; }

        /// <summary>
        /// 传输关键字
        /// </summary>
        public string TransmitKey { get; set; }

        /// <summary>
        /// 结果代码
        /// </summary>
        public string ResultCode { get; set; }

        /// <summary>
        /// 结果信息
        /// </summary>
        public string ResultMesssage { get; set; }

        /// <summary>
        /// 结果数据
        /// </summary>
        public string ResultData { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string Filename { get; set; }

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
    }
}
