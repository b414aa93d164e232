using Newtonsoft.Json.Linq;

namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 堆垛机任务报文
    /// </summary>
    public class StackerModel
    {
        /// <summary>
        /// 状态报文(JSON对象)
        /// </summary>
        public JToken StackerModelMessage { get; set; }
    }
}
