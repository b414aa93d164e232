/*
 * Builds and runs four inventory reports as raw SQL through Dapper: SKU totals, lot-level details,
 * details fanned out by serial number and barcode, and lot picking movement. Each report has a
 * private query helper that picks an inner aggregate query for the configured dialect, wraps it as
 * derived table TT, adds optional filters, then runs a count query and a data query on one new
 * connection. A public list method wraps the helper's rows and the model's TotalCount in a
 * QueryResultModel. A public export method runs the same helper and passes the rows to the Excel
 * handler. The helpers write TotalCount or ExportCount back onto the query model, and the public
 * methods read those values afterwards.
 */
using System;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Utils.Core.Result;
using Dapper;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Report.Models;
using SysaTro.Module.Wms.Application.ReportService.ViewModels;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions.Enums;

namespace SysaTro.Module.Wms.Application.ReportService
{
    /// <summary>
    /// Holds no per-call state; every report reads its filters and paging from the query model and
    /// writes counts back onto that same model.
    /// </summary>
    public class ReportService : IReportService
    {
        private readonly IInventoryRepository _inventoryRepository;
        private readonly IExcelHandler _excelHandler;
        /// <summary>
        /// Supplies the SQL dialect that selects each query text and the connections the queries
        /// run on.
        /// </summary>
        private readonly WmsDbContext _wmsDbContext;

        public ReportService(IInventoryRepository inventoryRepository, IExcelHandler excelHandler,
        WmsDbContext wmsDbContext)
        {
            _inventoryRepository = inventoryRepository;
            _excelHandler = excelHandler;
            _wmsDbContext = wmsDbContext;
        }

