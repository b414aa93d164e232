using System;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.MessageLogService.ViewModels
{
    /// <summary>
    /// 前台框架模型
    /// </summary>
    public class MessageLogFormModel
    {
        /// <summary>
        /// 内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public  DateTime? timestamp { get; set; }
        /// <summary>
        /// 大小
        /// </summary>
        public  string size { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public string color { get; set; }
        /// <summary>
        /// 启用
        /// </summary>
        public bool active { get; set; }
    }
}
