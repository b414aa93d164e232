using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Facility
{
    /// <summary>
    /// 设备
    /// </summary>
    public class FacilityEntity : EntityBase<long>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 储区ID
        /// </summary>
        public int ZoneId { get; set; }

        /// <summary>
        /// 巷道
        /// </summary>
        public int Lane { get; set; }

        /// <summary>
        /// 站台储位ID
        /// </summary>
        public long LocationId { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public FacilityType FacilityType { get; set; }

        /// <summary>
        /// 设备代码
        /// </summary>
        public string FacilityCode { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string FacilityName { get; set; }

        /// <summary>
        /// 设备别名
        /// </summary>
        public string FacilityAlias { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public string RoleId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 上货方式
        /// </summary>
        public LoadingMode LoadingMode { get; set; }

        /// <summary>
        /// 卸货方式
        /// </summary>
        public DischargeMode DischargeMode { get; set; }

        /// <summary>
        /// 上货黑名单（储位ID，逗号分隔）
        /// </summary>
        public string LoadingBlacklist { get; set; }

        /// <summary>
        /// 卸货黑名单（储位ID，逗号分隔）
        /// </summary>
        public string DischargeBlacklist { get; set; }

        /// <summary>
        /// 设备状态
        /// </summary>
        public FacilityStatus FacilityStatus { get; set; }

        /// <summary>
        /// ROI
        /// </summary>
        public string Roi { get; set; }

        /// <summary>
        /// 可同时执行任务数
        /// </summary>
        public int MultiTask { get; set; }

        /// <summary>
        /// 可同时承载容器数
        /// </summary>
        public int MultiContainer { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 自定义1
        /// </summary>
        public string Udf01 { get; set; }

        /// <summary>
        /// 自定义2
        /// </summary>
        public string Udf02 { get; set; }

        /// <summary>
        /// 自定义3
        /// </summary>
        public string Udf03 { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }
    }
}
