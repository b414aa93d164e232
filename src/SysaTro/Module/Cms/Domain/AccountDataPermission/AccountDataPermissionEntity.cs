using SysaTro.Lib.Data.Core.Entities;

namespace SysaTro.Module.Cms.Domain.AccountDataPermission
{
    /// <summary>
    /// 账户数据权限
    /// </summary>
    public class AccountDataPermissionEntity : EntityBase<long>
    {
        /// <summary>
        /// 账户编号
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// 属性名称（AreaId、ZoneId、StorerKey）
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// 允许的值（JSON数组）
        /// </summary>
        public string AllowedValuesJson { get; set; }
    }
}
