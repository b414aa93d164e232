using SysaTro.Module.Wms.Domain.Location;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.WmsCore.Abstractions
{
    /// <summary>
    /// 库位信息
    /// </summary>
    public class LocInfo
    {
        /// <summary>
        /// 层
        /// </summary>
        public int Layer { get; set; }

        /// <summary>
        /// 列
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// 排
        /// </summary>
        public string Grid { get; set; }

        /// <summary>
        /// 库区信息
        /// </summary>
        public List<LocationEntity> List { get; set; }
    }
}
