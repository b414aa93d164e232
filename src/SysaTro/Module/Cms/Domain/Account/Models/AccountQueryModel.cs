using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Cms.Domain.Account.Models
{
    /// <summary>
    /// 账户查询模型
    /// </summary>
    public class AccountQueryModel : QueryModel
    {
    }
}
