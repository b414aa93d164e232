using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.PalletizeDetail.Models
{
    /// <summary>
    /// 组盘明细查询模型
    /// </summary>
    public class PalletizeDetailQueryModel : QueryModel
    {
        /// <summary>
        /// 组盘单号
        /// </summary>
        public string PalletizeKey { get; set; }
    }
}
