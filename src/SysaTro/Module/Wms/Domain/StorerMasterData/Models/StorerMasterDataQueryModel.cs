using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.StorerMasterData.Models
{
    /// <summary>
    /// 贸易伙伴查询模型
    /// </summary>
    public class StorerMasterDataQueryModel : QueryModel
    {
        /// <summary>
        /// 伙伴类型（为空时不过滤）
        /// </summary>
        public StorerType? StorerType { get; set; }
    }
}
