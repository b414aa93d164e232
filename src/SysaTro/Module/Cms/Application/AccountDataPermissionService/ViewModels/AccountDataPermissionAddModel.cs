namespace SysaTro.Module.Cms.Application.AccountDataPermissionService.ViewModels
{
    /// <summary>
    /// 账户数据权限绑定模型
    /// </summary>
    public class AccountDataPermissionAddModel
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
        /// 允许的值（JSON数组，如["1","2"]，"[]"表示清空）
        /// </summary>
        public string AllowedValuesJson { get; set; }
    }
}
