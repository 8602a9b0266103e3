// Stand-in for the label host server: the approval page that stands in for signing in, and the
// items API that ItemService pages through, served from items.json.
using System.Text.Json;
using LabelHost;
using Microsoft.AspNetCore.SignalR;
using PelsaRo.Labels;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
builder.Services.AddSingleton<ApprovalState>();
var app = builder.Build();

var exactNames = new JsonSerializerOptions { PropertyNamingPolicy = null };
var items = JsonSerializer.Deserialize<List<ArItemDto>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "items.json")));

app.MapHub<WorkstationApprovalHub>("/hubs/WorkstationApproval");

app.MapGet("/login", async (string path, ApprovalState state, IHubContext<WorkstationApprovalHub> hub) =>
{
    const string approvalPath = "/management/organization/workstationApproval/";
    string key = path != null && path.StartsWith(approvalPath) ? path.Substring(approvalPath.Length) : string.Empty;
    WorkstationUserAuthObject auth;
    string connectionId;
    lock (state)
    {
        if (!state.Keys.Remove(key, out var tied)) return Results.NotFound("Unknown workstation key.");
        ApprovalState.Group group = state.Groups[tied.GroupKey];
        group.Approved = true;
        group.PendingKey = null;
        auth = new WorkstationUserAuthObject
        {
            Token = ApprovalState.NewKey(32),
            Username = group.Username == string.Empty ? Environment.UserName : group.Username,
            Organization = new OrganizationDTO { Id = state.OrganizationId }
        };
        state.Tokens.Add(auth.Token);
        connectionId = tied.ConnectionId;
    }
    await hub.Clients.Client(connectionId).SendAsync("WorkstationApproved", auth);
    return Results.Text($"Workstation {key} is approved. You can close this page.");
});

app.MapGet("/api/TerminalSync/items", (HttpRequest request, ApprovalState state, int? page, int? pageSize) =>
{
    lock (state)
    {
        if (!state.Tokens.Contains(request.Headers["AuthToken"].ToString()) ||
            request.Headers["x-organizationId"].ToString() != state.OrganizationId)
            return Results.Unauthorized();
    }
    int pageNumber = Math.Max(page ?? 1, 1);
    int limit = Math.Max(pageSize ?? 1000, 1);
    List<ArItemDto> pageItems = items.Skip((pageNumber - 1) * limit).Take(limit).ToList();
    return Results.Json(new ApiResponseModel<List<ArItemDto>>
    {
        data = pageItems,
        PagingData = new PagingData { Count = pageItems.Count, Limit = limit, Page = pageNumber, Total = items.Count }
    }, exactNames);
});

app.Run();
