/*
 * Covers the master-data services (areas, zones and their locations, storers, data permissions)
 * and a set of plain add, list, update and delete services, all through app.Ok and app.Call. The
 * tests read no Id from Add. Instead, NewArea, NewZone and the Std CRUD theory list every row
 * without paging and take the last one with the code just added. Zones depend on areas: a zone
 * takes the warehouse of its area, and an area with zones cannot be deleted. A zone that has
 * generated locations cannot be deleted either. Storers come from an Excel sheet written with
 * MiniExcel in the layout the importer reads.
 */
using MiniExcelLibs;
using Xunit;

namespace Wms.Tests;

/// <summary>
/// Each test uses its own codes, AR1 to AR6 and ZA2 to ZA4E, so the lookups by code in the unpaged
/// lists find that test's row.
/// </summary>
[Collection("wms")]
public class MasterDataTests(WmsApp app)
{
    /// <summary>
    /// Adds an area in warehouse 1 and returns its Id from the unpaged list, so a code added twice
    /// resolves to whichever row the list shows last.
    /// </summary>
    private async Task<int> NewArea(string code)
    {
        await app.Ok("AreaService", "Add", new { model = new { WhseId = 1, AreaCode = code, AreaName = code + "-name", AreaType = 1 } });
        var rows = await app.Ok("AreaService", "Query", new { model = new { IsPaging = false } });
        return (int)rows["Rows"].Last(r => (string)r["AreaCode"] == code)["Id"];
    }

    /// <summary>
    /// Worked numbers: Rows 1-2 gives 2 rows, Columns 1-3 gives 3 and Layers 1,2 gives 2, so this
    /// zone has 2 × 3 × 2 = 12 cells, the count the init test expects. No WhseId is set here, so
    /// the zone must take it from its area.
    /// </summary>
    private object Zone(int areaId, string code, int lane) => new
    {
        AreaId = areaId, ZoneCode = code, ZoneName = code, ZoneType = 1, Lane = lane, Rows = "1-2", Columns = "1-3", Layers = "1,2", Enabled = 1
    };

    /// <summary>
    /// Same lookup as NewArea, by ZoneCode.
    /// </summary>
    private async Task<int> NewZone(int areaId, string code, int lane)
    {
        await app.Ok("ZoneService", "Add", new { model = Zone(areaId, code, lane) });
        var rows = await app.Ok("ZoneService", "Query", new { model = new { IsPaging = false } });
        return (int)rows["Rows"].Last(r => (string)r["ZoneCode"] == code)["Id"];
    }

    [Fact]
    public async Task Areas_are_maintained_and_listed_as_options()
    {
        var id = await NewArea("AR1");
        // Area options are labelled with the code followed by the name in parentheses.
        Assert.Contains((await app.Ok("AreaService", "GetAreaList", new { model = new { } })), o => (string)o["Label"] == "AR1(AR1-name)");
        Assert.Equal("AR1", (string)(await app.Ok("AreaService", "Edit", new { id }))["AreaCode"]);
        // Update sends the whole area, here changing its name and type.
        await app.Ok("AreaService", "Update", new { model = new { Id = id, WhseId = 1, AreaCode = "AR1", AreaName = "renamed", AreaType = 2 } });
        Assert.Equal("renamed", (string)(await app.Ok("AreaService", "Get", new { id }))["AreaName"]);
        await app.Ok("AreaService", "Delete", new { id });
        Assert.False((bool)(await app.Call("AreaService", "Get", new { id }))["Successful"]);
    }

    [Fact]
    public async Task An_area_with_zones_is_not_deleted_and_an_empty_required_field_is_refused()
    {
        var id = await NewArea("AR2");
        await NewZone(id, "ZA2", 1);
        // The area now has a zone, so Delete is refused with the has-zone-details text.
        Assert.StartsWith("该库区存在储区明细", (string)(await app.Call("AreaService", "Delete", new { id }))["Msg"]);
        // The model lacks ZoneCode, and the refusal asks for a zone code.
        Assert.Equal("请输入储区代码", (string)(await app.Call("ZoneService", "Add", new { model = new { AreaId = id, ZoneName = "x", ZoneType = 1, Rows = "1", Columns = "1", Layers = "1", Enabled = 1 } }))["Msg"]);
    }

