// Stand-in for the game's server: register, pairing, ranking and server time over HTTP POST, and
// the match room over WebSocket at /roomId/entityId, listening on 127.0.0.1.
// Port: the first argument, else the GAME_SERVER_PORT environment variable, else 8080.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080";
var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls("http://127.0.0.1:" + port);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
app.UseWebSockets();
var match = new Match();

// Every request is a POST of {"pv", "checkout", "type", ...}; the reply is {"type", "code": 0, "data"}.
app.MapPost("/{**path}", async (HttpContext ctx) =>
{
	JsonNode req = await JsonNode.ParseAsync(ctx.Request.Body);
	string type = req["type"].ToString();
	object data;
	lock (match)
	{
		data = type switch
		{
			"10" => new { uid = match.Register() },
			"12" => match.Pair((int)req["uid"], req["nick"].ToString(), (int)req["skin"]),
			"13" => match.Ranking(),
			_ => new { time = Match.Now() },
		};
	}
	return Results.Json(new { type, code = 0, data });
});

app.Map("/{roomId:int}/{eid:long}", async (HttpContext ctx, long eid) =>
{
	Hero hero;
	lock (match) match.Heroes.TryGetValue(eid, out hero);
	if (!ctx.WebSockets.IsWebSocketRequest || hero == null)
	{
		ctx.Response.StatusCode = 404;
		return;
	}
	WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
	lock (match)
	{
		hero.Ws = ws;
		hero.Left = 0;
	}
	var buf = new byte[65536];
	try
	{
		while (true)
		{
			int n = 0;
			WebSocketReceiveResult r;
			do
			{
				r = await ws.ReceiveAsync(new ArraySegment<byte>(buf, n, buf.Length - n), CancellationToken.None);
				n += r.Count;
			} while (!r.EndOfMessage && r.MessageType != WebSocketMessageType.Close);
			if (r.MessageType == WebSocketMessageType.Close)
				break;
			JsonNode up = JsonNode.Parse(Encoding.UTF8.GetString(buf, 0, n));
			lock (match) match.Up(hero, up);
		}
		await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
	}
	catch (Exception) { }
	lock (match)
	{
		if (hero.Ws == ws)
		{
			hero.Ws = null;
			hero.Left = Match.Now();
		}
	}
});

// Ten snapshots a second: "Da" + {"code", "content", "time", "entities"}; code 11 to a dead hero.
_ = Task.Run(async () =>
{
	while (true)
	{
		await Task.Delay(100);
		var sends = new System.Collections.Generic.List<(WebSocket, byte[])>();
		lock (match)
		{
			match.Tick();
			long now = Match.Now();
			string snapshot = JsonSerializer.Serialize(new { code = 0, content = "", time = now, entities = match.Entities() });
			string dead = JsonSerializer.Serialize(new { code = 11, content = "dead", time = now });
			foreach (Hero h in match.Heroes.Values)
				if (h.Ws != null)
					sends.Add((h.Ws, Encoding.UTF8.GetBytes("Da" + (h.Hp > 0 ? snapshot : dead))));
		}
		foreach (var (ws, bytes) in sends)
		{
			try { await ws.SendAsync(bytes, WebSocketMessageType.Binary, true, CancellationToken.None); }
			catch (Exception) { }
		}
	}
});

Console.WriteLine("game server on http://127.0.0.1:" + port);
app.Run();
