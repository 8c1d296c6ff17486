/*
 * Serializable shapes for monster JSON; CalculateManager indexes monsters by number and reads
 * their gold.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MonsterInform
{
    public int monsterNum;
    public float health;
    public float speed;
    public int gold;
    public int tier;
}

[System.Serializable]
public class MonsterInformData
{
    public int version;
    public MonsterInform[] monsters;
}
