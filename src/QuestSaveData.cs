/*
 * Serializable progress for one quest: the part index, the amount so far and an accepted flag, all
 * zero or false when constructed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class QuestSaveData
{
    public int current_part_index;
    public int current_amount;
    public bool acceptFlag;

    public QuestSaveData()
    {
        current_part_index = 0;
        current_amount = 0;
        acceptFlag = false;
    }
}
