/*
 * Converts a server snapshot, parsed with LitJson, into game objects. getHerosList walks the
 * entities map and passes each entry to getHero, getObj or getSpike according to the type prefix
 * of its key. getHero in turn uses getBuffs, getBabys, getSkill and getPoint for the nested parts.
 * Hero, food and baby coordinates arrive multiplied by 100 and are divided back. Besides returning
 * a HerosList, it writes serverArgs and isInitFood into the TempNetData singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Web;

public class NetClassData
{
    //建立连接包
    public static HerosList getHerosList(JsonData data)
    {
        // All three lists are assigned even when the entities map is missing, so callers get empty
        // lists rather than null.
        HerosList list = new HerosList();
        List<SocketHeroData> myHeros = new List<SocketHeroData>();
        List<Obj> objs = new List<Obj>();
        List<Spike> spikes = new List<Spike>();
        if (data.ContainsKey("entities"))
        {
            JsonData entitiesJD = data["entities"];
            ICollection<string> keys = entitiesJD.Keys;
            foreach (string key in keys)
            {
                JsonData entityJd = entitiesJD[key];
                // Entity keys have the form type.id, and only the first part is read: it is parsed
                // as an int and cast to EntityType, so a key "1.305" yields type 1. Types other
                // than hero, food and spike are skipped. A key without a numeric prefix makes
                // int.Parse throw.
                string[] mKeys = key.Split('.');
                EntityType entityType = (EntityType)int.Parse(mKeys[0]);
                if (entityType == EntityType.E_Entity_Hero)
                {
                    SocketHeroData myHero = getHero(entityJd);
                    myHeros.Add(myHero);
                }
                else if(entityType == EntityType.E_Entity_Food)
                {
                    // While GameValues.isUpdateNetFood is false, food entries are dropped without
                    // being parsed.
                    if (Singleton<GameValues>.Instance.isUpdateNetFood)
                    {
                        Obj obj = getObj(entityJd);
                        objs.Add(obj);
                    }
                }else if(entityType == EntityType.E_Entity_Spike)
                {
                    Spike spike = getSpike(entityJd);
                    spikes.Add(spike);
                }
            }
        }

        list.heros = myHeros;
        list.objs = objs;
        list.spikes = spikes;

        if (data.ContainsKey("enterRoomTime"))
        {
            list.enterRoomTime = long.Parse(data["enterRoomTime"].ToString());
        }

        if (data.ContainsKey("serverArgs"))
        {
            Singleton<TempNetData>.Instance.serverArgs = data["serverArgs"].ToString();
            Debugger.Log("TempNetData.Instance.serverArgs = " + Singleton<TempNetData>.Instance.serverArgs);
        }

        // With no room object, list.room is still a new Room whose fields keep their defaults.
        // Once room is present, all eight keys below are read unconditionally.
        Room room = new Room();
        if (data.ContainsKey("room"))
        {
            JsonData roomJd = data["room"];
            room.roomId = (int)roomJd["roomId"];
            room.state = (int)roomJd["state"];
            room.aliveNumber = (int)roomJd["aliveNumber"];
            room.level = (int)roomJd["level"];
            room.number = (int)roomJd["number"];
            room.createTime = long.Parse(roomJd["createTime"].ToString());
            room.beginTime = long.Parse(roomJd["beginTime"].ToString());
            room.roomMap = (int)roomJd["roomMap"];
        }

        list.room = room;

        // After every call isInitFood ends up true, whatever its earlier value.
        if (!Singleton<TempNetData>.Instance.isInitFood)
        {
            Singleton<TempNetData>.Instance.isInitFood = true;
        }

        return list;
    }
    public static SocketHeroData getHero(JsonData heroJD)
    {
        SocketHeroData mHero = new SocketHeroData();
        // eid, hattr, loc and the scalar attributes are required. fight, topFight, skinId, buffs,
        // babies, skill and skills are read only when present; otherwise those fields keep their
        // defaults.
        mHero.entityId = long.Parse(heroJD["eid"].ToString());
        JsonData hattr = heroJD["hattr"];
        mHero.hp = float.Parse(hattr["hp"].ToString());
        mHero.userId = int.Parse(hattr["uid"].ToString());
        // The name arrives URL-encoded and is decoded here, so %20 or + becomes a space.
        mHero.nickName = HttpUtility.UrlDecode((string)hattr["name"]);
        mHero.level = (int)hattr["lev"];
        mHero.exp = float.Parse(hattr["exp"].ToString());
        mHero.hpMax = float.Parse(hattr["max"].ToString());
        mHero.moving = (int)hattr["move"];
        mHero.eTime = long.Parse(hattr["etime"].ToString());
        if (hattr.ContainsKey("fight"))
        {
            mHero.fightNum = int.Parse(hattr["fight"].ToString());
        }
        if (hattr.ContainsKey("topFight"))
        {
            mHero.topFightNum = int.Parse(hattr["topFight"].ToString());
        }
        if (hattr.ContainsKey("skinId"))
        {
            mHero.skinId = int.Parse(hattr["skinId"].ToString());
        }
        if (hattr.ContainsKey("buffs"))
        {
            mHero.buffs = getBuffs(hattr["buffs"]);
        }
        if (hattr.ContainsKey("babies"))
        {
            // The hero's entityId is passed down so that each baby records it as topEntityId.
            mHero.babys = getBabys(hattr["babies"], mHero.entityId);
        }
        //location
        Point point = new Point();
        // Server coordinates are in hundredths, so an x of 1250 becomes 12.5.
        point.x = float.Parse(heroJD["loc"]["x"].ToString()) / 100f;
        point.y = float.Parse(heroJD["loc"]["y"].ToString()) / 100f;
        mHero.point = point;
        //skill
        if (hattr.ContainsKey("skill"))
        {
            mHero.skill = getSkill(hattr["skill"]);
        }
        if (hattr.ContainsKey("skills"))
        {
            // The skills array is turned back into JSON text so that JsonMapper can build a
            // List<int> from it.
            mHero.skillList = JsonMapper.ToObject<List<int>>(hattr["skills"].ToJson());
        }
        return mHero;
    }

    public static Point getPoint(JsonData pointJD,JsonData vectorJD)
    {
        Point point = new Point();
        // Position and velocity are both divided by 100, so a vx of 300 gives 3.
        point.x = float.Parse(pointJD["x"].ToString()) / 100f;
        point.y = float.Parse(pointJD["y"].ToString()) / 100f;
        point.vx = float.Parse(vectorJD["vx"].ToString()) / 100f;
        point.vy = float.Parse(vectorJD["vy"].ToString()) / 100f;
        return point;
    }

    //skill
    public static Skill getSkill(JsonData skillJD)
    {
        Skill skill = new Skill();
        // Unlike the location fields, mx and my are taken without dividing by 100.
        skill.moveX = float.Parse(skillJD["mx"].ToString());
        skill.moveY = float.Parse(skillJD["my"].ToString());
        skill.skillTime = long.Parse(skillJD["time"].ToString());
        return skill;
    }

    public static Obj getObj(JsonData objJD)
    {
        Obj obj = new Obj();
        obj.id = (int)objJD["eid"];
        // The food's kind comes from pattr.type.
        obj.type = (int)objJD["pattr"]["type"];
        obj.x = float.Parse(objJD["loc"]["x"].ToString()) / 100f;
        obj.y = float.Parse(objJD["loc"]["y"].ToString()) / 100f;
        return obj;
    }

    //获取baby
    public static List<Baby> getBabys(JsonData babysJD,long parentId)
    {
        List<Baby> mBabys = new List<Baby>();
        // A babies value that is not an array gives an empty list instead of an error. Each
        // element must carry att (with angle, time and sid), loc, vector and eid.
        if (babysJD.IsArray)
        {
            int arrayLen = babysJD.Count;
            for (int i = 0; i < arrayLen; i++)
            {
                Baby baby = new Baby();
                JsonData babyJD = babysJD[i];
                Atk atk = new Atk();
                atk.angle = float.Parse(babyJD["att"]["angle"].ToString());
                atk.atkTime = long.Parse(babyJD["att"]["time"].ToString());
                baby.atk = atk;
                baby.point = getPoint(babyJD["loc"], babyJD["vector"]);
                // Baby ids are cast to int, while the parent id passed in stays a long.
                baby.entityId = (int)babyJD["eid"];
                baby.topEntityId = parentId;
                baby.skillId = (int)babyJD["att"]["sid"];
                mBabys.Add(baby);
            }
        }
        return mBabys;
    }

    public static Spike getSpike(JsonData spikeJD)
    {
        Spike spike = new Spike();
        spike.entityId = (int)spikeJD["eid"];
        spike.topEntityId = (int)spikeJD["tid"];
        spike.x = float.Parse(spikeJD["loc"]["x"].ToString());
        spike.y = float.Parse(spikeJD["loc"]["y"].ToString());
        // The spike's type comes from pub.sid, and hit stays 0 unless pub carries a hit value.
        spike.type = (int)spikeJD["pub"]["sid"];
        spike.hit = 0;
        if (spikeJD["pub"].ContainsKey("hit"))
        {
            spike.hit = (long)spikeJD["pub"]["hit"];
        }
        return spike;
    }

    //获取buff
    public static List<Buff> getBuffs(JsonData buffsJD)
    {
        List<Buff> mBuffs = new List<Buff>();
        // Input that is not an array gives an empty list. Each element must have both sid and
        // time.
        if (buffsJD.IsArray)
        {
            int arrayLen = buffsJD.Count;
            for (int i = 0; i < arrayLen; i++)
            {
                Buff buff = new Buff();
                JsonData buffJD = buffsJD[i];
                buff.skillId = (int)buffJD["sid"];
                buff.time = long.Parse(buffJD["time"].ToString());
                mBuffs.Add(buff);
            }
        }
        return mBuffs;
    }
}
