// Stand-in for the program's web service, which can't be had here: a small working replacement
// with only the endpoints the repositories of OBS_ACTION.INFRASTRUCTURE call. It keeps what it is
// sent in one JSON file, whose path is given at its start (--data), and answers from what it holds;
// an unknown id or name answers 404.
// Login is the program's sign-in and licence gate: this stand-in always refuses it. It makes no
// account; the users it serves come only from the data file that whoever starts it gives it.
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using OBS_ACTION.CORE.Models;

var app = WebApplication.CreateBuilder(args).Build();
var store = new Store(app.Configuration["data"] ?? throw new ArgumentException("Start with --data <file.json>"));

var actions = app.MapGroup("/ActionConfig");
actions.MapPost("/AddAction", (ActionConfig action) => store.Change(d => { d.Actions.Add(action); return true; }));
actions.MapPatch("/ChangStatusAction", (string id, bool status) => store.Change(d =>
{
    var action = d.Actions.Find(a => a.Id == id);
    if (action != null) action.Status = status;
    return action != null;
}));
actions.MapGet("/GetListActionByName", (string name) => store.Read(d => d.Actions.Where(a => a.UserName == name).ToList() is { Count: > 0 } list ? list : null));
actions.MapGet("/GetActionById", (string id) => store.Read(d => d.Actions.Find(a => a.Id == id)));
actions.MapDelete("/DeleteAction", (string id) => store.Change(d => d.Actions.RemoveAll(a => a.Id == id) > 0));
actions.MapPatch("/UpdateAction", (ActionConfig action) => store.Change(d => Replace(d.Actions, a => a.Id == action.Id, action)));

var gifts = app.MapGroup("/Gift");
gifts.MapPost("/CreateGift", (GiftAvalible gift) => store.Change(d => { d.Gifts.Add(gift); return true; }));
gifts.MapGet("/GetListGift", () => store.Read(d => d.Gifts));

var account = app.MapGroup("/Account");
account.MapPost("/Login", () => Results.Json(new { success = false, error = "Sign-in is not available from this stand-in." }, statusCode: StatusCodes.Status401Unauthorized));
account.MapGet("/GetUserByName", (string name) => store.Read(d => d.Users.Find(u => u.UserName == name)));
account.MapGet("/GetUserById", (string id) => store.Read(d => d.Users.Find(u => u.Id == id)));
account.MapPatch("/UpdateKey", (string id, [FromBody] string key) => store.Change(d =>
{
    var user = d.Users.Find(u => u.Id == id);
    if (user != null) user.HashVerify = key;
    return user != null;
}));
account.MapPatch("/UpdateUser", (UserApp user) => store.Change(d => Replace(d.Users, u => u.Id == user.Id, user)));

app.Run();

static bool Replace<T>(List<T> list, Predicate<T> match, T item)
{
    var index = list.FindIndex(match);
    if (index >= 0) list[index] = item;
    return index >= 0;
}

class Data
{
    public List<ActionConfig> Actions { get; set; } = new();
    public List<GiftAvalible> Gifts { get; set; } = new();
    public List<UserApp> Users { get; set; } = new();
}

/// <summary>
/// Everything the service holds, read from the data file at start and written back after each change.
/// </summary>
class Store
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web) { WriteIndented = true };
    private readonly string _path;
    private readonly Data _data;

    public Store(string path)
    {
        _path = path;
        _data = File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path), Options) ?? new() : new();
    }

    public IResult Read<T>(Func<Data, T?> read)
    {
        lock (_data)
        {
            var result = read(_data);
            return result is null ? Results.NotFound() : Results.Ok(result);
        }
    }

    public IResult Change(Func<Data, bool> change)
    {
        lock (_data)
        {
            if (!change(_data)) return Results.NotFound();
            File.WriteAllText(_path, JsonSerializer.Serialize(_data, Options));
            return Results.Ok();
        }
    }
}
