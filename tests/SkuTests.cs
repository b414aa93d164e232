/*
 * Exercises the SKU master-data and special-storage services end to end through WmsApp's HTTP
 * helpers. The tests share one database with the other classes of the "wms" collection. NewSku and
 * NewArea create rows through the services and read them back. Sheet writes throwaway spreadsheets
 * that the import test hands to ExcelImport by file path. The tests cover plain maintenance, the
 * refusal to delete or recode a SKU whose product group is listed in special storage, Excel import
 * and export with its count limit, the bulk flag updates and the lists of special options.
 */
using MiniExcelLibs;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Wms.Tests;

/// <summary>
/// Every class in the "wms" collection shares one WmsApp fixture, and so one database, and xUnit
/// runs them one after another; each test therefore works with codes of its own.
/// </summary>
[Collection("wms")]
public class SkuTests(WmsApp app)
{
    /// <summary>
    /// Adds a SKU whose name is its code plus "-name" and returns the Data of the Get reply for
    /// that code, from which callers read the generated Id.
    /// </summary>
    private async Task<JToken> NewSku(string sku, string skuGroup = "", string productGroup = "", int special = 0)
    {
        await app.Ok("SkuMasterDataService", "Add", new { model = new { Sku = sku, SkuName = sku + "-name", SkuGroup = skuGroup, ProductGroup = productGroup, Special = special } });
        return await app.Ok("SkuMasterDataService", "Get", new { code = sku });
    }

