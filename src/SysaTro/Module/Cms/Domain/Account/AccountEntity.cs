using System;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Core.Entities;

namespace SysaTro.Module.Cms.Domain.Account
{
    /// <summary>
    /// 账户（人员）
    /// </summary>
    public class AccountEntity : EntityBase<long>
    {
        /// <summary>
        /// 账户编号（登录账户的AccountId）
        /// </summary>
        public Guid AccountId { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 账户类型
        /// </summary>
        public AccountType Type { get; set; }
    }
}