        /// <summary>
        /// Returns one row per area, storer, SKU and hold flag. A SKU with both held and unheld
        /// stock in one area therefore gives two rows.
        /// </summary>
        private async Task<System.Collections.Generic.IList<InventorySkuTotalDto>> InventorySkuTotalQuery(InventorySkuTotalQueryModel model)
        {
            var PageIndex = model.Page.Index;
            var PageSize = model.Page.Size;
            // Converts the 1-based page number into a row offset: page 3 of size 20 gives (3 - 1)
            // * 20 = 40, so the page starts at row 41. Page 1 gives offset 0.
            var PageIndexNum = (PageIndex - 1) * PageSize;
            // Starts with the closing parenthesis that ends the derived table opened by "select
            // COUNT(1) from (" or "select * from (". The filters below therefore apply to the
            // grouped columns of TT. "1=1" lets every later filter begin with AND.
            string wheresql = @") TT WHERE 1=1 ";
            string constsql = "";
            string pagesql = "";
            // Only MsSql and MySql have query texts. Any other dialect returns an empty list
            // before a connection is opened, so the model's TotalCount and ExportCount stay as the
            // caller set them.
            switch (_wmsDbContext.Options.DbOptions.Dialect)
            {
                case SqlDialect.MsSql:
                    constsql = @" SELECT T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.UOM,T1.HoldFlag, SUM(T1.QTYPALLETIZEINPROCESS) QTYPALLETIZEINPROCESS, 
    SUM(T1.QTY)QTY, SUM(T1.QTYEXPECTED)QTYEXPECTED, SUM(T1.QTYALLOCATED)QTYALLOCATED, SUM(T1.QTYPICKED)QTYPICKED, SUM(T1.QTYTRANSFER)QTYTRANSFER, SUM(T1.PENDINGMOVEIN)PENDINGMOVEIN,
    SUM(T1.ARCHIVEQTY)ARCHIVEQTY,SUM(T1.QTY - T1.QTYEXPECTED - T1.QTYALLOCATED - T1.QTYPICKED - T1.QTYTRANSFER - T1.PENDINGMOVEIN - T1.ARCHIVEQTY) AVAILABLEQTY
    FROM INVENTORY T1
    LEFT JOIN AREA T2 ON T1.AREAID =T2.ID
    LEFT JOIN SKUMASTERDATA T3 ON T1.SKU = T3.SKU
    WHERE T1.DELETED =0 AND T3.DELETED =0  
    GROUP BY T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.UOM,T1.HoldFlag ";
                    // For example, offset 40 and size 20 ask MsSql to skip 40 rows and return the
                    // next 20. OFFSET needs the ORDER BY that is added ahead of this clause.
                    pagesql = " OFFSET " + PageIndexNum.ToString() + "ROWS FETCH NEXT " + @PageSize.ToString() + " ROWS ONLY;";
                    break;

                case SqlDialect.MySql:
                    constsql = @" SELECT T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.UOM,T1.HoldFlag, SUM(T1.QTYPALLETIZEINPROCESS) QTYPALLETIZEINPROCESS, 
    SUM(T1.QTY)QTY, SUM(T1.QTYEXPECTED)QTYEXPECTED, SUM(T1.QTYALLOCATED)QTYALLOCATED, SUM(T1.QTYPICKED)QTYPICKED, SUM(T1.QTYTRANSFER)QTYTRANSFER, SUM(T1.PENDINGMOVEIN)PENDINGMOVEIN,
    SUM(T1.ARCHIVEQTY)ARCHIVEQTY,SUM(T1.QTY - T1.QTYEXPECTED - T1.QTYALLOCATED - T1.QTYPICKED - T1.QTYTRANSFER - T1.PENDINGMOVEIN - T1.ARCHIVEQTY) AVAILABLEQTY
    FROM INVENTORY T1
    LEFT JOIN AREA T2 ON T1.AREAID =T2.ID
    LEFT JOIN SKUMASTERDATA T3 ON T1.SKU = T3.SKU
    WHERE T1.DELETED =0 AND T3.DELETED =0  
    GROUP BY T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.UOM,T1.HoldFlag ";
                    // MySql's two-argument LIMIT takes the offset first and the row count second,
                    // so "LIMIT 40,20" returns rows 41 to 60.
                    pagesql = " LIMIT " + PageIndexNum.ToString() + "," + @PageSize.ToString();
                    break;

                case SqlDialect.PgSql:
                case SqlDialect.SQLite:
                case SqlDialect.StarRocks:
                case SqlDialect.Oracle:
                default:
                    return new System.Collections.Generic.List<InventorySkuTotalDto>();
            }

            // Each filter is added only when its model value is present. The @ names are bound by
            // Dapper from same-named properties of the model passed to the query.
            if (model.AreaId != null)
            {
                wheresql += " AND AreaId =@AreaId ";
            }
            if (model.StorerKey.NotNull())
            {
                wheresql += " AND StorerKey =@StorerKey ";
            }
            if (model.Sku.NotNull())
            {
                wheresql += " AND Sku =@Sku ";
            }
            // Recomputes availability from the summed TT columns rather than reading AVAILABLEQTY.
            // For example, QTY 100, QTYALLOCATED 30, QTYPICKED 10 and the other columns 0 leave
            // 60, so the row is kept. A result of 0 or less is dropped.
            if (model.AvailableQtyMorethanZero.Value)
                wheresql += " AND (TT.QTY - TT.QTYEXPECTED - TT.QTYALLOCATED - TT.QTYPICKED - TT.QTYTRANSFER - TT.PENDINGMOVEIN - TT.ARCHIVEQTY >0) ";

            // The connection is disposed when the method returns, after both the count query and
            // the awaited data query have finished.
            using var con = _wmsDbContext.NewConnection();

            // Uses the same inner query and filters as the data query, so the count matches the
            // rows that paging walks through.
            var countsql = "select COUNT(1) from (" + constsql + wheresql;
            // Runs synchronously, before the data query, because the export branch needs the count
            // to decide whether to fetch rows at all.
            var counts = con.QueryFirst<Int32>(countsql, model);
            // Sorting on area, storer and SKU keeps page boundaries stable between requests.
            // Without an order, OFFSET and LIMIT could return overlapping pages.
            var ordersql = " order by TT.AreaId,TT.StorerKey,TT.Sku ASC ";
            // Only an export of mode Current takes this unpaged branch. Plain listing and every
            // other export mode go through the paged query below.
            if (model.IsExport && model.Export.Mode == ExportMode.Current)
            {
                model.ExportCount = counts;
                // If the count is over the limit, no rows are fetched. The export method then
                // checks the same flag and reports failure.
                if (model.IsOutOfExportCountLimit)
                {
                    return new System.Collections.Generic.List<InventorySkuTotalDto>();
                }
                // Omits the paging clause, so every row that matches the filters is returned for
                // the export.
                var datasql = " select * from (" + constsql + wheresql + ordersql;

                return (await con.QueryAsync<InventorySkuTotalDto>(datasql, model)).AsList();
            }
            var datasql2 = " select * from (" + constsql + wheresql + ordersql + pagesql;
            var result = (await con.QueryAsync<InventorySkuTotalDto>(datasql2, model)).AsList();
            // Set after the page has been read. The list wrapper reports this value as the total
            // across all pages, not the size of this page.
            model.TotalCount = counts;
            return result;
        }

        /// <summary>
        /// Exceptions thrown by the query, such as SQL or connection errors, become a failed result
        /// that carries only the exception message.
        /// </summary>
        public async Task<IResultModel> InventorySkuTotal(InventorySkuTotalQueryModel model)
        {
            try
            {
                var list = await InventorySkuTotalQuery(model);
                var result = new QueryResultModel<InventorySkuTotalDto>
                {
                    Rows = list,
                    Total = model.TotalCount
                };

                return ResultModel.Success(result);
            }
            catch (System.Exception ex)
            {
                return ResultModel.Failed(ex.Message);
            }
        }



