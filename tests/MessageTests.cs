/*
 * Covers message logs, interface messages and their headers, and transmit logs through the route.
 * It also tests resending a failed palletize message and importing interface messages from an
 * uploaded Excel file. Each test builds its key from a prefix and the first eight hex digits of a
 * new Guid, which keeps its filters apart from rows left by other tests and runs. AddRow finds the
 * added row again in the unpaged list, because the Ids are taken from that list. The retry test
 * reads StandIn.Received in this process to see what reached the upper system.
 */
using MiniExcelLibs;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Wms.Tests;

[Collection("wms")]
public class MessageTests(WmsApp app)
{
    /// <summary>Adds a row through the service and returns it as the full list shows it.</summary>
    private async Task<JToken> AddRow(string service, string field, object model)
    {
        await app.Ok(service, "Add", new { model });
        // JObject.FromObject turns the anonymous model into JSON so the field can be read by name;
        // the last unpaged row with that value is returned.
        var value = (string)JObject.FromObject(model)[field];
        return (await app.Ok(service, "Query", new { model = new { IsPaging = false } }))["Rows"].Last(r => (string)r[field] == value);
    }

    [Fact]
    public async Task Message_logs_are_maintained_traced_by_message_number_and_exported()
    {
        var no = "ML-" + Guid.NewGuid().ToString("N")[..8];
        var id = (long)(await AddRow("MessageLogService", "MessageNo", new { MessageNo = no, MessageCode = "PAL", ResultMesssage = "received" }))["Id"];
        // A second row with the same MessageNo gives the trace below two entries.
        await app.Ok("MessageLogService", "Add", new { model = new { MessageNo = no, MessageCode = "PAL", ResultMesssage = "answered" } });

        var edit = await app.Ok("MessageLogService", "Edit", new { id });
        edit["Udf1"] = "checked";
        await app.Ok("MessageLogService", "Update", new { model = edit });
        Assert.Equal("checked", (string)(await app.Ok("MessageLogService", "Edit", new { id }))["Udf1"]);

        // The trace lists the message number's rows as nodes whose content is ResultMesssage,
        // received before answered.
        var timeline = await app.Ok("MessageLogService", "GetMessageLogInfo", new { model = new { MessageNo = no } });
        Assert.Equal(new[] { "received", "answered" }, timeline.Select(n => (string)n["content"]));
        // An empty MessageNo gives null data, not a failure.
        Assert.Null(await app.Ok("MessageLogService", "GetMessageLogInfo", new { model = new { MessageNo = "" } }));

        var export = await app.Ok("MessageLogService", "ExportLocation", new { model = new { Export = new { FileName = "messagelog" } } });
        Assert.True(File.Exists((string)export["Path"]));
        // This test alone added two message log rows, so a limit of 1 is exceeded and the export
        // is refused with a message quoting the limit.
        var over = await app.Call("MessageLogService", "ExportLocation", new { model = new { Export = new { FileName = "messagelog" }, ExportCountLimit = 1 } });
        Assert.Equal("导出数据不能超过1条", (string)over["Msg"]);

        await app.Ok("MessageLogService", "Delete", new { id });
        Assert.False((bool)(await app.Call("MessageLogService", "Edit", new { id }))["Successful"]);
    }

    [Fact]
    public async Task A_failed_palletize_message_is_sent_again_to_the_upper_system()
    {
        var no = "RT-" + Guid.NewGuid().ToString("N")[..8];
        var sent = await AddRow("MessageLogService", "MessageNo", new { MessageNo = no, MessageCode = "上位组盘", ResultData = "{\"Lpn\":\"P1\"}" });
        await app.Ok("MessageLogService", "ErrorTaskRetry", new { model = new { Id = (long)sent["Id"] } });
        Assert.Contains(Wcs.StandIn.Received["upper/palletize"], b => b["MessageNo"]?.ToString() == no && b["ResultData"]?.ToString() == "{\"Lpn\":\"P1\"}");

        var empty = await AddRow("MessageLogService", "MessageNo", new { MessageNo = no + "-E", MessageCode = "上位组盘" });
        Assert.Equal("接口异常：组盘数据为空", (string)(await app.Call("MessageLogService", "ErrorTaskRetry", new { model = new { Id = (long)empty["Id"] } }))["Msg"]);
        // An Id with no log row fails.
        Assert.False((bool)(await app.Call("MessageLogService", "ErrorTaskRetry", new { model = new { Id = 999999 } }))["Successful"]);
    }

