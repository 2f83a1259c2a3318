// Stand-in for the restaurant's REST server / ESC/POS printers; not the real server.
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var config = builder.Configuration;
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

var urls = config["urls"] ?? "http://127.0.0.1:52773;http://127.0.0.1:8055";
foreach (var u in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
    Printers.RequireLoopback(new Uri(u).Host);
builder.WebHost.UseUrls(urls);

var app = builder.Build();

var nodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), nodeOptions,
    new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
var users = data["Utilizatori"].AsArray();
var halls = data["Sali"].AsArray();
var tables = data["Mese"].AsArray();
var groups = data["Grupe"].AsArray();
var articles = data["Articole"].AsArray();
foreach (var a in articles)
    a["EstePreparat"] = groups.First(g => Num(g["ID"]) == Num(a["GrupaProduse"]))["EstePreparat"].GetValue<bool>();

var sales = new List<Sale>();
var nextId = 1;
var gate = new object();

var printers = new Printers(config["Printouts"] ?? config["PRINTOUT_DIR"] ?? "printouts");
printers.Listen("kitchen", config["Printers:Kitchen"] ?? "127.0.0.1", app.Lifetime.ApplicationStopping);
printers.Listen("bar", config["Printers:Bar"] ?? "127.0.0.2", app.Lifetime.ApplicationStopping);

var rest = app.MapGroup("/csp/casan/rest");

rest.MapGet("login/{pin}", (string pin) =>
{
    var user = users.FirstOrDefault(u => Str(u["Pin"]) == pin);
    if (user == null)
        return Results.Text("PIN invalid", statusCode: 401);
    var reply = user.DeepClone().AsObject();
    reply.Remove("Pin");
    return Json(reply.ToJsonString());
});

rest.MapGet("getsali", () =>
{
    lock (gate)
    {
        foreach (var h in halls)
            h["Total"] = Math.Round(tables.Where(t => Num(t["Sala"]) == Num(h["ID"])).Sum(t => TableTotal(t)), 2);
        return Json(halls.ToJsonString());
    }
});

rest.MapGet("getmese", () =>
{
    lock (gate)
    {
        foreach (var t in tables)
            t["Total"] = Math.Round(TableTotal(t), 2);
        return Json(tables.ToJsonString());
    }
});

rest.MapGet("getgrupe", () => Json(groups.ToJsonString()));
rest.MapGet("getarticole", () => Json(articles.ToJsonString()));

rest.MapGet("getvanzariphone/{start}/{end}", (double start, double end) =>
{
    lock (gate)
        return Json("[" + string.Join(",", sales.Where(s => s.Day >= start && s.Day <= end).Select(s => s.Json.ToJsonString())) + "]");
});

rest.MapPost("creazavanzare", async (HttpRequest req) =>
{
    var line = (await JsonNode.ParseAsync(req.Body, nodeOptions)).AsObject();
    lock (gate)
    {
        var guid = Str(line["GUID"]);
        var sale = guid == null ? null : sales.FirstOrDefault(s => Str(s.Json["GUID"]) == guid);
        if (sale == null)
        {
            sale = new Sale { Id = nextId++, Day = Math.Floor(DateTime.Now.ToOADate() + 21548) };
            sales.Add(sale);
        }
        line["Id"] = sale.Id;
        sale.Json = line;
        return Results.Text(sale.Id.ToString());
    }
});

rest.MapPost("stergevanzare", async (HttpRequest req) =>
{
    var line = await JsonNode.ParseAsync(req.Body, nodeOptions);
    lock (gate)
    {
        var guid = Str(line["GUID"]);
        var sale = sales.FirstOrDefault(s => guid != null && Str(s.Json["GUID"]) == guid);
        if (sale == null)
            return Results.Text("Vanzare inexistenta", statusCode: 404);
        sale.Json["Sters"] = true;
        return Results.Text(sale.Id.ToString());
    }
});

app.MapPost("/api/Printer", async (HttpRequest req) =>
{
    var body = await JsonNode.ParseAsync(req.Body, nodeOptions);
    printers.Print("computer", req.Host.ToString(), Str(body["PrintData"]) ?? "");
    return Results.Ok();
});

app.Run();

double TableTotal(JsonNode table) => sales
    .Where(s => Num(s.Json["Masa"]) == Num(table["ID"]) && !Bool(s.Json["Sters"]) && Num(s.Json["Antet"]) == 0)
    .Sum(s => Num(s.Json["ValoareFinala"]));

static IResult Json(string json) => Results.Text(json, "application/json");
static double Num(JsonNode n) => n is JsonValue v && v.TryGetValue(out double d) ? d : 0;
static bool Bool(JsonNode n) => n is JsonValue v && v.TryGetValue(out bool b) && b;
static string Str(JsonNode n) => n is JsonValue v && v.TryGetValue(out string s) ? s : null;

class Sale
{
    public int Id;
    public double Day;
    public JsonObject Json;
}