        /// <summary>
        /// Unlike the list method, this method has no try/catch, so query exceptions reach the
        /// caller. The rows go straight to the Excel handler with the model's export settings.
        /// </summary>
        public async Task<IResultModel<ExcelExportResultModel>> InventorySkuTotalExport(InventorySkuTotalQueryModel model)
        {
            var result = new ResultModel<ExcelExportResultModel>();
            var list = await  InventorySkuTotalQuery(model);
            // Read after the query so that the helper has first had the chance to store
            // ExportCount. The failure message embeds ExportCountLimit.
            if (model.IsOutOfExportCountLimit)
            {
                return result.Failed(string.Format("导出数据不能超过{0}条", model.ExportCountLimit));
            }
            return result.Success(_excelHandler.Export(model.Export, list), "success");
        }

        /// <summary>
        /// Returns one row per distinct combination of area, storer, SKU, lot, location, LPN,
        /// carton, hold and QC flags and the ten lot attributes. The location join adds the
        /// location code.
        /// </summary>
        private async Task<System.Collections.Generic.IList<InventoryDetailsDto>> InventoryDetailsQuery(InventoryDetailsQueryModel model)
        {
            string constsql = "";
            switch (_wmsDbContext.Options.DbOptions.Dialect)
            {
                case SqlDialect.MsSql:
                    constsql = @" SELECT T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,T1.LOCID, T4.LOCATIONCODE,T1.LPN,T1.CTN,T1.HOLDFLAG,T1.QCFLAG,
    T1.LOTTABLE01,T1.LOTTABLE02,T1.LOTTABLE03,T1.LOTTABLE04,T1.LOTTABLE05,T1.LOTTABLE06,T1.LOTTABLE07,T1.LOTTABLE08,T1.LOTTABLE09,T1.LOTTABLE10, 
    SUM(T1.QTYPALLETIZEINPROCESS) QTYPALLETIZEINPROCESS, SUM(T1.QTY)QTY, SUM(T1.QTYEXPECTED)QTYEXPECTED, SUM(T1.QTYALLOCATED)QTYALLOCATED, 
    SUM(T1.QTYPICKED)QTYPICKED, SUM(T1.QTYTRANSFER)QTYTRANSFER, SUM(T1.PENDINGMOVEIN)PENDINGMOVEIN, SUM(T1.ARCHIVEQTY)ARCHIVEQTY, 
    SUM(T1.QTY - T1.QTYEXPECTED - T1.QTYALLOCATED - T1.QTYPICKED - T1.QTYTRANSFER - T1.PENDINGMOVEIN - T1.ARCHIVEQTY) AVAILABLEQTY
    FROM INVENTORY T1
    LEFT JOIN AREA T2 ON T1.AREAID =T2.ID
    LEFT JOIN SKUMASTERDATA T3 ON T1.SKU = T3.SKU
    LEFT JOIN LOCATION T4 ON T1.LOCID = T4.ID
    WHERE T1.DELETED =0 AND T3.DELETED =0  
    GROUP BY T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,T1.LOCID, T4.LOCATIONCODE,T1.LPN,
    T1.CTN,T1.HOLDFLAG,T1.QCFLAG,T1.LOTTABLE01,T1.LOTTABLE02,T1.LOTTABLE03,T1.LOTTABLE04,T1.LOTTABLE05,T1.LOTTABLE06,T1.LOTTABLE07,
    T1.LOTTABLE08,T1.LOTTABLE09,T1.LOTTABLE10 ";
                    break;

                case SqlDialect.MySql:
                    constsql = @" SELECT T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,T1.LOCID, T4.LOCATIONCODE,T1.LPN,T1.CTN,T1.HOLDFLAG,T1.QCFLAG,
    T1.LOTTABLE01,T1.LOTTABLE02,T1.LOTTABLE03,T1.LOTTABLE04,T1.LOTTABLE05,T1.LOTTABLE06,T1.LOTTABLE07,T1.LOTTABLE08,T1.LOTTABLE09,T1.LOTTABLE10, 
    SUM(T1.QTYPALLETIZEINPROCESS) QTYPALLETIZEINPROCESS, SUM(T1.QTY)QTY, SUM(T1.QTYEXPECTED)QTYEXPECTED, SUM(T1.QTYALLOCATED)QTYALLOCATED, 
    SUM(T1.QTYPICKED)QTYPICKED, SUM(T1.QTYTRANSFER)QTYTRANSFER, SUM(T1.PENDINGMOVEIN)PENDINGMOVEIN, SUM(T1.ARCHIVEQTY)ARCHIVEQTY, 
    SUM(T1.QTY - T1.QTYEXPECTED - T1.QTYALLOCATED - T1.QTYPICKED - T1.QTYTRANSFER - T1.PENDINGMOVEIN - T1.ARCHIVEQTY) AVAILABLEQTY
    FROM INVENTORY T1
    LEFT JOIN AREA T2 ON T1.AREAID =T2.ID
    LEFT JOIN SKUMASTERDATA T3 ON T1.SKU = T3.SKU
    LEFT JOIN LOCATION T4 ON T1.LOCID = T4.ID
    WHERE T1.DELETED =0 AND T3.DELETED =0  
    GROUP BY T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,T1.LOCID, T4.LOCATIONCODE,T1.LPN,
    T1.CTN,T1.HOLDFLAG,T1.QCFLAG,T1.LOTTABLE01,T1.LOTTABLE02,T1.LOTTABLE03,T1.LOTTABLE04,T1.LOTTABLE05,T1.LOTTABLE06,T1.LOTTABLE07,
    T1.LOTTABLE08,T1.LOTTABLE09,T1.LOTTABLE10 ";
                    break;

                case SqlDialect.PgSql:
                case SqlDialect.SQLite:
                case SqlDialect.StarRocks:
                case SqlDialect.Oracle:
                default:
                    return new System.Collections.Generic.List<InventoryDetailsDto>();
            }


            var PageIndex = model.Page.Index;
            var PageSize = model.Page.Size;
            var PageIndexNum = (PageIndex - 1) * PageSize;
            // Unlike the SKU total report, paging values and filters are built after the dialect
            // switch. An unsupported dialect still returns before any of them is used.
            string wheresql = @") TT WHERE 1=1 ";
            if (model.AreaId != null)
            {
                wheresql += " AND AreaId =@AreaId ";
            }
            if (model.StorerKey.NotNull())
            {
                wheresql += " AND StorerKey =@StorerKey ";
            }
            if (model.Sku.NotNull())
            {
                wheresql += " AND Sku =@Sku ";
            }
            if (model.Lpn.NotNull())
            {
                wheresql += " AND Lpn =@Lpn ";
            }
            if (model.Ctn.NotNull())
            {
                wheresql += " AND Ctn =@Ctn ";
            }
            if (model.Lot.NotNull())
            {
                wheresql += " AND Lot =@Lot ";
            }
            // Besides a positive available quantity, this filter keeps only rows whose HOLDFLAG
            // equals 1.
            if (model.AvailableQtyMorethanZero.Value)
                wheresql += " AND (TT.QTY - TT.QTYEXPECTED - TT.QTYALLOCATED - TT.QTYPICKED - TT.QTYTRANSFER - TT.PENDINGMOVEIN - TT.ARCHIVEQTY >0) AND TT.HOLDFLAG=1 ";

            using var con = _wmsDbContext.NewConnection();

            var countsql = "select COUNT(1) from (" + constsql + wheresql;
            // Also runs before the data query, for the same reason as in the SKU total report: the
            // export branch depends on the count.
            var counts = con.QueryFirst<Int32>(countsql, model);
            var ordersql = " order by TT.AreaId,TT.StorerKey,TT.Sku,TT.Lpn,TT.Ctn ASC ";
            // MsSql pages with OFFSET/FETCH; MySql pages with LIMIT.
            var pagesql = _wmsDbContext.Options.DbOptions.Dialect == SqlDialect.MsSql
                ? " OFFSET " + PageIndexNum.ToString() + " ROWS FETCH NEXT " + @PageSize.ToString() + " ROWS ONLY;"
                : " LIMIT " + PageIndexNum.ToString() + "," + @PageSize.ToString();
            // Follows the same export rule as the SKU total report. Current mode stores
            // ExportCount and returns either all rows or an empty list. Other modes are paged and
            // set TotalCount.
            if (model.IsExport && model.Export.Mode == ExportMode.Current)
            {
                model.ExportCount = counts;
                if (model.IsOutOfExportCountLimit)
                {
                    return new System.Collections.Generic.List<InventoryDetailsDto>();
                }
                var datasql0 = " select * from (" + constsql + wheresql + ordersql;

                return (await con.QueryAsync<InventoryDetailsDto>(datasql0, model)).AsList();
            }
            var datasql = " select * from (" + constsql + wheresql + ordersql + pagesql;
            var result = (await con.QueryAsync<InventoryDetailsDto>(datasql, model)).AsList();
            model.TotalCount = counts;
            return result;
        }