    [Fact]
    public async Task Interface_messages_are_maintained_with_a_transmit_log_entry()
    {
        var no = "MB-" + Guid.NewGuid().ToString("N")[..8];
        // Adding an interface message also writes a transmit log row for table MessageBackup, with
        // the new Id as TransmitLogId and the MessageNo as key.
        var row = await AddRow("MessageBackupService", "MessageNo", new { WhseId = 1, MessageNo = no, MessageCode = "ASN", Ctext1 = "a", Ntext1 = 2.5m });
        var id = (long)row["Id"];
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM TransmitLog WHERE TableName = 'MessageBackup' AND TransmitLogId = @id AND TransmitLogKey = @no", new { id, no }));

        var edit = await app.Ok("MessageBackupService", "Edit", new { id });
        // Ntext1 keeps its decimal value 2.5 through Add and Edit.
        Assert.Equal(2.5m, (decimal)edit["Ntext1"]);
        edit["Ctext1"] = "b";
        await app.Ok("MessageBackupService", "Update", new { model = edit });
        Assert.Equal("b", (string)(await app.Ok("MessageBackupService", "Edit", new { id }))["Ctext1"]);
        await app.Ok("MessageBackupService", "Delete", new { id });
        Assert.False((bool)(await app.Call("MessageBackupService", "Edit", new { id }))["Successful"]);
    }

