using SysaTro.Lib.Data.Core.Entities;

namespace SysaTro.Module.Common.Domain.DictItem
{
    /// <summary>
    /// 字典项
    /// </summary>
    public class DictItemEntity : EntityBase<long>
    {
        /// <summary>
        /// 分组编码
        /// </summary>
        public string GroupCode { get; set; }

        /// <summary>
        /// 字典编码
        /// </summary>
        public string DictCode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 扩展数据
        /// </summary>
        public string Extend { get; set; }
    }
}
