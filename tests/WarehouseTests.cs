/*
 * Checks the warehouse service through raw Call replies, reading Successful, Msg and Data directly
 * instead of going through Ok. One test runs the whole add, list, edit, update and delete cycle.
 * Another shows that a warehouse with an area under it is not deleted, and a third that an unknown
 * id answers with the library's not-exists message.
 */
using LinqToDB;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Xunit;

namespace Wms.Tests;

[Collection("wms")]
public class WarehouseTests(WmsApp app)
{
    [Fact]
    public async Task Warehouses_are_added_listed_edited_updated_and_deleted()
    {
        // The shared database may already hold warehouses, so the total is taken first and later
        // compared as before + 2.
        var before = (long)(await app.Call("WarehouseService", "Query", new { model = new { } }))["Data"]["Total"];
        Assert.True((bool)(await app.Call("WarehouseService", "Add", new { model = new { WhsCode = "W-A", WhsName = "A" } }))["Successful"]);
        Assert.True((bool)(await app.Call("WarehouseService", "Add", new { model = new { WhsCode = "W-B", WhsName = "B" } }))["Successful"]);

        var list = await app.Call("WarehouseService", "Query", new { model = new { IsPaging = false } });
        Assert.Equal(before + 2, (long)list["Data"]["Total"]);
        // The last unpaged row is the newest, W-B, as the Edit below confirms.
        var id = (int)list["Data"]["Rows"].Last["Id"];

        var edit = await app.Call("WarehouseService", "Edit", new { id });
        Assert.Equal("W-B", (string)edit["Data"]["WhsCode"]);
        Assert.True((bool)(await app.Call("WarehouseService", "Update", new { model = new { Id = id, WhsCode = "W-B", WhsName = "B2" } }))["Successful"]);
        Assert.Equal("B2", (string)(await app.Call("WarehouseService", "Get", new { id }))["Data"]["WhsName"]);

        Assert.True((bool)(await app.Call("WarehouseService", "Delete", new { id }))["Successful"]);
        // After the delete, Get of the same id fails.
        Assert.False((bool)(await app.Call("WarehouseService", "Get", new { id }))["Successful"]);
    }

    [Fact]
    public async Task A_warehouse_with_an_area_is_not_deleted()
    {
        await app.Call("WarehouseService", "Add", new { model = new { WhsCode = "W-C", WhsName = "C" } });
        var id = (int)(await app.Call("WarehouseService", "Query", new { model = new { IsPaging = false } }))["Data"]["Rows"].Last["Id"];
        // The area goes straight into the table through a linq2db data connection, not through
        // AreaService; the using block closes the connection before the delete is tried.
        using (var db = app.Service<WmsDbContext>().CreateDataConnection())
        {
            db.Insert(new AreaEntity { WhseId = id, AreaCode = "A-C" });
        }

        var result = await app.Call("WarehouseService", "Delete", new { id });
        Assert.False((bool)result["Successful"]);
        Assert.Equal("该仓库存在库区明细，请先删除库区明细！", (string)result["Msg"]);
    }

    [Fact]
    public async Task Editing_an_unknown_warehouse_answers_not_exists()
    {
        var result = await app.Call("WarehouseService", "Edit", new { id = 987654 });
        Assert.False((bool)result["Successful"]);
        Assert.Equal(ResultModel.NotExists.Msg, (string)result["Msg"]);
    }
}