    [Fact]
    public async Task Interface_messages_are_imported_from_an_uploaded_excel_file()
    {
        var code = "IMP-" + Guid.NewGuid().ToString("N")[..8];
        var path = Path.Combine(Path.GetTempPath(), $"messages-{Guid.NewGuid():N}.xlsx");
        var rows = new List<Dictionary<string, object>>();
        // Rows 0 to 3 hold the 接口报文 title and blanks, row 4 the field names, and rows 5 and 6 two
        // lines of one message; printHeader false keeps the A, B and C keys out of the sheet.
        for (var i = 0; i < 4; i++) rows.Add(new() { ["A"] = i == 0 ? "接口报文" : "", ["B"] = "", ["C"] = "" });
        rows.Add(new() { ["A"] = "MessageCode", ["B"] = "Ctext1", ["C"] = "Ntext1" });
        rows.Add(new() { ["A"] = code, ["B"] = "first", ["C"] = 1 });
        rows.Add(new() { ["A"] = code, ["B"] = "second", ["C"] = 2 });
        MiniExcel.SaveAs(path, rows, printHeader: false);
        var saveName = Guid.NewGuid().ToString("N") + ".xlsx";
        var account = Guid.NewGuid();
        // File details as an upload would send them; Size is the real length of the sheet on disk.
        var fileInfo = new { FileName = "messages.xlsx", SaveName = saveName, Ext = "XLSX", Size = new { Size = new FileInfo(path).Length } };

        // One call stores the file and imports its rows; the model carries module, group, access
        // mode, owner accounts and the sheet's path.
        await app.Ok("MessageBackupService", "ExcelImport", new { model = new { ModuleCode = "wms", Group = "message", AccessMode = 1, Accounts = account.ToString(), PhysicalPath = path }, fileInfo });
        // SaveId is the save name without its .xlsx extension.
        var saveId = saveName.Split('.')[0];
        // The stored file is expected under files/storage/private, then module wms, group message,
        // today's yyyyMMdd folder and the save name.
        Assert.True(File.Exists(Path.Combine(Path.GetFullPath("files/storage"), "private", "wms", "message", DateTime.Now.ToString("yyyyMMdd"), saveName)));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM File WHERE SaveId = @saveId", new { saveId }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM FileOwner WHERE SaveId = @saveId AND AccountId = @account", new { saveId, account = account.ToString() }));
        // Both sheet rows become MessageBackup lines numbered 0 and 1, with Ntext1 1 and 2.
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM MessageBackup WHERE MessageCode = @code AND MessageLine IN ('0','1') AND Ntext1 IN (1,2)", new { code }));
        // The two lines share one generated MessageNo, and one transmit log row is written with
        // the MessageCode as its EventName.
        Assert.Equal(1, app.One<int>("SELECT COUNT(DISTINCT MessageNo) FROM MessageBackup WHERE MessageCode = @code", new { code }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM TransmitLog WHERE EventName = @code", new { code }));

        // Same sheet path, but Accounts is not a Guid and Ext, SaveName, FileName and Size differ;
        // the test asserts only that the call fails and that no File row for bad.xlsx is stored.
        var bad = await app.Call("MessageBackupService", "ExcelImport", new { model = new { ModuleCode = "wms", Group = "message", AccessMode = 1, Accounts = "someone", PhysicalPath = path }, fileInfo = new { FileName = "bad.xlsx", SaveName = "bad-" + saveName, Ext = "xlsx", Size = new { Size = 1 } } });
        Assert.False((bool)bad["Successful"]);
        Assert.Equal(0, app.One<int>("SELECT COUNT(*) FROM File WHERE FileName = 'bad.xlsx'", null));
    }

    [Fact]
    public async Task Interface_message_headers_are_maintained()
    {
        var no = "MH-" + Guid.NewGuid().ToString("N")[..8];
        // MessageStatus is a text, changed from 0 to 1 below.
        var id = (long)(await AddRow("MessageBackupHeaderService", "MessageNo", new { MessageNo = no, MessageCode = "ASN", MessageStatus = "0", Enabled = 1 }))["Id"];
        var edit = await app.Ok("MessageBackupHeaderService", "Edit", new { id });
        edit["MessageStatus"] = "1";
        await app.Ok("MessageBackupHeaderService", "Update", new { model = edit });
        Assert.Equal("1", (string)(await app.Ok("MessageBackupHeaderService", "Edit", new { id }))["MessageStatus"]);
        await app.Ok("MessageBackupHeaderService", "Delete", new { id });
        Assert.False((bool)(await app.Call("MessageBackupHeaderService", "Edit", new { id }))["Successful"]);
    }

    [Fact]
    public async Task Transmit_logs_are_maintained_and_exported()
    {
        var key = "TX-" + Guid.NewGuid().ToString("N")[..8];
        var id = (long)(await AddRow("TransmitLogService", "TransmitLogKey", new { TableName = "Receipt", EventName = "Create", TransmitLogId = 7, TransmitLogKey = key }))["Id"];
        var edit = await app.Ok("TransmitLogService", "Edit", new { id });
        edit["SyncFlag"] = 1;
        await app.Ok("TransmitLogService", "Update", new { model = edit });
        // SyncFlag set to 1 through Update reads back as 1.
        Assert.Equal(1, (int)(await app.Ok("TransmitLogService", "Edit", new { id }))["SyncFlag"]);

        var export = await app.Ok("TransmitLogService", "ExportLocation", new { model = new { Export = new { FileName = "transmitlog" } } });
        Assert.True(File.Exists((string)export["Path"]));
        // The row added above makes a limit of 0 too small, so the export is refused with the
        // limit-0 text, here with an Export part that has no FileName.
        Assert.Equal("导出数据不能超过0条", (string)(await app.Call("TransmitLogService", "ExportLocation", new { model = new { Export = new { }, ExportCountLimit = 0 } }))["Msg"]);

        await app.Ok("TransmitLogService", "Delete", new { id });
        Assert.False((bool)(await app.Call("TransmitLogService", "Edit", new { id }))["Successful"]);
    }
}
