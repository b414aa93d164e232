using Newtonsoft.Json.Linq;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 输送线任务报文
    /// </summary>
    public class ConveyorModel
    {
        /// <summary>
        /// 关联任务ID
        /// </summary>
        public string RefTaskId { get; set; }

        /// <summary>
        /// 状态报文(JSON对象)
        /// </summary>
        public JToken ConveyorModelMessage { get; set; }

        /// <summary>
        /// WCS任务号
        /// </summary>
        public string taskId { get; set; }

        /// <summary>
        /// 容器编码
        /// </summary>
        public string ContainerCode { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 起始点
        /// </summary>
        public string StartPoint { get; set; }
    }
}