        /// <summary>
        /// Same wrapping as the SKU total list: rows plus the TotalCount stored by the helper, with
        /// any exception turned into a failed result.
        /// </summary>
        public async Task<IResultModel> InventoryDetails(InventoryDetailsQueryModel model)
        {
            try
            {
                var list = await InventoryDetailsQuery(model);
                var result = new QueryResultModel<InventoryDetailsDto>
                {
                    Rows = list,
                    Total = model.TotalCount
                };

                return ResultModel.Success(result);
            }
            catch (System.Exception ex)
            {
                return ResultModel.Failed(ex.Message);
            }
        }



        /// <summary>
        /// Exceptions propagate here as well. The limit check relies on ExportCount having been set
        /// by the helper's Current-mode branch.
        /// </summary>
        public async Task<IResultModel<ExcelExportResultModel>> InventoryDetailsExport(InventoryDetailsQueryModel model)
        {
            var result = new ResultModel<ExcelExportResultModel>();
            var list = await InventoryDetailsQuery(model);
            if (model.IsOutOfExportCountLimit)
            {
                return result.Failed(string.Format("导出数据不能超过{0}条", model.ExportCountLimit));
            }
            return result.Success(_excelHandler.Export(model.Export, list), "success");
        }

        /// <summary>
        /// Extends the details query with INVENTORYDETAIL joined on lot. Each inventory grouping is
        /// split into one row per serial number, parent key, level and barcode, and BARCODEQTY sums
        /// the detail quantities within that group.
        /// </summary>
        private async Task<System.Collections.Generic.IList<InventoryDetailsSnDto>> InventoryDetailsSnQuery(InventoryDetailsSnQueryModel model)
        {
            string constsql = "";
            switch (_wmsDbContext.Options.DbOptions.Dialect)
            {
                case SqlDialect.MsSql:
                    // LEVEL is quoted with square brackets here and with backticks in the MySql
                    // text, which are the identifier delimiters each dialect uses. Because the
                    // join is a LEFT JOIN, lots with no detail rows still appear, with NULL serial
                    // and barcode columns.
                    constsql = @" SELECT T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,T1.LOCID, T4.LOCATIONCODE,T1.LPN,T1.CTN,T1.HOLDFLAG,T1.QCFLAG,
 T1.LOTTABLE01,T1.LOTTABLE02,T1.LOTTABLE03,T1.LOTTABLE04,T1.LOTTABLE05,T1.LOTTABLE06,T1.LOTTABLE07,T1.LOTTABLE08,T1.LOTTABLE09,T1.LOTTABLE10, 
 SUM(T1.QTYPALLETIZEINPROCESS) QTYPALLETIZEINPROCESS, SUM(T1.QTY)QTY, SUM(T1.QTYEXPECTED)QTYEXPECTED, SUM(T1.QTYALLOCATED)QTYALLOCATED, 
 SUM(T1.QTYPICKED)QTYPICKED, SUM(T1.QTYTRANSFER)QTYTRANSFER, SUM(T1.PENDINGMOVEIN)PENDINGMOVEIN, SUM(T1.ARCHIVEQTY)ARCHIVEQTY, 
 SUM(T1.QTY - T1.QTYEXPECTED - T1.QTYALLOCATED - T1.QTYPICKED - T1.QTYTRANSFER - T1.PENDINGMOVEIN - T1.ARCHIVEQTY) AVAILABLEQTY
,T5.SN,T5.PARENTKEY,T5.[LEVEL],T5.BARCODE, SUM(T5.QTY) BARCODEQTY
FROM INVENTORY T1
LEFT JOIN AREA T2 ON T1.AREAID =T2.ID
LEFT JOIN SKUMASTERDATA T3 ON T1.SKU = T3.SKU
LEFT JOIN LOCATION T4 ON T1.LOCID = T4.ID
LEFT JOIN INVENTORYDETAIL T5 ON T1.LOT = T5.INVENTORYLOT
WHERE T1.DELETED =0 AND T3.DELETED =0  
GROUP BY T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,T1.LOCID, T4.LOCATIONCODE,T1.LPN,
 T1.CTN,T1.HOLDFLAG,T1.QCFLAG,T1.LOTTABLE01,T1.LOTTABLE02,T1.LOTTABLE03,T1.LOTTABLE04,T1.LOTTABLE05,T1.LOTTABLE06,T1.LOTTABLE07,
 T1.LOTTABLE08,T1.LOTTABLE09,T1.LOTTABLE10,T5.PARENTKEY,T5.[LEVEL],T5.SN,T5.BARCODE ";
                    break;

                case SqlDialect.MySql:
                    constsql = @" SELECT T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,T1.LOCID, T4.LOCATIONCODE,T1.LPN,T1.CTN,T1.HOLDFLAG,T1.QCFLAG,
 T1.LOTTABLE01,T1.LOTTABLE02,T1.LOTTABLE03,T1.LOTTABLE04,T1.LOTTABLE05,T1.LOTTABLE06,T1.LOTTABLE07,T1.LOTTABLE08,T1.LOTTABLE09,T1.LOTTABLE10, 
 SUM(T1.QTYPALLETIZEINPROCESS) QTYPALLETIZEINPROCESS, SUM(T1.QTY)QTY, SUM(T1.QTYEXPECTED)QTYEXPECTED, SUM(T1.QTYALLOCATED)QTYALLOCATED, 
 SUM(T1.QTYPICKED)QTYPICKED, SUM(T1.QTYTRANSFER)QTYTRANSFER, SUM(T1.PENDINGMOVEIN)PENDINGMOVEIN, SUM(T1.ARCHIVEQTY)ARCHIVEQTY, 
 SUM(T1.QTY - T1.QTYEXPECTED - T1.QTYALLOCATED - T1.QTYPICKED - T1.QTYTRANSFER - T1.PENDINGMOVEIN - T1.ARCHIVEQTY) AVAILABLEQTY
,T5.SN,T5.PARENTKEY,T5.`LEVEL`,T5.BARCODE, SUM(T5.QTY) BARCODEQTY
FROM INVENTORY T1
LEFT JOIN AREA T2 ON T1.AREAID =T2.ID
LEFT JOIN SKUMASTERDATA T3 ON T1.SKU = T3.SKU
LEFT JOIN LOCATION T4 ON T1.LOCID = T4.ID
LEFT JOIN INVENTORYDETAIL T5 ON T1.LOT = T5.INVENTORYLOT
WHERE T1.DELETED =0 AND T3.DELETED =0   
GROUP BY T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,T1.LOCID, T4.LOCATIONCODE,T1.LPN,
 T1.CTN,T1.HOLDFLAG,T1.QCFLAG,T1.LOTTABLE01,T1.LOTTABLE02,T1.LOTTABLE03,T1.LOTTABLE04,T1.LOTTABLE05,T1.LOTTABLE06,T1.LOTTABLE07,
 T1.LOTTABLE08,T1.LOTTABLE09,T1.LOTTABLE10,T5.PARENTKEY,T5.`LEVEL`,T5.SN,T5.BARCODE ";
                    break;

                case SqlDialect.PgSql:
                case SqlDialect.SQLite:
                case SqlDialect.StarRocks:
                case SqlDialect.Oracle:
                default:
                    return new System.Collections.Generic.List<InventoryDetailsSnDto>();
            }


            var PageIndex = model.Page.Index;
            var PageSize = model.Page.Size;
            var PageIndexNum = (PageIndex - 1) * PageSize;
            string wheresql = @") TT WHERE 1=1 ";
            if (model.AreaId != null)
            {
                wheresql += " AND AreaId =@AreaId ";
            }
            if (model.StorerKey.NotNull())
            {
                wheresql += " AND StorerKey =@StorerKey ";
            }
            if (model.Sku.NotNull())
            {
                wheresql += " AND Sku =@Sku ";
            }
            if (model.Lpn.NotNull())
            {
                wheresql += " AND Lpn =@Lpn ";
            }
            if (model.Ctn.NotNull())
            {
                wheresql += " AND Ctn =@Ctn ";
            }

            // A row with a NULL Sn does not satisfy an equality test, so supplying Sn or Barcode
            // drops the lots that have no detail rows.
            if (model.Sn.NotNull())
            {
                wheresql += " AND Sn =@Sn ";
            }
            if (model.Barcode.NotNull())
            {
                wheresql += " AND Barcode =@Barcode ";
            }
            if (model.Lot.NotNull())
            {
                wheresql += " AND Lot =@Lot ";
            }
            // Uses the same rule as the details report: positive availability and HOLDFLAG equal
            // to 1.
            if (model.AvailableQtyMorethanZero.Value)
                wheresql += " AND (TT.QTY - TT.QTYEXPECTED - TT.QTYALLOCATED - TT.QTYPICKED - TT.QTYTRANSFER - TT.PENDINGMOVEIN - TT.ARCHIVEQTY >0) AND TT.HOLDFLAG=1 ";

            using var con = _wmsDbContext.NewConnection();

            var countsql = "select COUNT(1) from (" + constsql + wheresql;
            var counts = con.QueryFirst<Int32>(countsql, model);
            // Adds Sn and Barcode to the sort so that rows split from one lot keep a fixed order
            // across pages.
            var ordersql = " order by TT.AreaId,TT.StorerKey,TT.Sku,TT.Lpn,TT.Ctn,TT.Sn,TT.Barcode ASC ";
            var pagesql = _wmsDbContext.Options.DbOptions.Dialect == SqlDialect.MsSql
                ? " OFFSET " + PageIndexNum.ToString() + " ROWS FETCH NEXT " + @PageSize.ToString() + " ROWS ONLY;"
                : " LIMIT " + PageIndexNum.ToString() + "," + @PageSize.ToString();
            if (model.IsExport && model.Export.Mode == ExportMode.Current)
            {
                model.ExportCount = counts;
                if (model.IsOutOfExportCountLimit)
                {
                    return new System.Collections.Generic.List<InventoryDetailsSnDto>();
                }
                var datasql0 = " select * from (" + constsql + wheresql + ordersql;

                return (await con.QueryAsync<InventoryDetailsSnDto>(datasql0, model)).AsList();
            }
            var datasql = " select * from (" + constsql + wheresql + ordersql + pagesql;
            var result = (await con.QueryAsync<InventoryDetailsSnDto>(datasql, model)).AsList();
            model.TotalCount = counts;
            return result;
        }