    /// <summary>
    /// Adds an area of type 1 in warehouse 7, then lists every area unpaged and returns the Id of
    /// the last one with the code, the newest if the code occurs more than once.
    /// </summary>
    private async Task<int> NewArea(string code)
    {
        await app.Ok("AreaService", "Add", new { model = new { WhseId = 7, AreaCode = code, AreaName = code, AreaType = 1 } });
        return (int)(await app.Ok("AreaService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last(r => (string)r["AreaCode"] == code)["Id"];
    }

    private static string Sheet(params string[][] data)
    {
        // A fresh GUID in the name keeps sheets from different calls apart in the temp folder.
        var path = Path.Combine(Path.GetTempPath(), $"skus-{Guid.NewGuid():N}.xlsx");
        // Each array becomes one row keyed by the column letter of its index:
        // {"SKU-B1","b1","PCS"} gives A=SKU-B1, B=b1, C=PCS.
        var rows = data.Select(r => r.Select((v, i) => (key: ((char)('A' + i)).ToString(), v)).ToDictionary(c => c.key, c => (object)c.v)).ToList();
        // With printHeader off MiniExcel writes no header of its own, so the first array given is
        // the first row of the sheet.
        MiniExcel.SaveAs(path, rows, printHeader: false);
        return path;
    }

    [Fact]
    public async Task Skus_are_maintained_and_guarded_by_special_storage()
    {
        // SKU-A carries product group PG-A, which the special-storage entry further down names.
        var id = (long)(await NewSku("SKU-A", productGroup: "PG-A"))["Id"];
        Assert.Contains((await app.Ok("SkuMasterDataService", "Query", new { model = new { IsPaging = false } }))["Rows"], r => (long)r["Id"] == id);
        // Edit returns the full model, which is changed in place and sent back whole to Update.
        var edit = await app.Ok("SkuMasterDataService", "Edit", new { id });
        edit["SkuName"] = "renamed";
        await app.Ok("SkuMasterDataService", "Update", new { model = edit });
        Assert.Equal("renamed", (string)(await app.Ok("SkuMasterDataService", "Get", new { code = "SKU-A" }))["SkuName"]);

        // Once a special-storage entry flags PG-A, SKU-A counts as in use, and both deleting it
        // and changing its code are refused with the same message.
        await app.Ok("SpecialStorageService", "Add", new { model = new { AreaId = await NewArea("SA1"), SpecialFlag = "PG-A" } });
        const string used = "该笔明细的料号、料号组，产品组存在于【特殊存储】中，请先删除【特殊存储】明细项！";
        Assert.Equal(used, await app.Msg("SkuMasterDataService", "Delete", new { id }));
        edit["Sku"] = "SKU-A2";
        Assert.Equal(used, await app.Msg("SkuMasterDataService", "Update", new { model = edit }));

        // SKU-A3 has no group listed in special storage, so it deletes, and Get for its code then
        // answers with null Data.
        var free = (long)(await NewSku("SKU-A3"))["Id"];
        await app.Ok("SkuMasterDataService", "Delete", new { id = free });
        Assert.Null((string)(await app.Ok("SkuMasterDataService", "Get", new { code = "SKU-A3" })));
    }

    [Fact]
    public async Task Skus_are_imported_from_and_exported_to_excel()
    {
        // Three rows come before the data: a title, column captions, then the field names Sku,
        // SkuName and Uom; SKU-B1 and SKU-B2 are the data rows.
        var path = Sheet(
            new[] { "物料", "", "" },
            new[] { "物料编码", "物料名称", "单位" },
            new[] { "Sku", "SkuName", "Uom" },
            new[] { "SKU-B1", "b1", "PCS" },
            new[] { "SKU-B2", "b2", "BOX" });
        await app.Ok("SkuMasterDataService", "ExcelImport", new { model = new { FilePath = path } });
        Assert.Equal("BOX", (string)(await app.Ok("SkuMasterDataService", "Get", new { code = "SKU-B2" }))["Uom"]);

        // An empty model leaves paging to the service; Total is the count the exported file is
        // compared with.
        var total = (int)(await app.Ok("SkuMasterDataService", "Query", new { model = new { } }))["Total"];
        var export = await app.Ok("SkuMasterDataService", "Export", new { model = new { Export = new { FileName = "skus" } } });
        // The first row of the export is read as its header, so rows are keyed by field name and
        // the header is not counted.
        var rows = MiniExcel.Query((string)export["Path"], useHeaderRow: true).Cast<IDictionary<string, object>>().ToList();
        Assert.Equal(total, rows.Count);
        Assert.Contains(rows, r => (string)r["Sku"] == "SKU-B1");
        // With ExportCountLimit 1 the export is refused, since at least the two imported SKUs
        // exist.
        Assert.Equal("导出数据不能超过1条", await app.Msg("SkuMasterDataService", "Export", new { model = new { ExportCountLimit = 1, Export = new { FileName = "skus" } } }));

        // A sheet with the three leading rows but no data row makes the import fail with a
        // message.
        Assert.Equal("导入失败，请检查导入数据", await app.Msg("SkuMasterDataService", "ExcelImport", new { model = new { FilePath = Sheet(new[] { "物料" }, new[] { "物料编码" }, new[] { "Sku" }) } }));
        // A path with no file only has to fail; its message is not checked, so Call is used rather
        // than Msg.
        Assert.False((bool)(await app.Call("SkuMasterDataService", "ExcelImport", new { model = new { FilePath = "/nonexistent/skus.xlsx" } }))["Successful"]);
    }

    [Fact]
    public async Task Sku_flags_are_updated_in_bulk_and_special_skus_listed()
    {
        // Both SKUs are special; SKU-C1 is in group SG-C and SKU-C2 has no group.
        var ids = new[] { (long)(await NewSku("SKU-C1", skuGroup: "SG-C", special: 1))["Id"], (long)(await NewSku("SKU-C2", special: 1))["Id"] };
        // Each bulk call takes the ids and sets one field on the SKUs: yesOrNo 1 sets MessageIn,
        // then MessageOut, and startDate sets ExpirationTime, as the Get of SKU-C2 below shows.
        await app.Ok("SkuMasterDataService", "SelectInReport", new { skuMasterDataUpdateReport = new { Ids = ids, yesOrNo = 1 } });
        await app.Ok("SkuMasterDataService", "SelectOutReport", new { skuMasterDataUpdateReport = new { Ids = ids, yesOrNo = 1 } });
        await app.Ok("SkuMasterDataService", "SelectEffDateReport", new { skuMasterDataUpdateReport = new { Ids = ids, startDate = new DateTime(2027, 1, 31) } });
        var sku = await app.Ok("SkuMasterDataService", "Get", new { code = "SKU-C2" });
        Assert.Equal(1, (int)sku["MessageIn"]);
        Assert.Equal(1, (int)sku["MessageOut"]);
        Assert.Equal(new DateTime(2027, 1, 31), (DateTime)sku["ExpirationTime"]);

        // The list offers SG-C, the group of SKU-C1, and for SKU-C2, which has no group, its own
        // code.
        var options = await app.Ok("SkuMasterDataService", "SelectSpecialList");
        Assert.Contains(options, o => (string)o["Value"] == "SG-C");
        Assert.Contains(options, o => (string)o["Value"] == "SKU-C2");
        // A null report is answered with a message.
        Assert.Equal("实体为空", await app.Msg("SkuMasterDataService", "SelectInReport", new { skuMasterDataUpdateReport = (object)null }));
    }

    [Fact]
    public async Task Special_storage_is_maintained_and_imported_from_skus()
    {
        var area = await NewArea("SD1");
        // The model names no warehouse, yet the stored row shows warehouse 7, the one NewArea puts
        // SD1 in.
        await app.Ok("SpecialStorageService", "Add", new { model = new { AreaId = area, SpecialFlag = "FLAG-D", SpecialFlagName = "d" } });
        var row = (await app.Ok("SpecialStorageService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last;
        Assert.Equal(7, (int)row["WhseId"]);
        var id = (int)row["Id"];
        var edit = await app.Ok("SpecialStorageService", "Edit", new { id });
        edit["SpecialFlagName"] = "renamed";
        await app.Ok("SpecialStorageService", "Update", new { model = edit });
        Assert.Contains(await app.Ok("SpecialStorageService", "SelectSpecialList"), o => (string)o["Label"] == "renamed");

        // SKU-D1 and SKU-D2 share PG-D, and SKU-D3 has no group.
        var skus = new[] { (long)(await NewSku("SKU-D1", productGroup: "PG-D"))["Id"], (long)(await NewSku("SKU-D2", productGroup: "PG-D"))["Id"], (long)(await NewSku("SKU-D3"))["Id"] };
        // The import writes the shared group as a single PG-D flag and flags the ungrouped SKU-D3
        // by its code.
        await app.Ok("SpecialStorageService", "ImportFromSku", new { model = new { Ids = skus } });
        var flags = (await app.Ok("SpecialStorageService", "Query", new { model = new { IsPaging = false } }))["Rows"].Select(r => (string)r["SpecialFlag"]).ToList();
        Assert.Single(flags, f => f == "PG-D");
        Assert.Contains("SKU-D3", flags);

        await app.Ok("SpecialStorageService", "Delete", new { id });
        // After the delete, Edit of the same id answers with the library's not-exists message.
        Assert.Equal(SysaTro.Lib.Utils.Core.Result.ResultModel.NotExists.Msg, await app.Msg("SpecialStorageService", "Edit", new { id }));
        // An unknown area id is refused with a message.
        Assert.Equal("未找到仓库", await app.Msg("SpecialStorageService", "Add", new { model = new { AreaId = 999999, SpecialFlag = "X" } }));
        // An empty Ids array is refused with a message.
        Assert.Equal("请选择要导入的特殊存储", await app.Msg("SpecialStorageService", "ImportFromSku", new { model = new { Ids = Array.Empty<long>() } }));
    }
}
