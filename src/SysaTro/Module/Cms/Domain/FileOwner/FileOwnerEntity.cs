using System;
using SysaTro.Lib.Data.Core.Entities;

namespace SysaTro.Module.Cms.Domain.FileOwner
{
    /// <summary>
    /// 文件所有者（私有文件）
    /// </summary>
    public class FileOwnerEntity : EntityBase<long>
    {
        /// <summary>
        /// 文件存储编号
        /// </summary>
        public string SaveId { get; set; }

        /// <summary>
        /// 账户编号
        /// </summary>
        public Guid AccountId { get; set; }
    }
}
