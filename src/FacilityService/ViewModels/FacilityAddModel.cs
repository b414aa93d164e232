/*
 * Holds the fields a facility form posts on creation; the add map copies them into FacilityEntity,
 * and FacilityUpdateModel inherits them.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.FacilityService.ViewModels
{
    public class FacilityAddModel
    {
        public FacilityType FacilityType { get; set; }
        public string FacilityCode { get; set; }
        public string FacilityName { get; set; }
        public string FacilityAlias { get; set; }
        public int WhseId { get; set; }
        public long AreaId { get; set; }
        public long ZoneId { get; set; }
        public int Lane { get; set; }
        public string RoleId { get; set; }
        public string UserId { get; set; }
        public LoadingMode LoadingMode { get; set; }
        public DischargeMode DischargeMode { get; set; }
        public string LoadingBlacklist { get; set; }
        public string DischargeBlacklist { get; set; }
        public FacilityStatus FacilityStatus { get; set; }
        public string Roi { get; set; }
        /// <summary>
        /// MultiTask and MultiContainer are 1 when input omits them, and because "1" is not empty
        /// the add map copies that value onto the entity.
        /// </summary>
        public int MultiTask { get; set; } = 1;
        public int MultiContainer { get; set; } = 1;
        public string Ip { get; set; }
        public Enabled Enabled { get; set; }
        public string Udf01 { get; set; }
        public string Udf02 { get; set; }
        public string Udf03 { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// LocationId is the one nullable number here; left null, the add map skips it and the
        /// entity keeps its default.
        /// </summary>
        public long? LocationId { get; set; }
    }
}
