/*
 * Serializable shapes for shuriken JSON. Each entry has a name, grade and level cap, base damage,
 * durability, fire interval and special value, prices, and per-level increases to damage and the
 * special value.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Shuriken
{
    public string name;
    public int grade;
    public int max_level;
    public string inform;

    public int damage;
    public int durability;
    public float rate_time;
    public int special_num;
    public float special_f;

    public int craft_price;
    public int upgrade_price;

    public int lvup_damage;
    public float lvup_special_f;
}

[System.Serializable]
public class ShurikenData
{
    public int version;
    public Shuriken[] shurikens;
}
