// Stand-in for the game's server: the one match room every player is paired into, with a few idle
// bot heroes and food (no spikes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text.Json.Nodes;

public class Hero
{
	public long Eid, ETime, SkillTime, LastHit, DeadAt, Left;
	public int Uid, Skin, Lev = 1, X, Y, Move, Fight, TopFight, Score;
	public float Hp = 125, Max = 125, Exp;
	public double Mx, My;
	public string Nick;
	public List<int> Skills = new List<int>();
	public WebSocket Ws;
	public bool Bot;
}

public class Match
{
	public const int RoomId = 1, Bots = 4, Foods = 60;
	public Dictionary<long, Hero> Heroes = new Dictionary<long, Hero>();
	public Dictionary<int, (int type, int x, int y)> Food = new Dictionary<int, (int, int, int)>();
	private long createTime = Now();
	private int nextUid = 1000, nextFood = 1;
	private long nextEid = 1;
	private Random random = new Random();

	public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

	public Match()
	{
		Tick();
	}

	// positions are world units x100, inside the 60 x 60 map
	private int Coord() => random.Next(-2800, 2801);

	private Hero AddHero(int uid, string nick, int skin)
	{
		var h = new Hero { Eid = nextEid++, Uid = uid, Nick = nick, Skin = skin, X = Coord(), Y = Coord() };
		Heroes[h.Eid] = h;
		return h;
	}

	private void AddFood() => Food[nextFood++] = (random.Next(5) == 0 ? 2 : 1, Coord(), Coord());

	public int Register() => nextUid++;

	public object Pair(int uid, string nick, int skin)
	{
		Hero h = AddHero(uid, nick, skin);
		h.ETime = Now();
		h.Left = Now(); // removed if it never connects
		return new
		{
			entities = Entities(),
			enterRoomTime = Now(),
			room = new { roomId = RoomId, state = 1, aliveNumber = Heroes.Values.Count(x => x.Hp > 0), level = 1, number = Heroes.Count, createTime, beginTime = createTime, roomMap = 1 },
		};
	}

	public object Ranking()
	{
		int rank = 0;
		return Heroes.Values.Where(h => h.Hp > 0).OrderByDescending(h => h.Score)
			.Select(h => new { eid = h.Eid, rank = ++rank, nick = WebUtility.UrlEncode(h.Nick), score = h.Score }).ToList();
	}

	public Dictionary<string, object> Entities()
	{
		var e = new Dictionary<string, object>();
		foreach (Hero h in Heroes.Values)
		{
			e["1." + h.Eid] = new
			{
				eid = h.Eid,
				hattr = new
				{
					hp = h.Hp, uid = h.Uid, name = WebUtility.UrlEncode(h.Nick), lev = h.Lev, exp = h.Exp, max = h.Max, move = h.Move,
					etime = h.ETime, fight = h.Fight, topFight = h.TopFight, skinId = h.Skin, skills = h.Skills,
					skill = new { mx = h.Mx, my = h.My, time = h.SkillTime },
				},
				loc = new { x = h.X, y = h.Y },
			};
		}
		foreach (var f in Food)
			e["2." + f.Key] = new { eid = f.Key, pattr = new { type = f.Value.type }, loc = new { x = f.Value.x, y = f.Value.y } };
		return e;
	}

	// Drops heroes dead for 2 s or gone for 15 s, and keeps the bots and the food topped up.
	public void Tick()
	{
		long now = Now();
		foreach (Hero h in Heroes.Values.Where(h => (h.DeadAt > 0 && now - h.DeadAt > 2000) || (h.Left > 0 && now - h.Left > 15000)).ToList())
			Heroes.Remove(h.Eid);
		for (int i = Heroes.Values.Count(h => h.Bot); i < Bots; i++)
			AddHero(0, "bot" + nextEid, 1 + i).Bot = true;
		while (Food.Count < Foods)
			AddFood();
	}

	// One up message from a hero's client.
	public void Up(Hero h, JsonNode m)
	{
		if (h.Hp <= 0)
			return;
		h.X = (int)m["x"];
		h.Y = (int)m["y"];
		h.Move = (int)m["move"];
		h.Mx = (double)m["mx"];
		h.My = (double)m["my"];
		if ((long)m["time"] != 0)
			h.SkillTime = (long)m["time"];
		int learn = (int)m["learn"];
		if (learn > 0 && !h.Skills.Contains(learn))
			h.Skills.Add(learn);
		int eatType = (int)m["eatType"];
		if (eatType != 0 && Food.Remove((int)m["eatId"]))
		{
			if (eatType == 1)
			{
				h.Exp += 2;
				h.Score += 10;
				while (h.Exp >= h.Lev * 10 && h.Lev < 25)
				{
					h.Exp -= h.Lev * 10;
					h.Lev++;
				}
			}
			else
				h.Hp = Math.Min(h.Max, h.Hp + 20);
		}
		Hurt(h, (float)(double)m["myHurt"]);
		// The attacker's client reports the damage it dealt; the target takes it.
		if (Heroes.TryGetValue((long)m["enemyId"], out Hero target) && target != h && target.Hp > 0)
		{
			target.LastHit = h.Eid;
			Hurt(target, (float)(double)m["enemyHurt"]);
		}
	}

	private void Hurt(Hero h, float change)
	{
		h.Hp = Math.Clamp(h.Hp + change, 0, h.Max);
		if (h.Hp > 0)
			return;
		h.DeadAt = Now();
		if (Heroes.TryGetValue(h.LastHit, out Hero killer) && killer != h)
		{
			killer.Fight++;
			if (h.Score > killer.Score)
				killer.TopFight++;
			killer.Score += 100;
		}
	}
}
