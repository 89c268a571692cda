// Stand-in for the game's servers and the outside services the game calls (not available here): one program on
// 127.0.0.1 that answers the game's HTTP API from an in-memory store (Store.cs, seeded from seed.json) and is also an
// HTTP(S) proxy (Proxy.cs), so that calls to the hosts written in the code reach the same routes; the path decides,
// whatever the host. Settings: GAMESERVER_PORT (default 5080; 0 takes a free port) and GAMESERVER_CA (the file the
// CA certificate is written to). Once listening it prints the settings a client exports, as `export X=...` lines.
using System.Net;
using GameServer;
using GameServer.Routes;
using Microsoft.AspNetCore.Server.Kestrel.Core;

int port = int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_PORT"), out int setPort) ? setPort : 5080;
var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var proxy = new Proxy();

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port, listen =>
{
    listen.Protocols = HttpProtocols.Http1;
    listen.Use(proxy.Wrap);
}));
var app = builder.Build();

// The routes of each area (Routes/<Area>.cs, a static Map(app, store)); an area adds its line here. A path no area
// maps is a 404.
app.UseWebSockets();   // the poker server's and the game's sockets
Account.Map(app, store);
Outside.Map(app, store);
MapTiles.Map(app, store);
Menu.Map(app, store);
Media.Map(app, store);
Shop.Map(app, store);
Poker.Map(app, store);
WorldMap.Map(app, store);
Multiplayer.Map(app, store);
Spaces.Map(app, store);
Games.Map(app, store);

// Test-only: a test's own call sets a flag (body = value) that an area reads from store.TestFlags. The game never
// calls this path, so a run keeps every flag unset (payments unpaid, tickets not valid).
app.MapPost("/test/flags/{name}", async (string name, HttpRequest request) =>
{
    store.TestFlags[name] = await new StreamReader(request.Body).ReadToEndAsync();
    return Results.Ok();
});

await app.StartAsync();
string server = $"http://127.0.0.1:{new Uri(app.Urls.First()).Port}";
string caFile = Environment.GetEnvironmentVariable("GAMESERVER_CA") ?? Path.Combine(Path.GetTempPath(), $"gameserver-{new Uri(server).Port}-ca.pem");
proxy.WriteCaFile(caFile);
Console.WriteLine($"# Game-server stand-in on {server}. A client takes these settings (a shell can eval the export lines):");
foreach (var (name, value) in new[] { ("PROGRAM_SERVER", server), ("HTTP_PROXY", server), ("HTTPS_PROXY", server), ("NO_PROXY", "127.0.0.1,localhost"), ("SSL_CERT_FILE", caFile) })
    Console.WriteLine($"export {name}={value}");
await app.WaitForShutdownAsync();
