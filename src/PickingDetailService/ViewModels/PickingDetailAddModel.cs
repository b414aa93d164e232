/*
 * Holds the input for a new picking detail: its parent link, picking key, level, carton, goods
 * code, name, barcode, serial number, quantity and weights. Enabled starts as Yes.
 */
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.PickingDetailService.ViewModels
{
  /// <summary>
  /// Quantity and weights are nullable, and on Add a null value is not copied to the entity.
  /// </summary>
  public class PickingDetailAddModel
  {

    /// 父Id
    public long ParentId { get; set; }
    /// 父关联键
    public string ParentKey { get; set; }
    /// 拣货键
    public string PickingKey { get; set; }
    /// 层
    public string Level { get; set; }
    /// 箱号
    public string Ctn { get; set; }
    /// 商品代码
    public string Sku { get; set; }
    /// 商品名称
    public string SkuName { get; set; }
    /// 商品条码
    public string Barcode { get; set; }
    /// 序列号
    public string Sn { get; set; }
    /// 数量
    public decimal? Qty { get; set; }
    /// 毛重
    public decimal? Grossweight { get; set; }
    /// 净重
    public decimal? Netweight { get; set; }
    /// 有效性
    public Enabled Enabled { get; set; } = Enabled.Yes;
  }
}
