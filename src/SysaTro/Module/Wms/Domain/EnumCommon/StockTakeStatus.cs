/*
 * Stocktake order state. New is 10 but NEW is 20, so the case of the name matters.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 盘点单状态
    /// </summary>
    public enum StockTakeStatus
    {
        New = 10,
        Initialization = 10,

        Pending = 20,
        NEW = 20,

        ISENDED = 30,

        ISNEW_TAKE = 40,

        IS_REISENDED = 50
    }
}
