namespace SysaTro.Module.Wms.Application.PickingService.ViewModels
{
    /// <summary>
    /// 出参
    /// </summary>
    public class PickingTaskListDto : PickingBaseModel
    {
       
        /// <summary>
        /// 拣货单ID
        /// </summary>
        public long PickingId { get; set; }

        /// <summary>
        /// 库存ID
        /// </summary>
        public long InventoryHeaderId { get; set; }

        /// <summary>
        /// 放射码
        /// </summary>
        public string Lpn { get; set; }
    }
}