        public async Task<IResultModel> InventoryDetailsSn(InventoryDetailsSnQueryModel model)
        {
            try
            {
                var list = await InventoryDetailsSnQuery(model);
                var result = new QueryResultModel<InventoryDetailsSnDto>
                {
                    Rows = list,
                    Total = model.TotalCount
                };

                return ResultModel.Success(result);
            }
            catch (System.Exception ex)
            {
                return ResultModel.Failed(ex.Message);
            }
        }



        /// <summary>
        /// Runs the serial-number query and exports its rows, with the same limit check and
        /// exception behaviour as the other exports.
        /// </summary>
        public async Task<IResultModel<ExcelExportResultModel>> InventoryDetailsSnExport(InventoryDetailsSnQueryModel model)
        {
            var result = new ResultModel<ExcelExportResultModel>();
            var list = await InventoryDetailsSnQuery(model);
            if (model.IsOutOfExportCountLimit)
            {
                return result.Failed(string.Format("导出数据不能超过{0}条", model.ExportCountLimit));
            }
            return result.Success(_excelHandler.Export(model.Export, list), "success");
        }


        /// <summary>
        /// The movement report joins detail rows and the PICKING quantities, summed per lot and
        /// CREATEDTIME, by lot and groups by that CREATEDTIME, which appears as SHIPMENTTIME. One
        /// lot can therefore span several rows, one per distinct picking time.
        /// </summary>
        private async Task<System.Collections.Generic.IList<InventoryInOutDto>> InventoryInOutQuery(InventoryInOutQueryModel model)
        {
            string constsql = "";
            switch (_wmsDbContext.Options.DbOptions.Dialect)
            {
                case SqlDialect.MsSql:
                    // ISNULL turns a missing picking sum into 0 for lots with no PICKING rows.
                    // Such rows also have a NULL SHIPMENTTIME. MySql uses IFNULL for the same
                    // purpose.
                    constsql = @" SELECT T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,
    T1.LOTTABLE01,T6.CREATEDTIME SHIPMENTTIME, SUM(T1.QTY)QTY, ISNULL(SUM(T6.QTYPICKING),0) QTYPICKING,
    T5.SN,T5.BARCODE, SUM(T5.QTY) BARCODEQTY
    FROM INVENTORY T1
    LEFT JOIN AREA T2 ON T1.AREAID =T2.ID
    LEFT JOIN SKUMASTERDATA T3 ON T1.SKU = T3.SKU
    LEFT JOIN INVENTORYDETAIL T5 ON T1.LOT = T5.INVENTORYLOT
    LEFT JOIN (SELECT LOT, CREATEDTIME, SUM(QTYPICKING) QTYPICKING FROM PICKING GROUP BY LOT, CREATEDTIME) T6 ON T1.LOT = T6.LOT
    WHERE T1.DELETED =0 AND T3.DELETED =0  
    GROUP BY T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,
    T1.LOTTABLE01,T5.SN,T5.BARCODE,T6.CREATEDTIME ";
                    break;

                case SqlDialect.MySql:
                    constsql = @" SELECT T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,
    T1.LOTTABLE01,T6.CREATEDTIME SHIPMENTTIME, SUM(T1.QTY)QTY, IFNULL(SUM(T6.QTYPICKING),0) QTYPICKING,
    T5.SN,T5.BARCODE, SUM(T5.QTY) BARCODEQTY
    FROM INVENTORY T1
    LEFT JOIN AREA T2 ON T1.AREAID =T2.ID
    LEFT JOIN SKUMASTERDATA T3 ON T1.SKU = T3.SKU
    LEFT JOIN INVENTORYDETAIL T5 ON T1.LOT = T5.INVENTORYLOT
    LEFT JOIN (SELECT LOT, CREATEDTIME, SUM(QTYPICKING) QTYPICKING FROM PICKING GROUP BY LOT, CREATEDTIME) T6 ON T1.LOT = T6.LOT
    WHERE T1.DELETED =0 AND T3.DELETED =0    
    GROUP BY T1.AREAID,T2.AREACODE,T2.AREANAME,T1.STORERKEY,T1.SKU, T3.SKUNAME,T3.SKUSPEC,T3.UOM,T1.LOT,
    T1.LOTTABLE01,T5.SN,T5.BARCODE,T6.CREATEDTIME ";
                    break;

                case SqlDialect.PgSql:
                case SqlDialect.SQLite:
                case SqlDialect.StarRocks:
                case SqlDialect.Oracle:
                default:
                    return new System.Collections.Generic.List<InventoryInOutDto>();
            }

            var PageIndex = model.Page.Index;
            var PageSize = model.Page.Size;
            var PageIndexNum = (PageIndex - 1) * PageSize;
            string wheresql = @") TT WHERE 1=1 ";
            if (model.AreaId != null)
            {
                wheresql += " AND AreaId =@AreaId ";
            }
            if (model.StorerKey.NotNull())
            {
                wheresql += " AND StorerKey =@StorerKey ";
            }
            if (model.Sku.NotNull())
            {
                wheresql += " AND Sku =@Sku ";
            }

            if (model.Sn.NotNull())
            {
                wheresql += " AND Sn =@Sn ";
            }
            if (model.Barcode.NotNull())
            {
                wheresql += " AND Barcode =@Barcode ";
            }
            if (model.Lot.NotNull())
            {
                wheresql += " AND Lot =@Lot ";
            }
            // Despite the flag's name, this keeps rows whose summed QTY equals QTYPICKING. For
            // example, QTY 50 with QTYPICKING 50 is kept, while QTY 50 with no picking, which
            // gives QTYPICKING 0, is dropped.
            if (model.AvailableQtyMorethanZero.Value)
                wheresql += " AND (TT.QTY - QTYPICKING =0) ";

            using var con = _wmsDbContext.NewConnection();

            var countsql = "select COUNT(1) from (" + constsql + wheresql;
            var counts = con.QueryFirst<Int32>(countsql, model);
            // Sorts on LOTTABLE01 ahead of SKU, then by serial number and barcode, so pages come
            // out grouped by that lot attribute within each storer.
            var ordersql = " order by TT.AreaId,TT.StorerKey,TT.LOTTABLE01,TT.Sku,TT.Sn,TT.Barcode ASC ";
            var pagesql = _wmsDbContext.Options.DbOptions.Dialect == SqlDialect.MsSql
                ? " OFFSET " + PageIndexNum.ToString() + " ROWS FETCH NEXT " + @PageSize.ToString() + " ROWS ONLY;"
                : " LIMIT " + PageIndexNum.ToString() + "," + @PageSize.ToString();
            if (model.IsExport && model.Export.Mode == ExportMode.Current)
            {
                model.ExportCount = counts;
                if (model.IsOutOfExportCountLimit)
                {
                    return new System.Collections.Generic.List<InventoryInOutDto>();
                }
                var datasql0 = " select * from (" + constsql + wheresql + ordersql;

                return (await con.QueryAsync<InventoryInOutDto>(datasql0, model)).AsList();
            }
            var datasql = " select * from (" + constsql + wheresql + ordersql + pagesql;
            var result = (await con.QueryAsync<InventoryInOutDto>(datasql, model)).AsList();
            model.TotalCount = counts;
            return result;
        }

        /// <summary>
        /// Returns the movement rows with the TotalCount stored by the helper. Failures come back
        /// as a result carrying the exception message.
        /// </summary>
        public async Task<IResultModel> InventoryInOut(InventoryInOutQueryModel model)
        {
            try
            {
                var list = await InventoryInOutQuery(model);
                var result = new QueryResultModel<InventoryInOutDto>
                {
                    Rows = list,
                    Total = model.TotalCount
                };

                return ResultModel.Success(result);
            }
            catch (System.Exception ex)
            {
                return ResultModel.Failed(ex.Message);
            }
        }



        /// <summary>
        /// Exports the movement rows, or fails with the export limit message when the helper found
        /// the count over ExportCountLimit. Exceptions are not caught.
        /// </summary>
        public async Task<IResultModel<ExcelExportResultModel>> InventoryInOutExport(InventoryInOutQueryModel model)
        {
            var result = new ResultModel<ExcelExportResultModel>();
            var list = await InventoryInOutQuery(model);
            if (model.IsOutOfExportCountLimit)
            {
                return result.Failed(string.Format("导出数据不能超过{0}条", model.ExportCountLimit));
            }
            return result.Success(_excelHandler.Export(model.Export, list), "success");
        }
    }
}
