using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Cms.Domain.AccountDataPermission.Models
{
    /// <summary>
    /// 账户数据权限查询模型
    /// </summary>
    public class AccountDataPermissionQueryModel : QueryModel
    {
        /// <summary>
        /// 账户编号
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// 属性名称，为空时查询全部属性
        /// </summary>
        public string PropertyName { get; set; }
    }
}
