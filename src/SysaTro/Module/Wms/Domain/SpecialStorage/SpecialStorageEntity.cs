using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.SpecialStorage
{
    /// <summary>
    /// 特殊存储
    /// </summary>
    public class SpecialStorageEntity : EntityBase<int>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 存储标记（产品组、物料组或物料编码）
        /// </summary>
        public string SpecialFlag { get; set; }

        /// <summary>
        /// 存储标记名称
        /// </summary>
        public string SpecialFlagName { get; set; }

        /// <summary>
        /// 储位数量
        /// </summary>
        public int LocationQty { get; set; }

        /// <summary>
        /// 可用储位数量
        /// </summary>
        public int AvailableLocQty { get; set; }

        /// <summary>
        /// 预留储位数量
        /// </summary>
        public int ReservedQty { get; set; }

        /// <summary>
        /// 允许混放
        /// </summary>
        public YesOrNo AllowConsolidation { get; set; }

        /// <summary>
        /// 来源仓库
        /// </summary>
        public string FromWhouse { get; set; }

        /// <summary>
        /// 目标仓库
        /// </summary>
        public string ToWhouse { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
