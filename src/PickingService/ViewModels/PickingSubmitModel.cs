namespace SysaTro.Module.Wms.Application.PickingService.ViewModels
{
    /// <summary>
    /// 提交参数
    /// </summary>
    public class PickingSubmitModel : PickingBaseModel
	{
		/// <summary>
		/// 拣货单ID
		/// </summary>
		public long PickingId { get; set; }
		/// <summary>
		/// 放射码
		/// </summary>
		public string Lpn { get; set; }
	}
}
