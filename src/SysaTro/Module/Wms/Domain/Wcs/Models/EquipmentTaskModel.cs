namespace SysaTro.Module.Wms.Domain.Wcs.Models
{
    /// <summary>
    /// 输送线下达任务
    /// </summary>
    public class EquipmentTaskModel
    {
        /// <summary>
        /// 物流任务ID
        /// </summary>
        public long LogisticsTaskId { get; set; }
    }
}
