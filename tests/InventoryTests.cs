using MiniExcelLibs;
using Wcs;
using Xunit;

namespace Wms.Tests;

/// <summary>Inventory through the route: stock rows and their barcodes, holds, moves, flags, selective and manual stock-out.</summary>
[Collection("wms")]
public class InventoryTests(WmsApp app)
{
    /// <summary>
    /// Adds one stock row with Qty 5, QcFlag 1 and names built from lot with the SKU-, R and LPN-
    /// prefixes. It then reads the row's Id back by Lot, so every caller must pass a lot that no
    /// other row has.
    /// </summary>
    private async Task<long> Stock(string lot, int loc = 900, int areaId = 1)
    {
        await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = areaId, LocId = loc, StorerKey = "OWN", Sku = "SKU-" + lot, Lot = lot, ReceiptLot = "R" + lot, Lpn = "LPN-" + lot, Qty = 5, QcFlag = 1 } });
        return app.One<long>("SELECT Id FROM Inventory WHERE Lot = @lot", new { lot });
    }

    [Fact]
    public async Task Stock_is_maintained_created_with_details_and_exported()
    {
        var id = await Stock("INV-1");
        // Edit returns the row as an editable model; changing Qty on it and sending it whole to
        // Update is how one field is changed.
        var edit = await app.Ok("InventoryService", "Edit", new { id });
        edit["Qty"] = 7;
        await app.Ok("InventoryService", "Update", new { model = edit });
        Assert.Contains((await app.Ok("InventoryService", "Query", new { model = new { Lpn = "LPN-INV-1" } }))["Rows"], r => (decimal)r["Qty"] == 7);

        // The header has no Lot, so the service assigns one. The details are sent with
        // InventoryLot X, so the join below finds both only if that was rewritten to the assigned
        // lot.
        await app.Ok("InventoryService", "Create", new { model = new { SourceEntity = "Test", InventoryHeader = new { WhseId = 1, AreaId = 1, LocId = 901, Sku = "SKU-C", Lpn = "LPN-C", Qty = 2 }, Details = new[] { new { InventoryLot = "X", Barcode = "BC-C1", Qty = 1 }, new { InventoryLot = "X", Barcode = "BC-C2", Qty = 1 } } } });
        Assert.StartsWith("15", app.One<string>("SELECT Lot FROM Inventory WHERE Lpn = 'LPN-C'"));
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM InventoryDetail d JOIN Inventory i ON i.Lot = d.InventoryLot WHERE i.Lpn = 'LPN-C' AND d.Barcode LIKE 'BC-C%'"));
        // A null header fails the whole Create.
        Assert.False((bool)(await app.Call("InventoryService", "Create", new { model = new { SourceEntity = "Test", InventoryHeader = (object)null } }))["Successful"]);

        var export = await app.Ok("InventoryService", "ExportLocation", new { model = new { Lpn = "LPN-INV-1", Export = new { FileName = "inventory" } } });
        // With useHeaderRow the first sheet row is read as headers, so Single means the Lpn filter
        // left exactly one data row.
        Assert.Single(MiniExcel.Query((string)export["Path"], useHeaderRow: true));

        await app.Ok("InventoryService", "Delete", new { id });
        Assert.False((bool)(await app.Call("InventoryService", "Edit", new { id }))["Successful"]);
    }

    [Fact]
    public async Task Hold_and_qc_flags_are_set_on_every_matching_row_and_need_a_value()
    {
        await Stock("FLAG-1", 910);
        await Stock("FLAG-2", 910);
        // One call changes both rows at 910. Stock set QcFlag 1, so a count of 2 with both flags
        // at 0 shows that each row was updated.
        await app.Ok("InventoryService", "InventoryHoldFlag", new { model = new { LocId = 910, ExHoldFlag = 0 } });
        await app.Ok("InventoryService", "InventoryQcFlag", new { model = new { LocId = 910, ExQcFlag = 0 } });
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM Inventory WHERE LocId = 910 AND HoldFlag = 0 AND QcFlag = 0"));
        // Omitting ExHoldFlag or ExQcFlag is refused with the flag-is-required text.
        Assert.Equal("冻结标识不能为空！", (string)(await app.Call("InventoryService", "InventoryHoldFlag", new { model = new { LocId = 910 } }))["Msg"]);
        Assert.Equal("检验标识不能为空！", (string)(await app.Call("InventoryService", "InventoryQcFlag", new { model = new { LocId = 910 } }))["Msg"]);
    }

    [Fact]
    public async Task More_than_a_hundred_matching_rows_are_refused()
    {
        // 101 rows at location 920, one more than the hundred the test name allows.
        for (var i = 0; i < 101; i++)
            await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = 1, LocId = 920, Sku = "SKU-MANY", Lot = "MANY-" + i, Qty = 1, QcFlag = 1 } });
        // The call is refused with the over-the-limit text, and the count below shows it changed
        // none of the 101 rows, not just the first hundred.
        Assert.EndsWith("超过上限，请分批次修改！", (string)(await app.Call("InventoryService", "InventoryHoldFlag", new { model = new { LocId = 920, ExHoldFlag = 0 } }))["Msg"]);
        Assert.Equal(0, app.One<int>("SELECT COUNT(*) FROM Inventory WHERE LocId = 920 AND HoldFlag = 0"));
    }

    [Fact]
    public async Task Selective_stock_out_is_posted_to_the_outside_system()
    {
        var id = await Stock("SEL-1");
        await app.Ok("InventoryService", "QueryInventoryOut", new { model = new { Id = id, StationId = 3 } });
        // The indexer throws if nothing was ever posted to that path; the body must carry the
        // stock row's Id.
        Assert.Contains(StandIn.Received["erp/inventory-out"], b => b["Id"]?.ToString() == id.ToString());
        Assert.False((bool)(await app.Call("InventoryService", "QueryInventoryOut", new { model = new { Id = 999999 } }))["Successful"]);

        await app.Ok("InventoryService", "QueryInventoryBatchOut", new { model = new { Type = 1, Ids = new[] { id }, TotalQty = 5 } });
        Assert.Equal("异常：Ids不能为空", (string)(await app.Call("InventoryService", "QueryInventoryBatchOut", new { model = new { Type = 1, Ids = Array.Empty<long>() } }))["Msg"]);
    }
}
