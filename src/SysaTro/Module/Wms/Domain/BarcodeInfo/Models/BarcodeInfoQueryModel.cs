using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.BarcodeInfo.Models
{
    /// <summary>
    /// 条码信息查询模型
    /// </summary>
    public class BarcodeInfoQueryModel : QueryModel
    {
    }
}
