namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 盘点维度 10：SKU，20：SKU+批次，30：LPN，40: 库位维度，50：SKU+LPN
    /// </summary>
    public enum StockTakeDimension
    {
        SKU = 10,
        Sku = 10
    }
}
