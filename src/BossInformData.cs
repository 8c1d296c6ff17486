/*
 * Serializable shapes for boss JSON: a versioned array of boss stats, each with a gold reward and
 * a skill with its delay.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BossInform
{
    public int monsterNum;
    public float health;
    public float speed;
    public int gold;
    public int skillNum;
    public float skillActionDelay;
}

[System.Serializable]
public class BossInformData
{
    public int version;
    /// <summary>
    /// CalculateManager looks up a boss by its spawn number minus 300.
    /// </summary>
    public BossInform[] bosses;
}
