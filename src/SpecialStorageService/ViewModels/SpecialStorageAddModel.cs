/*
 * Input shape for creating a special storage record and base of the update model. Counts start at
 * 0, strings empty and enums at fixed values.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.SpecialStorageService.ViewModels
{
    public class SpecialStorageAddModel
    {
        /// <summary>
        /// WhseId and the counts are nullable; a null sent by the caller is skipped by the add map
        /// instead of overwriting the entity.
        /// </summary>
        public int? WhseId { get; set; } = 0;

        [Required(ErrorMessage = "库区必填")]
        public int AreaId { get; set; }

        public string SpecialFlag { get; set; } = string.Empty;

        public string SpecialFlagName { get; set; } = string.Empty;

        public int? LocationQty { get; set; } = 0;

        public int? AvailableLocQty { get; set; } = 0;

        public int? ReservedQty { get; set; } = 0;

        public YesOrNo AllowConsolidation { get; set; } = YesOrNo.No;

        public string FromWhouse { get; set; } = string.Empty;

        public string ToWhouse { get; set; } = string.Empty;

        public Enabled Enabled { get; set; } = Enabled.Active;
    }
}
