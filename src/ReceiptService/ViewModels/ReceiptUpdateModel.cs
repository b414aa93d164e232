using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.ReceiptService.ViewModels
{
	/// <summary>
	/// 入库单修改实体
	/// </summary>
	public class ReceiptUpdateModel : ReceiptAddModel
	{
		/// <summary>
		/// 入库单编号
		/// </summary>
		[Required(ErrorMessage = "请选择要修改的入库单头")]
		public long? Id { get; set; }
	}
}
