/*
 * Adds the long Id of the SKU being edited to every add-model field.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.SkuMasterDataService.ViewModels
{
	public class SkuMasterDataUpdateModel : SkuMasterDataAddModel
	{
		[Required(ErrorMessage = "请选择要修改的物料")]
		public long Id { get; set; }
	}
}
