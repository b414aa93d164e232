/*
 * Checks four ReportService reports against a known stock set-up. Stock builds a fresh SKU through
 * the services: inventory, a serial-number detail and a picking. Report runs one report filtered
 * to that SKU, then its Export variant, and reads the written file back. Each test stocks its own
 * SKU code, so the SKU filter isolates its rows and every report yields one row.
 */
using MiniExcelLibs;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Wms.Tests;

/// <summary>
/// Shares the WmsApp fixture of the wms collection with the other classes in that collection, so
/// they all work on the same running app and data.
/// </summary>
[Collection("wms")]
public class ReportTests(WmsApp app)
{
    /// <summary>Puts 10 of a new SKU (3 allocated) on a location of a new zone, with one serial number and one picking of 4.</summary>
    private async Task<string> Stock(string sku)
    {
        // Store makes a new area and zone for the code; only the first of its locations is used.
        var (area, zoneId, locations) = await app.Store(sku, 1);
        var locId = locations[0];

        await app.Ok("SkuMasterDataService", "Add", new { model = new { Sku = sku, SkuName = sku + "-name", SkuSpec = "10x10", Uom = "EA" } });
        var lot = "L" + sku;
        // Qty 10 with QtyAllocated 3 is what the SKU-total test turns into an AvailableQty of 7.
        // The lot and pallet codes are built from the SKU, so tests can assert them.
        await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, ZoneId = zoneId, LocId = locId, StorerKey = "C-01", Sku = sku, Lot = lot, Lpn = "P" + sku, Qty = 10, QtyAllocated = 3, QcFlag = 1 } });
        await app.Ok("InventoryDetailService", "Add", new { model = new { InventoryLot = lot, Sku = sku, Sn = "SN" + sku, Barcode = "B" + sku, Qty = 10, Enabled = 1 } });
        // This picking of 4 shares the lot, and the in-and-out report sums it as the picked
        // quantity.
        await app.Ok("PickingService", "Add", new { model = new { WhseId = 1, AreaId = area, Lot = lot, Sku = sku, QtyPicking = 4 } });
        return sku;
    }

    /// <summary>Runs the report on the SKU, checks its single row, exports it to a real file, and refuses an export over the limit.</summary>
    private async Task<JToken> Report(string method, string sku, bool available = false)
    {
        // Assert.Single fails on zero rows or on several, so the SKU filter must match only this
        // test's stock.
        var rows = (await app.Ok("ReportService", method, new { model = new { Sku = sku, AvailableQtyMorethanZero = available } }))["Rows"];
        var row = Assert.Single(rows);
        // Export writes a file and returns its Path. Reading it with a header row must give back
        // the same single data row.
        var export = await app.Ok("ReportService", method + "Export", new { model = new { Sku = sku, AvailableQtyMorethanZero = available, Export = new { FileName = method } } });
        Assert.Single(MiniExcel.Query((string)export["Path"], useHeaderRow: true));
        // With ExportCountLimit 0, the one matching row is already over the limit, so the export
        // is refused with the limit message.
        var over = await app.Call("ReportService", method + "Export", new { model = new { Sku = sku, AvailableQtyMorethanZero = available, Export = new { }, ExportCountLimit = 0 } });
        Assert.Equal("导出数据不能超过0条", (string)over["Msg"]);
        return row;
    }

    [Fact]
    public async Task Sku_totals_sum_the_stock_by_area_and_sku()
    {
        var sku = await Stock("RS1");
        var row = await Report("InventorySkuTotal", sku, available: true);
        Assert.Equal("RS1-area", (string)row["AreaName"]);
        Assert.Equal(10m, (decimal)row["Qty"]);
        // AvailableQty is 10 stocked minus 3 allocated; the picking of 4 is not subtracted.
        Assert.Equal(7m, (decimal)row["AvailableQty"]);
        // The same query sent without the AvailableQtyMorethanZero field is expected to fail.
        Assert.False((bool)(await app.Call("ReportService", "InventorySkuTotal", new { model = new { Sku = sku } }))["Successful"]);
    }

    [Fact]
    public async Task Stock_positions_show_location_pallet_and_lot()
    {
        var sku = await Stock("RS2");
        // A frozen lot of the SKU is not available.
        var (area, loc) = app.One<(int, int)>("SELECT AreaId, LocId FROM Inventory WHERE Sku = @sku", new { sku });
        await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, LocId = loc, StorerKey = "C-01", Sku = sku, Lot = "LRS2F", Lpn = "PRS2F", Qty = 5, HoldFlag = 0 } });
        // The Assert.Single inside Report proves the second lot is left out under the available
        // filter, leaving only LRS2.
        var row = await Report("InventoryDetails", sku, available: true);
        Assert.Equal("LRS2", (string)row["Lot"]);
        Assert.Equal("PRS2", (string)row["Lpn"]);
        // LocationCode and SkuSpec come from the location and SKU master data, not from the
        // inventory row.
        Assert.False(string.IsNullOrEmpty((string)row["LocationCode"]));
        Assert.Equal("10x10", (string)row["SkuSpec"]);
    }

    [Fact]
    public async Task Serial_numbers_are_listed_with_their_barcodes()
    {
        var sku = await Stock("RS3");
        var row = await Report("InventoryDetailsSn", sku);
        Assert.Equal("SNRS3", (string)row["Sn"]);
        Assert.Equal("BRS3", (string)row["Barcode"]);
        // BarcodeQty is the Qty of 10 given to the serial-number detail.
        Assert.Equal(10m, (decimal)row["BarcodeQty"]);
    }

    [Fact]
    public async Task In_and_out_quantities_show_the_picked_quantity_and_its_time()
    {
        var sku = await Stock("RS4");
        // A second picking of the lot at the same time adds to the picked quantity, not to the stock.
        await app.Ok("PickingService", "Add", new { model = new { WhseId = 1, Lot = "L" + sku, Sku = sku, QtyPicking = 4 } });
        // Gives both pickings of the lot the same CreatedTime. The trailing SELECT 1 gives
        // One<int> a value to read.
        app.One<int>("UPDATE Picking SET CreatedTime = '2026-12-01 08:00:00' WHERE Lot = @lot; SELECT 1", new { lot = "L" + sku });
        var row = await Report("InventoryInOut", sku);
        Assert.Equal(10m, (decimal)row["Qty"]);
        // QtyPicking is 4 + 4 = 8 while Qty stays the stocked 10, and both pickings fold into the
        // single row.
        Assert.Equal(8m, (decimal)row["QtyPicking"]);
        Assert.NotNull((DateTime?)row["ShipmentTime"]);
    }
}
