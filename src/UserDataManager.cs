/*
 * Stores player settings and progress in PlayerPrefs under fixed string keys, and each getter
 * supplies a default when its key is absent. Best-score setters only ever raise the stored value,
 * and collection entries bump a separate counter only the first time. Arena progress lives in one
 * UserArenaData object held in arenaData and saved as JSON. OnStart must run before any arena
 * unlock method, since those dereference arenaData.
 */
using System;
using UnityEngine;
using LitJson;

public class UserDataManager : Singleton<UserDataManager>
{
    public UserArenaData arenaData = null;
    public void OnStart()
    {

        // Loads saved arena data, or builds and saves the default set on first run.
        arenaData = GetArenaData();
    }
    public bool getIsFirstGame()
    {
        // guide stays 0 until setIsFirstGame writes 1.
        return PlayerPrefs.GetInt("guide", 0) == 0;
    }
    
    public void setIsFirstGame()
    {
        PlayerPrefs.SetInt("guide", 1);
    }
    
    public void setNickName(string name)
    {
        PlayerPrefs.SetString("nickname", name);

    }
    
    
    public string getNickName()
    {
        return PlayerPrefs.GetString("nickname", string.Empty);
        
    }
    public int getUserId()
    {
        // -1 means no id has been stored.
        return PlayerPrefs.GetInt("userId", -1);
    }
    
    public void setUserId(int userId)
    {
        PlayerPrefs.SetInt("userId", userId);
    }
    
    
    public void setOnline(bool _online)
    {
        PlayerPrefs.SetInt("online", _online ? 1 : 0);
    }
    
    public bool getOnline()
    {
        // Defaults to online when never set.
        return PlayerPrefs.GetInt("online", 1) == 1;
    }
    
    public void setFistActivateDate(int date)
    {
        PlayerPrefs.SetInt("FistActivateDate", date);
    }
    
    public int getFistActivateDate()
    {
        return PlayerPrefs.GetInt("FistActivateDate", 0);
    }
    
