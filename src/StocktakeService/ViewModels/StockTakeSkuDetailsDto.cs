namespace SysaTro.Module.Wms.Application.StocktakeService.ViewModels
{
    /// <summary>
    /// 盘点Sku详情
    /// </summary>
    public class StockTakeSkuDetailsDto
    {
        /// <summary>
        /// 盘点单编号
        /// </summary>
        public string StockTakeKey { get; set; }

        /// <summary>
        /// 容器编码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 库存物料id
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 仓库id
        /// </summary>
        public int InventoryLocId { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 物料数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 参考Id
        /// </summary>
        public string RefId { get; set; }
    }
}
