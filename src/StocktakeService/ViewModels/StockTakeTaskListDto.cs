using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.StocktakeService.ViewModels
{
    /// <summary>
    /// 盘点单列表dto
    /// </summary>
    public class StockTakeTaskListDto
    {
        /// <summary>
        /// 区域名称
        /// </summary>
        public string ExAreaName { get; set; }

        /// <summary>
        /// 盘点单编号
        /// </summary>
        public string StockTakeKey { get; set; }

        /// <summary>
        /// 盘点方式
        /// </summary>
        public string StockTakeTypeDesc { get; set; }

        /// <summary>
        /// 库位Id集合
        /// </summary>
        public string InventoryLocId { get; set; }

        /// <summary>
        /// 库位名称集合
        /// </summary>
        public string ExLocationCode { get; set; }

        /// <summary>
        /// 容器编码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 盘点维度
        /// </summary>
        public StockTakeDimension StockTakeDimension { get; set; }
    }
}
