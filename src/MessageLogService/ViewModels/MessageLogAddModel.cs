using SysaTro.Lib.Config.Abstractions;
using SysaTro.Module.Wms.Domain;
using EnumCommon = SysaTro.Module.Wms.Domain.EnumCommon;
using System.ComponentModel.DataAnnotations;
using SysaTro.Lib.Utils.Core.Helpers;
using Newtonsoft.Json;
namespace SysaTro.Module.Wms.Application.MessageLogService.ViewModels
{
    /// <summary>
    /// 添加报文日志视图模型
    /// </summary>
    public class MessageLogAddModel
    {

        /// <summary>
        ///  仓库ID
        /// </summary>
        public int WhseId { get; set; } = 0;

        /// <summary>
        /// 区域ID
        /// </summary>
        public int AreaId { get; set; } = 0;

        /// <summary>
        ///  消息分组
        /// </summary>
        public string MessageGroup { get; set; }

        /// <summary>
        ///  消息编码
        /// </summary>
        public string MessageCode { get; set; }

        /// <summary>
        ///  消息名称
        /// </summary>
        public string MessageName { get; set; }

        /// <summary>
        ///  消息编号
        /// </summary>
        public string MessageNo { get; set; }

        /// <summary>
        /// 日志来源类型
        /// </summary>
        public EnumCommon.LogType? SourceType { get; set; } = EnumCommon.LogType.INBOUND_RETURN;

        /// <summary>
        ///  事务key
        /// </summary>
        public string TransmitKey { get; set; }

        /// <summary>
        ///  回传代码
        /// </summary>
        public string ResultCode { get; set; }

        /// <summary>
        ///  回传信息
        /// </summary>
        public string ResultMesssage { get; set; }

        /// <summary>
        ///  业务数据JSON
        /// </summary>
        public string ResultData { get; set; }

        /// <summary>
        ///  文件名称
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        ///  自定义1
        /// </summary>
        public string Udf1 { get; set; }

        /// <summary>
        ///  自定义2
        /// </summary>
        public string Udf2 { get; set; }

        /// <summary>
        ///  自定义3
        /// </summary>
        public string Udf3 { get; set; }

    }
}
