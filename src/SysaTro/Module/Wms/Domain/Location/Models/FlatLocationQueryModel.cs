using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Location.Models
{
    /// <summary>
    /// 平库储位查询模型
    /// </summary>
    public class FlatLocationQueryModel : QueryModel
    {
        /// <summary>
        /// 货主
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string SkuNo { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public string Whouse { get; set; }

        /// <summary>
        /// 上架方式
        /// </summary>
        public PutawayType PutawayType { get; set; }
    }
}
