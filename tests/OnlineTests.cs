/*
 * Plays online matches against the game server whose host:port comes from GAME_SERVER. NetConfig
 * points the client at that server, the start menu's online button pairs with it and opens the
 * socket, and Boot.Until polls frames until the server's snapshots reach TempNetData and the
 * scene. Peer is a second client that speaks raw HTTP and WebSocket to the same server. Relay sits
 * between the game and the server so a test can cut the link. xUnit disposes each test's instance,
 * and Dispose stops the native socket loop and drains its queue. The last two tests hand snapshot
 * bytes to the client directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static MatchBoot;

/// <summary>Online matches against the stand-in server named by GAME_SERVER (host:port), which the CI script starts.</summary>
public class OnlineTests : IDisposable
{
	static TempNetData Net { get { return Singleton<TempNetData>.Instance; } }

	static string Server
	{
		get
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			// The test fails at once with a message when the variable is missing, instead of
			// timing out on a connection.
			Assert.False(string.IsNullOrEmpty(server), "GAME_SERVER (host:port of the stand-in server) is not set");
			return server;
		}
	}

	/// <summary>The start menu after the tutorial game, a nickname typed, the online button clicked; until the match is built.</summary>
	static void Online(string nick, bool choose = false, string server = null)
	{
		// HTTP and WebSocket share one host:port; the reconnect test passes the Relay's address in
		// place of the server's.
		server = server ?? Server;
		NetConfig.HttpUrl = "http://" + server;
		NetConfig.SocketUrl = "ws://" + server;
		Boot.Start();
		// The first-game flag is cleared before the click, so the menu is past the tutorial.
		Singleton<UserDataManager>.Instance.setIsFirstGame();
		Boot.Find("inputItem").GetComponent<UIInput>().value = nick;
		Boot.Click("startButton");
		// Waits until the game state, the local player object and the server's record of this hero
		// all exist.
		Assert.True(Boot.Until(() => Net.gameState == GameState.E_Game_In_Game && Player && Net.myHero != null, 5), "no match");
		// The match start clears the food built from the pairing reply; the snapshots build it again.
		// Food the player spawned on may be mid-way through being eaten, so it is left out.
		Assert.True(Boot.Until(() => Away(Net.herosList.objs).All(o => Food(o) != null), 3), "no food");
		// Choosing a skill turns on both sticks; the tests that move or shoot pass true.
		if (choose)
			Choose(0, (int)ESkillType.Ability_AddDistance1);
	}

	/// <summary>The native loops outlive the engine's objects: close this test's socket and drop what it left queued.</summary>
	public void Dispose()
	{
		// The loop is stopped first, so nothing new arrives while the receive queue is popped
		// until empty.
		NetDll.u2_quitTaskLoop(NetConfig.SocketName);
		while (NetDll.u2_getRecvTaskCount(NetConfig.SocketName) > 0)
			NetDll.u2_popRecvTask(NetConfig.SocketName);
	}

	static IEnumerable<Obj> Away(List<Obj> objs)
	{
		// Keeps objects more than 2 units from the player in the ground plane, where a server
		// object's y is the scene's z. An object at (1, 1) with the player at the origin is 1.41
		// away, so it is dropped.
		return objs.Where(o => Vector3.Distance(new Vector3(o.x, Player.transform.position.y, o.y), Player.transform.position) > 2);
	}
	/// <summary>
	/// Type 1 objects are looked up under ExpObjects and all other types under HPObjects, by a
	/// child named with the object's id.
	/// </summary>
	static Transform Food(Obj o) { return (o.type == 1 ? Game.ExpObjects : Game.HPObjects).transform.Find(o.id.ToString()); }
	static GameObject Enemy(long eid) { return Singleton<EnemyManager>.Instance.getEnemyByEntityId(eid); }
	static float Hp(GameObject go) { return Of<HPController>(go).HP; }
	/// <summary>Whether a shot from a to b passes no hero but the target (heroes of earlier tests stay in the room for a while).</summary>
	static bool Clear(Vector3 a, Vector3 b, long target)
	{
		// The shot is modelled as a circle centred on the segment's midpoint with a radius of half
		// its length plus 1.5. For example, a = (0,0,0) and b = (4,0,0) give radius 3.5 around
		// (2,0,0), so a hero at (2,0,3) blocks the shot unless it is the target.
		return Singleton<EnemyManager>.Instance.getAllEnemys().All(e => Of<EnemyMove>(e).entityId == target || Vector3.Distance(e.transform.position, (a + b) / 2) > Vector3.Distance(a, b) / 2 + 1.5f);
	}

	[Fact]
	public void OnlineButtonEntersTheServersMatch()
	{
		Online("Robin");
		Assert.True(Net.userId > 0);
		Assert.Equal(1, Net.roomId);
		Assert.Equal("Robin", Player.name);
		HerosList first = Net.herosList;
		// Every living hero other than this client's own must have an enemy object.
		foreach (SocketHeroData h in first.heros.Where(h => h.entityId != Net.entityId && h.hp > 0))
			Assert.NotNull(Enemy(h.entityId));
		Assert.Contains(first.heros, h => h.nickName.StartsWith("bot"));
		foreach (Obj o in Away(first.objs))
		{
			Transform food = Food(o);
			// Server (x, y) maps to scene (x, z).
			Assert.Equal(new Vector2(o.x, o.y), new Vector2(food.position.x, food.position.z));
		}
		Assert.True(first.objs.Count > 0);
	}

	[Fact]
	public void MovementIsSentAndComesBackInTheSnapshots()
	{
		Online("Robin", true);
		float x = Player.transform.position.x;
		// Moves toward x = 0, so the map edge cannot cut the walk short.
		Push(Game.moveJoy, x > 0 ? -1 : 1, 0, 50);
		float moved = Player.transform.position.x;
		Assert.True(Mathf.Abs(moved - x) > 3);
		// The server's echo of the position must come within 0.1 of where the player stopped.
		Assert.True(Boot.Until(() => Mathf.Abs(Net.myHero.point.x - moved) < 0.1f, 3));
	}

	[Fact]
	public void OtherHeroesShowWithNamesAndHp()
	{
		Online("Robin");
		SocketHeroData bot = Net.herosList.heros.First(h => h.nickName.StartsWith("bot"));
		GameObject go = Enemy(bot.entityId);
		// The name may sit on a UILabel or a TextMesh, inactive ones included; the first non-empty
		// text is compared.
		Assert.Equal(bot.nickName, go.GetComponentsInChildren<UILabel>(true).Select(l => l.text).Concat(go.GetComponentsInChildren<TextMesh>(true).Select(t => t.text)).First(t => t != ""));
		Assert.Equal(bot.hp, Hp(go));
		Assert.Equal(bot.hpMax, Of<HPController>(go).MaxHP);
	}

	[Fact]
	public void EatingAndDamageAreSentAndTheirResultsComeBack()
	{
		Online("Robin", true);
		// Orbs under the spawn point are eaten at once; the experience is read once the server has counted them.
		Vector3 p = Player.transform.position;
		// Orbs within 0.8 of the spawn point on both axes are counted, each worth 2 experience on
		// the server; three such orbs mean waiting for exp 6.
		int under = Net.herosList.objs.Count(o => o.type == 1 && Mathf.Abs(o.x - p.x) < 0.8f && Mathf.Abs(o.y - p.z) < 0.8f);
		Assert.True(Boot.Until(() => Net.myHero.exp == 2 * under, 3), "the orbs under the spawn point");
		float exp = Net.myHero.exp;
		Food(Away(Net.herosList.objs).First(o => o.type == 1)).position = Player.transform.position;
		Assert.True(Boot.Until(() => Net.myHero.exp == exp + 2, 3), "the eaten orb's experience");
		Vector3 shot = new Vector3(3, 0, 0);
		// Picks a living server bot with a clear 3-unit line from its left, stands the player
		// there and shoots right.
		GameObject bot = Singleton<EnemyManager>.Instance.getAllEnemys().First(e => e.name.StartsWith("bot") && Hp(e) > 0 && Clear(e.transform.position - shot, e.transform.position, Of<EnemyMove>(e).entityId));
		Player.transform.position = bot.transform.position - shot;
		Push(Game.arrowJoy, 1, 0, 5);
		Assert.True(Boot.Until(() => Hp(bot) < 125, 3), "the shot bot's HP from the server");
	}

	[Fact]
	public void OnlineLeaderboardShowsTheServersRanking()
	{
		Online("Robin");
		JsonArray ranking = null;
		Assert.True(Boot.Until(() =>
		{
			// The ranking is fetched anew on each poll, and nicknames are URL-decoded before being
			// compared with the rows.
			ranking = Peer.Post(new { type = NetConfig.RankingKey, roomId = 1 }).AsArray();
			// the rows show once the first ranking reply is in
			return Enumerable.Range(0, 5).All(i => Boot.Find("rank" + (i + 1)) && Row(i + 1)[1] == WebUtility.UrlDecode((string)ranking[i]["nick"]) && Row(i + 1)[2] == ranking[i]["score"].ToString());
		}, 3));
		Assert.Equal("Robin", Row(6)[1]);
	}

	[Fact]
	public void AHeroTheServerReportsDeadGetsTheDeathAndGameOver()
	{
		Online("Robin", true);
		using (Peer killer = new Peer("Sheriff"))
		{
			// The killer reports a hurt of −1000 against this client's hero.
			killer.Up(0, 0, Net.entityId, -1000);
			Assert.True(Boot.Until(() => Of<PlayerEvent>(Player).getIsDead(), 3));
		}
		EngineHost.RunFrames(100);
		Assert.NotNull(Boot.Find("GameOverPanel(Clone)"));
		// The game-over panel shows the online multiplier from AgeManager.
		Assert.Equal("X" + Singleton<AgeManager>.Instance.onNetTimes, Text("online"));
	}

	[Fact]
	public void AClosedSocketReconnectsWithTheLoadingPanelAndTimesOutToTheStartMenu()
	{
		using (Relay relay = new Relay())
		{
			Online("Robin", true, relay.Address);
			// After the drop, the game's reconnect attempts reach the Relay but are never
			// forwarded.
			relay.Drop();
			Assert.True(Boot.Until(() => Singleton<NetReConnection>.Instance.isReconneting, 3));
			Assert.NotNull(UIManager.loadObject);
			EngineHost.RunFrames(480);
			// Still reconnecting after 480 frames, but back on the start menu 40 frames later, so
			// the reconnect timeout falls between those two counts.
			Assert.Equal(GameState.E_Game_Reconnecting, Net.gameState);
			EngineHost.RunFrames(40);
			Assert.NotNull(Boot.Find("LoginPanel(Clone)"));
			Assert.False(UIManager.loadObject);
			Assert.False(Player);
		}
	}

	[Fact]
	public void PauseAndResumeCloseAndReopenTheSocketWithoutReconnecting()
	{
		Online("Robin", true);
		EngineHost.ApplicationPause(true);
		Assert.True(Boot.Until(() => Singleton<NetManager>.Instance.netState == NetState.E_Connent_Close, 3));
		// The condition is never true, so this call only lets time pass.
		Boot.Until(() => false, 0.3);
		Assert.False(Singleton<NetReConnection>.Instance.isReconneting);
		EngineHost.ApplicationPause(false);
		// Clearing myHero means only a snapshot arriving after the resume can satisfy the next
		// wait.
		Net.myHero = null;
		Assert.True(Boot.Until(() => Net.myHero != null, 3));
		Assert.Equal(NetState.E_Connent_Success, Singleton<NetManager>.Instance.netState);
		Assert.Equal(GameState.E_Game_In_Game, Net.gameState);
		Assert.False(Singleton<NetReConnection>.Instance.isReconneting);
		Assert.False(UIManager.loadObject);
	}

	[Fact]
	public void TwoPlayersShareTheRoomAndTakeEachOthersDamage()
	{
		Online("Robin", true);
		using (Peer marian = new Peer("Marian"))
		{
			// Robin stands where his shot at Marian passes no other hero.
			Vector3 shot = new Vector3(4, 0, 0);
			// Scans a 9×9 grid from −20 to 20 in steps of 5 (i = 10 gives x = −15, z = −15) for
			// the first spot from which the shot to the second player is clear.
			Player.transform.position = Enumerable.Range(0, 81).Select(i => new Vector3(i % 9 * 5 - 20, Player.transform.position.y, i / 9 * 5 - 20))
				.First(q => Clear(q, q + shot, marian.Eid));
			Vector3 at = Player.transform.position + shot;
			// Peer positions are sent in hundredths of a unit.
			marian.Up((int)(at.x * 100), (int)(at.z * 100));
			Assert.True(Boot.Until(() => Enemy(marian.Eid) && (Enemy(marian.Eid).transform.position - at).magnitude < 0.5f, 3), "Marian seen where she went");
			Assert.True(Boot.Until(() => marian.Sees(Net.entityId, "Robin"), 3), "Robin seen by Marian");
			marian.Up((int)(at.x * 100), (int)(at.z * 100), Net.entityId, -30);
			// A −30 report against this client's hero leaves 95, which is 125 − 30.
			Assert.True(Boot.Until(() => Hp(Player) == 95, 3), "Marian's damage taken");
			// a hero that has just come in can't be hurt for 5 s
			Assert.True(Boot.Until(() => !Of<PlayerEvent>(Enemy(marian.Eid)).getIsWudi(), 6));
			Push(Game.arrowJoy, 1, 0, 5);
			Assert.True(Boot.Until(() => marian.Hp() < 125, 3), "Robin's damage taken");
		}
	}

	[Fact]
	public void ASnapshotWithAnotherErrorCodeReturnsToTheStartMenu()
	{
		Online("Robin");
		// Stopping the native loop here keeps real snapshots from replacing the hand-made one set
		// next.
		Dispose();
		byte[] bytes = Encoding.UTF8.GetBytes("Da{\"code\":5,\"content\":\"room closed\",\"time\":1}");
		Net.netData = new NetData { _isSuccess = true, _byte = bytes, _byteLen = bytes.Length };
		EngineHost.RunFrames(2);
		Assert.NotNull(Boot.Find("LoginPanel(Clone)"));
		Assert.False(Player);
	}

	[Fact]
	public void ASnapshotBecomesHeroesAndFoodWithItsCode()
	{
		Boot.Start();
		string hero = "{\"eid\":7,\"hattr\":{\"hp\":80.5,\"uid\":3,\"name\":\"Little+John\",\"lev\":2,\"exp\":4,\"max\":125,\"move\":1,\"etime\":5},\"loc\":{\"x\":150,\"y\":-250}}";
		// Entity keys are type.eid, and positions are in hundredths: x 150 becomes 1.5 and y −250
		// becomes −2.5. The "+" in the name becomes a space.
		byte[] bytes = Encoding.UTF8.GetBytes("Da{\"code\":0,\"content\":\"\",\"time\":123456789012,\"entities\":{\"1.7\":" + hero
			+ ",\"2.9\":{\"eid\":9,\"pattr\":{\"type\":2},\"loc\":{\"x\":-100,\"y\":300}}}}");
		HerosList list = NetByteClassData.getHerosListNew(bytes, bytes.Length);
		Assert.Equal(0, list.codeData.code);
		SocketHeroData h = list.heros.Single();
		Assert.Equal((7L, 3, "Little John", 80.5f, 2, 1.5f, -2.5f), (h.entityId, h.userId, h.nickName, h.hp, h.level, h.point.x, h.point.y));
		Obj food = list.objs.Single();
		Assert.Equal((9, 2, -1f, 3f), (food.id, food.type, food.x, food.y));
		// serverTime is taken from the snapshot's time within 1000.
		Assert.InRange(Net.serverTime - 123456789012, 0, 1000);
		bytes = Encoding.UTF8.GetBytes("Da{\"code\":11,\"content\":\"dead\",\"time\":1}");
		list = NetByteClassData.getHerosListNew(bytes, bytes.Length);
		// A code-11 snapshot still parses, carrying its code and content but no heroes.
		Assert.Equal((11, "dead", 0), (list.codeData.code, list.codeData.content, list.heros.Count));
	}

	/// <summary>A second player as a raw client of the server: registered, paired and on the room's socket.</summary>
	class Peer : IDisposable
	{
		/// <summary>
		/// One HttpClient is shared by all peers and by the ranking polls.
		/// </summary>
		static HttpClient http = new HttpClient();
		ClientWebSocket ws = new ClientWebSocket();
		/// <summary>
		/// Holds the latest snapshot text; the receive loop overwrites it and Hero parses it on
		/// demand.
		/// </summary>
		string last;
		public long Eid;

		public static JsonNode Post(object body)
		{
			// Every request carries the protocol version and checkout. The call blocks on the
			// reply and returns its data node.
			JsonObject json = JsonSerializer.SerializeToNode(body).AsObject();
			json["pv"] = NetConfig.ProtocolVer;
			json["checkout"] = NetConfig.checkout;
			string reply = http.PostAsync(NetConfig.HttpUrl, new StringContent(json.ToJsonString())).Result.Content.ReadAsStringAsync().Result;
			return JsonNode.Parse(reply)["data"];
		}

		public Peer(string nick)
		{
			int uid = (int)Post(new { type = NetConfig.RegisterKey, nick })["uid"];
			JsonNode pair = Post(new { type = NetConfig.PairKey, uid, nick, skin = 2, arena = 0 });
			// The pairing reply lists every entity in the room, and the peer's own is the one
			// whose hattr uid matches.
			Eid = (long)pair["entities"].AsObject().Select(e => e.Value).First(e => e["hattr"] != null && (int)e["hattr"]["uid"] == uid)["eid"];
			// The socket path holds room 1 and the peer's entity id.
			ws.ConnectAsync(new Uri(NetConfig.SocketUrl + "/1/" + Eid), CancellationToken.None).Wait();
			Task.Run(async () =>
			{
				byte[] buf = new byte[1 << 20];
				while (ws.State == WebSocketState.Open)
				{
					int n = 0;
					WebSocketReceiveResult r;
					// Appends frames into the 1 MiB buffer until the message ends, so a long
					// snapshot arrives whole.
					do { r = await ws.ReceiveAsync(new ArraySegment<byte>(buf, n, buf.Length - n), CancellationToken.None); n += r.Count; }
					while (!r.EndOfMessage);
					// Drops the two-byte prefix that comes before the JSON.
					last = Encoding.UTF8.GetString(buf, 2, n - 2);
				}
			});
		}

		JsonNode Hero(long eid) { return last == null ? null : JsonNode.Parse(last)["entities"]?["1." + eid]; }
		public bool Sees(long eid, string nick) { return (string)Hero(eid)?["hattr"]["name"] == nick; }
		/// <summary>
		/// Reports 125 until a snapshot includes the peer's own hero.
		/// </summary>
		public float Hp() { return Hero(Eid) == null ? 125 : (float)Hero(Eid)["hattr"]["hp"]; }

		public void Up(int x, int y, long enemyId = 0, double enemyHurt = 0)
		{
			// Every field is zero apart from the position and the optional hurt against enemyId.
			string up = JsonSerializer.Serialize(new { type = NetConfig.UpMoveDataKey, eid = Eid, x, y, move = 0, mx = 0.0, my = 0.0, time = 0, learn = 0,
				myHurt = 0.0, enemyHurt, enemyId, eatId = 0, eatType = 0 });
			ws.SendAsync(Encoding.UTF8.GetBytes(up), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
		}

		public void Dispose() { ws.Abort(); }
	}

	/// <summary>A TCP relay between the game's socket and the server; Drop closes the link and then holds new
	/// connections unanswered, as a network that went away.</summary>
	class Relay : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which Address then reports.
		/// </summary>
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		System.Collections.Concurrent.ConcurrentBag<TcpClient> links = new System.Collections.Concurrent.ConcurrentBag<TcpClient>();
		volatile bool dropped;
		public string Address;

		public Relay()
		{
			listener.Start();
			Address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			// Server is read on the test's thread, so a missing variable fails the test rather
			// than the background task.
			string server = Server;
			Task.Run(async () =>
			{
				while (true)
				{
					TcpClient game = await listener.AcceptTcpClientAsync();
					links.Add(game);
					// After a drop, accepted connections are kept open but get no upstream link,
					// so the game's reconnect waits unanswered.
					if (dropped)
						continue;
					TcpClient up = new TcpClient();
					await up.ConnectAsync(server.Split(':')[0], int.Parse(server.Split(':')[1]));
					links.Add(up);
					Pipe(game, up);
					Pipe(up, game);
				}
			});
		}

		/// <summary>Copies one way; the end of one side closes the other.</summary>
		static async void Pipe(TcpClient from, TcpClient to)
		{
			// Errors from a closed socket are ignored. Closing the other client also ends the pipe
			// running in the opposite direction.
			try { await from.GetStream().CopyToAsync(to.GetStream()); }
			catch (Exception) { }
			to.Close();
		}

		public void Drop()
		{
			dropped = true;
			foreach (TcpClient c in links)
				c.Close();
		}

		public void Dispose()
		{
			listener.Stop();
			foreach (TcpClient c in links)
				c.Close();
		}
	}
}