    [Fact]
    public async Task Zones_take_the_area_warehouse_refuse_duplicates_and_list_as_options()
    {
        var area = await NewArea("AR3");
        var id = await NewZone(area, "ZA3", 3);
        // The Zone model has no WhseId, so this 1 came from area AR3, which was added with WhseId
        // 1.
        Assert.Equal(1, (int)(await app.Ok("ZoneService", "Get", new { id }))["WhseId"]);
        // ZA3b has a new code but the same area and lane 3 as ZA3, and Add refuses it with the
        // HasExists text.
        Assert.Equal(SysaTro.Lib.Utils.Core.Result.ResultModel.HasExists.Msg, (string)(await app.Call("ZoneService", "Add", new { model = Zone(area, "ZA3b", 3) }))["Msg"]);
        // Zone option labels contain the zone code.
        Assert.Contains(await app.Ok("ZoneService", "GetZoneList", new { model = new { } }), o => ((string)o["Label"]).Contains("ZA3"));
        await app.Ok("ZoneService", "Update", new { model = new { Id = id, AreaId = area, ZoneCode = "ZA3", ZoneName = "Z3", ZoneType = 1, Lane = 3, Rows = "1-2", Columns = "1-3", Layers = "1,2", Enabled = 1 } });
        await app.Ok("ZoneService", "Delete", new { id });
    }

    [Fact]
    public async Task Zone_init_generates_one_location_per_cell_once()
    {
        var area = await NewArea("AR4");
        var id = await NewZone(area, "ZA4", 4);
        // The init model is the zone plus LocationType, LocInGrid and RowSorts. RowSorts lists
        // rows 1 and 2 with Sort 1 and 2, and between them an entry labelled 我是巷道 that shares Sort
        // 1 with row 1.
        var init = new
        {
            model = new
            {
                Id = id, AreaId = area, ZoneCode = "ZA4", ZoneName = "ZA4", ZoneType = 1, Lane = 4, Rows = "1-2", Columns = "1-3", Layers = "1,2", Enabled = 1,
                LocationType = 1, LocInGrid = 2, RowSorts = new[] { new { Id = 1, Label = "1", Sort = 1 }, new { Id = 2, Label = "我是巷道", Sort = 1 }, new { Id = 3, Label = "2", Sort = 2 } }
            }
        };
        await app.Ok("ZoneService", "ZoneInit", init);
        // 12 locations are the 2 × 3 × 2 cells; had the 我是巷道 entry counted as a third row, there
        // would be 18.
        Assert.Equal(12, app.One<int>("SELECT COUNT(*) FROM Location WHERE ZoneId = @id", new { id }));
        // Update accepts the same init model with its extra fields, and the zone then reports all
        // 12 locations as available.
        await app.Ok("ZoneService", "Update", init);
        Assert.Equal(12, (int)(await app.Ok("ZoneService", "Get", new { id }))["AvailableLocQty"]);
        // A zone is initialised once; a second init is refused.
        Assert.Equal("该储区已初始化过", (string)(await app.Call("ZoneService", "ZoneInit", init))["Msg"]);
        // A second zone in lane 5 lists the 我是巷道 entry last, sharing Sort 2 with row 2, and still
        // yields 12 locations.
        var edge = await NewZone(area, "ZA4E", 5);
        await app.Ok("ZoneService", "ZoneInit", new { model = new { init.model.AreaId, Id = edge, ZoneCode = "ZA4E", ZoneName = "ZA4E", init.model.ZoneType, Lane = 5, init.model.Rows, init.model.Columns, init.model.Layers, init.model.Enabled, init.model.LocationType, init.model.LocInGrid,
            RowSorts = new[] { new { Id = 1, Label = "1", Sort = 1 }, new { Id = 2, Label = "2", Sort = 2 }, new { Id = 3, Label = "我是巷道", Sort = 2 } } } });
        Assert.Equal(12, app.One<int>("SELECT COUNT(*) FROM Location WHERE ZoneId = @edge", new { edge }));
        // ZA4 now has locations, so its Delete is refused.
        Assert.StartsWith("该储区存在储位明细", (string)(await app.Call("ZoneService", "Delete", new { id }))["Msg"]);
    }

