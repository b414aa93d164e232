using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.MessageBackupHeader
{
    /// <summary>
    /// 接口报文头
    /// </summary>
    public class MessageBackupHeaderEntity : EntityBase<long>
    {
        /// <summary>
        /// 来源类型
        /// </summary>
        public string SoureType { get; set; }

        /// <summary>
        /// 报文号
        /// </summary>
        public string MessageNo { get; set; }

        /// <summary>
        /// 报文代码
        /// </summary>
        public string MessageCode { get; set; }

        /// <summary>
        /// 报文状态
        /// </summary>
        public string MessageStatus { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled? Enabled { get; set; }
    }
}
