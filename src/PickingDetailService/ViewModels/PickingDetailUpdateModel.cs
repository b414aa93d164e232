/*
 * Adds the required Id of the record that Update loads and overwrites.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.PickingDetailService.ViewModels
{
  public class PickingDetailUpdateModel : PickingDetailAddModel
  {

    [Required(ErrorMessage = "请选择要修改的拣货明细")]
    public long Id { get; set; }
  }
}
