using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Warehouse
{
    /// <summary>
    /// 仓库
    /// </summary>
    public class WarehouseEntity : EntityBase<int>
    {
        /// <summary>
        /// 仓库代码
        /// </summary>
        public string WhsCode { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WhsName { get; set; }

        /// <summary>
        /// 所属公司
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
