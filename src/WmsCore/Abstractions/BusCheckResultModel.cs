using SysaTro.Module.Wms.Domain.EnumCommon;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.WmsCore.Abstractions
{
    /// <summary>
    /// 业务表单列名
    /// </summary>
    public class BusCheckResultModel
    {
        /// <summary>
        /// 判断是否指定业务类型
        /// </summary>
        public InventoryFilter InventoryFilter { get; set; }
        /// <summary>
        /// 业务表单列名
        /// </summary>
        public List<CheckColumn> CheckResult = new List<CheckColumn>();
    }
}
