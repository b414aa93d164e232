using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.InventoryHoldService.ViewModels
{
    public class InventoryHoldAddModel
    {
        public string InventoryLot { get; set; }
        public string InventoryHoldkey { get; set; }
        /// <summary>
        /// A new hold defaults to the frozen flag, so callers wanting another state must set it.
        /// </summary>
        public HoldFlag OnHold { get; set; } = HoldFlag.冻结;
        public Guid? WhoOn { get; set; }
        /// <summary>
        /// DateOn defaults to the current local time, not null, when the form omits it; the
        /// release dates stay null unless sent.
        /// </summary>
        public DateTime? DateOn { get; set; } = DateTime.Now;
        public string Reson { get; set; }
        public Guid? WhoOff { get; set; }
        public DateTime? DateOff { get; set; }
        public string Comments { get; set; }
        public DateTime? AutoreleaseDate { get; set; }
        public decimal HoursToHold { get; set; }

    }
}