    /// <summary>The services whose jobs are Std CRUD only (facilities, containers, barcodes, inventory records, picking records).</summary>
    [Theory]
    [InlineData("FacilityService", "FacilityCode")]
    [InlineData("ContainerMasterDataService", "ContainerCode")]
    [InlineData("BarcodeInfoService", "Lpn")]
    [InlineData("InventoryDetailService", "Barcode")]
    [InlineData("InventoryHoldService", "InventoryHoldkey")]
    [InlineData("InventoryMoveService", "InventoryMoveType")]
    [InlineData("PickingDetailService", "Barcode")]
    [InlineData("PickingService", "Lot")]
    public async Task Std_crud_records_are_added_listed_updated_and_deleted(string service, string codeField)
    {
        // The model is a dictionary so that the code field's name can come from the theory data.
        // ParentId 1 is sent to every service.
        await app.Ok(service, "Add", new { model = new Dictionary<string, object> { ["ParentId"] = 1, [codeField] = service + "-1" } });
        // These Ids are read as long, while areas and zones are read as int.
        var id = (long)(await app.Ok(service, "Query", new { model = new { IsPaging = false } }))["Rows"].Last(r => (string)r[codeField] == service + "-1")["Id"];
        var edit = await app.Ok(service, "Edit", new { id });
        // Only the code field changes, and Update gets the whole edited model back.
        edit[codeField] = service + "-2";
        await app.Ok(service, "Update", new { model = edit });
        Assert.Equal(service + "-2", (string)(await app.Ok(service, "Edit", new { id }))[codeField]);
        await app.Ok(service, "Delete", new { id });
        Assert.False((bool)(await app.Call(service, "Edit", new { id }))["Successful"]);
    }

    [Fact]
    public async Task Storers_are_imported_from_excel_and_listed_as_customer_options()
    {
        // A new temp file name on each run keeps the import from reading an older sheet.
        var path = Path.Combine(Path.GetTempPath(), $"storers-{Guid.NewGuid():N}.xlsx");
        // Sheet layout: a title row, a row of Chinese column captions, a row of field names, then
        // one Customer and one Cargoowner.
        var rows = new List<Dictionary<string, object>>
        {
            new() { ["A"] = "贸易伙伴", ["B"] = "", ["C"] = "" },
            new() { ["A"] = "伙伴代码", ["B"] = "伙伴类型", ["C"] = "公司简称" },
            new() { ["A"] = "StorerKey", ["B"] = "StorerType", ["C"] = "CompanyShortNme" },
            new() { ["A"] = "C-01", ["B"] = "Customer", ["C"] = "Acme" },
            new() { ["A"] = "O-01", ["B"] = "Cargoowner", ["C"] = "Owner" }
        };
        // With printHeader false the A, B and C keys are not written, so the sheet starts at the
        // title row.
        MiniExcel.SaveAs(path, rows, printHeader: false);
        await app.Ok("StorerMasterDataService", "ExcelImport", new { model = new { FilePath = path } });
        // The storer is fetched by its key through code, not by id.
        Assert.Equal("Acme", (string)(await app.Ok("StorerMasterDataService", "Get", new { code = "C-01" }))["CompanyShortNme"]);
        var customers = await app.Ok("StorerMasterDataService", "GetStorerList", new { model = new { } });
        Assert.Contains(customers, o => (string)o["Label"] == "C-01(Acme)");
        // The customer list holds the Customer C-01 but not the Cargoowner O-01.
        Assert.DoesNotContain(customers, o => (string)o["Label"] == "O-01(Owner)");

        var empty = Path.Combine(Path.GetTempPath(), $"storers-{Guid.NewGuid():N}.xlsx");
        // Take(3) keeps only the title and the two header rows, so there is no data row and the
        // import fails.
        MiniExcel.SaveAs(empty, rows.Take(3).ToList(), printHeader: false);
        Assert.False((bool)(await app.Call("StorerMasterDataService", "ExcelImport", new { model = new { FilePath = empty } }))["Successful"]);
    }

    [Fact]
    public async Task Data_permissions_are_bound_to_an_account_and_listed()
    {
        var area = await NewArea("AR6");
        var account = Guid.NewGuid().ToString();
        // AllowedValuesJson is a JSON array text of allowed Ids, e.g. [12] when the area's Id is
        // 12.
        await app.Ok("AreaService", "BindDataPermissions", new { model = new { AccountId = account, PropertyName = "AreaId", AllowedValuesJson = $"[{area}]" } });
        var options = await app.Ok("AreaService", "QueryBindDataPermissions", new { model = new { AccountId = account, PropertyName = "AreaId" } });
        // The bound area comes back as a single option whose Value is its Id.
        Assert.Equal(area, (int)options.Single()["Value"]);
        // Without AccountId the query is refused, here on the zone service.
        Assert.Equal("查询参数AccountId必填", (string)(await app.Call("ZoneService", "QueryBindDataPermissions", new { model = new { PropertyName = "ZoneId" } }))["Msg"]);
        Assert.True((bool)(await app.Call("StorerMasterDataService", "GetAccount", new { model = new { }, type = 0 }))["Successful"]);
    }
}
