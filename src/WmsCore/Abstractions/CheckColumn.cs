namespace SysaTro.Module.Wms.Application.WmsCore.Abstractions
{
    /// <summary>
    /// 表单列信息
    /// </summary>
    public class CheckColumn
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 列名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool Show { get; set; } = true;

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool Readonly { get; set; } = false;

        /// <summary>
        /// 是否无效
        /// </summary>
        public bool IsInvalid { get; set; } = false;

        /// <summary>
        /// 是否失效
        /// </summary>
        public bool ClearValue { get; set; } = false;
    }
}
