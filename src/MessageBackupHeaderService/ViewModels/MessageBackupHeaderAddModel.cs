using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.MessageBackupHeaderService.ViewModels
{
    /// <summary>
    /// Input for a new message header; every member may be left null.
    /// </summary>
    public class MessageBackupHeaderAddModel
    {
        /// <summary>
        /// 来源类型
        /// </summary>
        public string SoureType { get; set; }

        /// <summary>
        /// 接口请求单号
        /// </summary>
        public string MessageNo { get; set; }

        /// <summary>
        /// 接口消息类型
        /// </summary>
        public string MessageCode { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public string MessageStatus { get; set; }

     
        /// <summary>
        /// 数据状态
        /// </summary>
        public Enabled? Enabled { get; set; }
    }
}
