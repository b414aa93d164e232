using SysaTro.Lib.Data.Core.Entities;

namespace SysaTro.Module.Cms.Domain.Mime
{
    /// <summary>
    /// Mime类型
    /// </summary>
    public class MimeEntity : EntityBase<long>
    {
        /// <summary>
        /// 扩展名（小写，不带点）
        /// </summary>
        public string Ext { get; set; }

        /// <summary>
        /// Mime值
        /// </summary>
        public string Value { get; set; }
    }
}
