using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.InventoryHold
{
    /// <summary>
    /// 库存冻结
    /// </summary>
    public class InventoryHoldEntity : EntityBase<long>
    {
        /// <summary>
        /// 冻结单号
        /// </summary>
        public string InventoryHoldkey { get; set; }

        /// <summary>
        /// 库存批次
        /// </summary>
        public string InventoryLot { get; set; }

        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 冻结标识
        /// </summary>
        public HoldFlag OnHold { get; set; }

        /// <summary>
        /// 冻结原因
        /// </summary>
        public string Reson { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// 冻结时长（小时）
        /// </summary>
        public decimal HoursToHold { get; set; }

        /// <summary>
        /// 冻结时间
        /// </summary>
        public DateTime DateOn { get; set; }

        /// <summary>
        /// 冻结人
        /// </summary>
        public Guid? WhoOn { get; set; }

        /// <summary>
        /// 解冻时间
        /// </summary>
        public DateTime DateOff { get; set; }

        /// <summary>
        /// 解冻人
        /// </summary>
        public Guid? WhoOff { get; set; }

        /// <summary>
        /// 自动解冻时间
        /// </summary>
        public DateTime AutoreleaseDate { get; set; }
    }
}
