using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Area
{
    /// <summary>
    /// 库区
    /// </summary>
    public class AreaEntity : EntityBase<int>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区代码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 库区名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 库区别名
        /// </summary>
        public string AreaAlias { get; set; }

        /// <summary>
        /// 是否外协
        /// </summary>
        public YesOrNo IsOutSource { get; set; }

        /// <summary>
        /// 库区类型
        /// </summary>
        public AreaType AreaType { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
