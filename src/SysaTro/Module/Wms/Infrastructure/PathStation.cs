using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Infrastructure
{
    /// <summary>
    /// 路线站点
    /// </summary>
    public class PathStation
    {
        /// <summary>
        /// 站点类型
        /// </summary>
        public StationType StationType { get; set; }

        /// <summary>
        /// 站点代码
        /// </summary>
        public string StationCode { get; set; }

        /// <summary>
        /// 是否通往下一站点
        /// </summary>
        public bool Next { get; set; }

        /// <summary>
        /// 副本：路线段交给调用方的站点，写入不改动配置中的模板
        /// </summary>
        public PathStation Copy() => (PathStation)MemberwiseClone();
    }
}
