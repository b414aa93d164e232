using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.MessageLog.Models
{
    /// <summary>
    /// 报文轨迹查询模型
    /// </summary>
    public class MessageLogFormQueryModel : QueryModel
    {
        /// <summary>
        /// 报文号
        /// </summary>
        public string MessageNo { get; set; }
    }
}
