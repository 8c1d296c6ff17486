/*
 * Plain data holders for the game's tables and for a user record. UserData packs a name and an
 * email into a string-keyed dictionary. Each [Serializable] class mirrors a JSON table that
 * DataManager.LoadJson parses with JsonUtility, so field names must match the JSON keys exactly; a
 * field whose name doesn't match is left at its default. Each *Data wrapper pairs a version number
 * with an array of records.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

using Firebase.Analytics;

//User Data
public class UserData
{
    public string name;
    public string email;

    public UserData(string name, string email)
    {
        this.name = name;
        this.email = email;
    }

    /// <summary>
    /// The keys are the literal strings "name" and "email", and the values go in as given, null
    /// included.
    /// </summary>
    public Dictionary<string, System.Object> ToDictionary()
    {
        return new Dictionary<string, System.Object>()
        {
            { "name", name },
            { "email", email }
        };
    }


}


//StageSpawnInformation
[System.Serializable]
public class MonsterSpawnInform
{
    public int monsterNum;
    public float startTime;
    public float interval;
    public int spawnCount;
    public bool randomXFlag;
    public float startXPos;
}

[System.Serializable]
public class StageSpawnInform
{
    public int stageNum;
    public MonsterSpawnInform[] monsterSpawns;
}

[System.Serializable]
public class StageSpawnInfromData
{
    public int version;
    public StageSpawnInform[] stageSpawns;
}

[System.Serializable]
public class TreasureInform
{
    public int treasure_num;
    public string title;
    public string content;
}

[System.Serializable]
public class TreasureInformData
{
    public int version;
    public TreasureInform[] treasures;
}

[System.Serializable]
public class QuestInform
{
    /// <summary>
    /// findQuest2 matches a record only when part and part_index both match. findQuest first maps
    /// quest slots 3 and above onto these part numbers.
    /// </summary>
    public int part;
    public int part_index;
    public string title;
    public string content;
    public int stage_min;
    public int stage_max;
    public int league_level;
    public int type_num;
    /// <summary>
    /// target_nums is a JSON array while target_amount is a single number; JsonUtility fills both
    /// by key name.
    /// </summary>
    public int[] target_nums;
    public int target_amount;

    public int reward_gold;
    public int reward_jewel;
    public int reward_treasure;
}


[System.Serializable]
public class QuestInformData
{
    public int version;
    public QuestInform[] quests;
}

[System.Serializable]
public class LeagueInform
{
    public int league_id;
    public int[] add_HP;
    public float multiply_HP;
    public int add_gold;
    public float multiply_gold;
    public int add_jewel_percent;
    public int add_boss_HP;
}

[System.Serializable]
public class LeagueInformData
{
    public int version;
    public LeagueInform[] leagues;
}
