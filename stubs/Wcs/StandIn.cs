// Stand-in for the outside systems that the back end posts to through WmsConfig.InterfaceConfig: the WCS that
// drives conveyors and stacker cranes (task issue, manual finish, cancel), the upper system (palletize data),
// the ERP (receipt cancel, selective stock-out) and the rule service (shipment header check, form config).
// It listens on 127.0.0.1, keeps what it received, and answers in the form the back end reads.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace Wcs;

public static class StandIn
{
    /// <summary>Every request received, by path, in order.</summary>
    public static readonly ConcurrentDictionary<string, ConcurrentQueue<JsonObject>> Received = new();

    /// <summary>The WCS's open tasks: task id → container code and start position.</summary>
    private static readonly ConcurrentDictionary<string, string> Tasks = new();

    private static readonly ConcurrentDictionary<string, bool> CancelledReceipts = new();

    private const string Finish = "2", Cancel = "4";

    public static WebApplication Build(string url)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        app.MapPost("/{system}/{name}", async (string system, string name, HttpRequest request) =>
        {
            var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonObject ?? new JsonObject();
            var path = $"{system}/{name}";
            Received.GetOrAdd(path, _ => new ConcurrentQueue<JsonObject>()).Enqueue(body);
            return Results.Json(Answer(path, body));
        });
        app.MapGet("/rules/{name}", (string name, string busType) => Results.Json(new { InventoryFilter = busType == "PO" ? 1 : busType == "SO" ? 2 : 0, CheckResult = Array.Empty<object>() }));
        app.MapGet("/received/{system}/{name}", (string system, string name) => Results.Json(Received.TryGetValue($"{system}/{name}", out var q) ? q.ToArray() : []));
        return app;
    }

    private static string Text(JsonObject body, string field) => body[field]?.ToString() ?? "";

    private static object Wcs(bool ok, string msg) => new { code = ok ? "1" : "0", msg };

    private static object Answer(string path, JsonObject body)
    {
        switch (path)
        {
            case "wcs/conveyor-task":
            case "wcs/stacker-task":
            {
                var taskId = Text(body, "taskId");
                if (taskId == "") return Wcs(false, "taskId不能为空");
                var state = Text(body, "taskState");
                if (state == Finish || state == Cancel)
                    return Tasks.TryRemove(taskId, out _) ? Wcs(true, "success") : Wcs(false, $"任务{taskId}不存在");
                // A pallet cannot have two open moves from the same place.
                var container = Text(body, "containerCode");
                var move = $"{container}@{Text(body, "startPoint")}{Text(body, "posCode")}";
                var busy = Tasks.FirstOrDefault(t => t.Key != taskId && container != "" && t.Value == move);
                if (busy.Key != null) return Wcs(false, $"托盘{container}已有任务{busy.Key}");
                Tasks[taskId] = move;
                return Wcs(true, "success");
            }
            case "wcs/manual-finish":
            {
                var taskId = Text(body, "Id");
                if (taskId == "") return Wcs(false, "Id不能为空");
                Tasks.TryRemove(taskId, out _);
                return Wcs(true, "success");
            }
            case "wcs/task-cancel":
            {
                var taskId = Text(body, "TaskNo");
                if (taskId == "") return Wcs(false, "TaskNo不能为空");
                return Tasks.TryRemove(taskId, out _) ? Wcs(true, "success") : Wcs(false, $"任务{taskId}不存在");
            }
            case "upper/palletize":
                if (Text(body, "MessageNo") == "") return Wcs(false, "MessageNo不能为空");
                return Text(body, "ResultData") == "" ? Wcs(false, "组盘数据为空") : Wcs(true, "success");
            case "erp/receipt-cancel":
            {
                var uuid = Text(body, "uuid");
                if (uuid == "") return new { msgty = "E", msgtx = "uuid不能为空" };
                return CancelledReceipts.TryAdd(uuid, true) ? new { msgty = "S", msgtx = "取消成功" } : new { msgty = "E", msgtx = $"入库单{uuid}已取消" };
            }
            case "erp/inventory-out":
                return Text(body, "Id") == "" ? Wcs(false, "Id不能为空") : Wcs(true, "success");
            case "erp/inventory-batch-out":
                return (body["Ids"] as JsonArray)?.Count > 0 ? Wcs(true, "success") : Wcs(false, "Ids不能为空");
            case "rules/shipment-header-check":
                return Text(body, "StorerKey") == "" ? new { code = 0, msg = "货主不能为空" } : new { code = 1, msg = "success" };
            default:
                return Wcs(false, $"未知接口{path}");
        }
    }
}

public static class Program
{
    public static void Main(string[] args) => StandIn.Build(args.FirstOrDefault() ?? "http://127.0.0.1:5090").Run();
}
