using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Wms.Domain.Report.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.ReportService
{
    /// <summary>
    /// 库存报表
    /// </summary>
    public interface IReportService
    {
        /// <summary>
        /// 在库库存统计
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> InventorySkuTotal(InventorySkuTotalQueryModel model);

        /// <summary>
        /// 导出库存数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<ExcelExportResultModel>> InventorySkuTotalExport(InventorySkuTotalQueryModel model);
        /// <summary>
        /// 在库明细
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> InventoryDetails(InventoryDetailsQueryModel model);
        /// <summary>
        /// 在库明细导出
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<ExcelExportResultModel>> InventoryDetailsExport(InventoryDetailsQueryModel model);
        /// <summary>
        /// 在库明细—序列号明细
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> InventoryDetailsSn(InventoryDetailsSnQueryModel model);
        /// <summary>
        /// 在库明细—序列号明细导出
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<ExcelExportResultModel>> InventoryDetailsSnExport(InventoryDetailsSnQueryModel model);
        /// <summary>
        /// 出入数量
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> InventoryInOut(InventoryInOutQueryModel model);
        /// <summary>
        /// 出入数量导出
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<ExcelExportResultModel>> InventoryInOutExport(InventoryInOutQueryModel model);
    }
}