    public void setArena20161115(int date)
    {
        // Fires once: only while arenanewgamer still holds 0 and date is below the constant in the
        // check. It then stores date, so later calls skip.
        if (getArena20161115() == 0&&date<20161122)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.ARENANEWGAMER, date.ToString());
            PlayerPrefs.SetInt("arenanewgamer", date);
        }
    }

    public int getArena20161115()
    {
        return PlayerPrefs.GetInt("arenanewgamer", 0);
    }

    public void setArena20161115Report(EArenaType type)
    {
        // One flag per arena type, keyed by the type's integer appended to the name.
        PlayerPrefs.SetInt("arenanewgamerReport" + (int)type, 1);
    }
    
    public bool getArena20161115Report(EArenaType type)
    {
        return PlayerPrefs.GetInt("arenanewgamerReport" + (int)type, 0) != 0;
    }
    
    public void setIsUploadingFistDayBestScore(bool upload)
    {
        PlayerPrefs.SetInt("isUploadingFistDayBestScore", upload ? 1 : 0);
    }
    public bool getIsUploadingFistDayBestScore()
    {
        // Defaults to true when never set.
        return PlayerPrefs.GetInt("isUploadingFistDayBestScore", 1) == 1;
    }

    public void setAIBestScore(int aiBestScore)
    {
        int fistScore = getAIBestScore();
        // Only a higher score is written; an equal or lower one leaves the record unchanged.
        if (fistScore < aiBestScore)
        {
            PlayerPrefs.SetInt("AIBestScore", aiBestScore);
        }
    }

    public int getAIBestScore()
    {
        return PlayerPrefs.GetInt("AIBestScore", 0);
    }

    public void setBattleBestScore(int battleBestScore)
    {
        int fistScore = getBattleBestScore();
        if (fistScore < battleBestScore)
        {
            PlayerPrefs.SetInt("BattleBestScore", battleBestScore);
        }
    }

    public void settotalStartUpGame(int num)
    {
        PlayerPrefs.SetInt("totalStartUpgame", num);

    }

    public int getTotalStartUpGame()
    {
        return PlayerPrefs.GetInt("totalStartUpgame", 0);

    }
    
    public int getBattleBestScore()
    {
        return PlayerPrefs.GetInt("BattleBestScore", 0);
    }

    public void setBestScore(int score)
    {
        int best = getBestScore();
        if (best < score)
        {
            PlayerPrefs.SetInt("bestScore", score);
        }

    }
    
    public int getBestScore()
    {
        return PlayerPrefs.GetInt("bestScore", 0);
        
    }

    public void setFinalScore(int score)
    {
        // Unlike the best-score setters, this always overwrites.
        PlayerPrefs.SetInt("finalScore", score);
    }

    public int getFinalScore()
    {
        return PlayerPrefs.GetInt("finalScore", 0);
    }

    public bool getIsCollect(int index)
    {
        // Each collected index has its own pokedex key holding 1.
        string str = "pokedex" + index;
        return PlayerPrefs.GetInt(str, 0) == 1;

    }


    public void setNewCollect(int index)
    {
        string str = "pokedex" + index;
        bool isCollect = getIsCollect(index);
        // Checking first keeps collectNumber from counting the same index twice.
        if (isCollect == false)
        {
            PlayerPrefs.SetInt(str, 1);
            addCollectNumber();
        }
        
    }

    void addCollectNumber()
    {

        int number = getCollectNumber();
        number++;
        PlayerPrefs.SetInt("collectNumber", number);
    }


   int getCollectNumber()
    {

        return PlayerPrefs.GetInt("collectNumber", 0);
    }

    public int getCollectPercent()
    {

        // Counts indices 1 through the size of m_skillContent, so index 0 is never checked.
        int maxNumber = Singleton<SkillManager>.Instance.m_skillContent.Count;
        int number = 0;
        for(int i=1;i<=maxNumber;i++)
        {
            if(getIsCollect(i))
            {
                number ++;
            }
        }

        // Integer percent, truncated: 3 of 7 gives 300 / 7 = 42. An empty m_skillContent makes
        // maxNumber 0, and the division throws.
        return number*100/maxNumber;


    }
   


    public bool getTesting()
    {
        // With no stored value, the default comes from GameValues.isTestPlayer.
        return PlayerPrefs.GetInt("test", Singleton<GameValues>.Instance.isTestPlayer ? 1 : 0) == 1;
    }

    public void setTesting(bool test)
    {
        PlayerPrefs.SetInt("test", test ? 1 : 0);
    }

    public void setSkinId(int skinId)
    {
        PlayerPrefs.SetInt("skinId", skinId);
    }

    public int getSkinId()
    {
        // Skin 1 is the default.
        return PlayerPrefs.GetInt("skinId", 1);
    }

    public void setUnlockSkinId(int skinId, bool isUnlock)
    {
        PlayerPrefs.SetInt("skinIdlock" + skinId, isUnlock ? 1 : 0);

    }

    public bool getIsUnlockSkinId(int skinId)
    {
        // Skins count as locked until set.
        return PlayerPrefs.GetInt("skinIdlock" + skinId, 0) == 1 ? true : false;

    }

    public void setIsNewSkinUnlock(bool isNewSkinUnlock)
    {
        PlayerPrefs.SetInt("newSkinUnlock", isNewSkinUnlock ? 1 : 0);
    }


    public bool getIsNewSkinUnlock()
    {
        return PlayerPrefs.GetInt("newSkinUnlock", 0) == 1 ? true : false;
    }

    // Arena related

    public EArenaType getArenaType()
    {
        // Stored as the enum's integer, with eLow when absent.
        return (EArenaType)PlayerPrefs.GetInt("arenatype", (int)EArenaType.eLow);
    }

    public void setArenaType(EArenaType type)
    {
        PlayerPrefs.SetInt("arenatype", (int)type);
    }

    /// <summary>
    /// Gets the arena unlock.
    /// </summary>
    /// <returns><c>true</c>, if arena unlock was gotten, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool getArenaUnlock(EArenaType type)
    {
        // Indexes arenaList by the enum value, so arenaData must be loaded and the type must fall
        // below MAXARENANUMBER.
        return arenaData.arenaList[(int)type].unlock;

    }

    public void setArenaUnlock(EArenaType type)
    {
        // heighFirstUnlock goes from 0 to 1 only on the first unlock of eHeigh; repeat unlocks
        // leave it alone.
        if (type == EArenaType.eHeigh && (!arenaData.arenaList [(int)type].unlock))
        {

            arenaData.heighFirstUnlock = 1;
        }
        arenaData.arenaList [(int)type].unlock = true;
        // Each unlock is saved immediately.
        SaveArenaData();
    }

    public bool getArenaHeighFirstUnlock()
    {
        return arenaData.heighFirstUnlock == 1;
    }

    public void setArenaHeighFirstUnlock()
    {

        // Moving 1 to 2 makes getArenaHeighFirstUnlock false. getShowHeighGuide is therefore true
        // only between the first eHeigh unlock and this call.
        arenaData.heighFirstUnlock++;
        SaveArenaData();
    }

    public bool getShowHeighGuide()
    {
        return getArenaUnlock(EArenaType.eHeigh) && getArenaHeighFirstUnlock();

    }

    /// <summary>
    /// Arena user data
    /// </summary>
    /// <returns>The arena data.</returns>
    public UserArenaData GetArenaData()
    {

        string jsonLoad = PlayerPrefs.GetString(ConstData.ARENADATA, string.Empty);
        // An empty string means no save exists yet.
        if (jsonLoad == string.Empty)
        {
            UserArenaData useradata = new UserArenaData();
            useradata.arenaList = new UserArenaOne[ConstData.MAXARENANUMBER];
            for (int i = 0; i < ConstData.MAXARENANUMBER; i++)
            {
                useradata.arenaList[i] = new UserArenaOne();
            }
            // Only eLow starts unlocked; every other entry keeps default field values.
            useradata.arenaList[(int)EArenaType.eLow].unlock = true;
            useradata.heighFirstUnlock = 0;
            // Assigned before saving, because SaveArenaData returns without writing while
            // arenaData is null.
            arenaData = useradata;
            SaveArenaData();
            return useradata;
        }

        // A stored value is deserialized and returned without being assigned to arenaData; OnStart
        // makes that assignment.
        return JsonMapper.ToObject<UserArenaData>(jsonLoad);


    }

    public void SaveArenaData()
    {
        if (arenaData == null)
        {
            return;
        }


        string json = JsonMapper.ToJson(arenaData);
        PlayerPrefs.SetString(ConstData.ARENADATA, json);
    }



    public void SetLanguage(SystemLanguage type)
    {

        PlayerPrefs.SetInt(ConstData.LANGUAGE, (int)type);
    }
    public int GetLanguage()
    {
        // 0 is returned when no language was stored.
        return PlayerPrefs.GetInt(ConstData.LANGUAGE, 0);

    }
}
/// <summary>
/// Const and data define,if you need to save data to xml,or to json,or wherever ,here are data models
/// </summary>
public class ConstData
{
    /// <summary>
    /// PlayerPrefs key for the arena JSON.
    /// </summary>
    public static string ARENADATA = "ARENADATA";

    public static string LANGUAGE = "LANGUAGE";
    /// <summary>
    /// Length of the arenaList array built for a new save.
    /// </summary>
    public static int MAXARENANUMBER = 20;

}

/// <summary>
/// Shape written to JSON by SaveArenaData and read back by GetArenaData.
/// </summary>
public class UserArenaData
{
    public UserArenaOne[] arenaList;

    public int heighFirstUnlock;
  
}

/// <summary>
/// Per-arena record stored in arenaList at its EArenaType index; this manager reads and writes only
/// unlock.
/// </summary>
public class UserArenaOne
{
    public bool unlock;
    public int maxonlineScore;
    public int maxofflineScore;

    public int killonline;
    public int killoffline;

    public int killonlineover;
    public int killofflineover;

    public int maxHPonline;
    public int maxHPoffline;
    public int gameNumber;
}
