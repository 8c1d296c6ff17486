/*
 * Serializable save state for a player. The constructor fixes every array size and sets the
 * starting values for a new game. Elsewhere in this document, AdmonManager reads stage and
 * removePackPurchased.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerData {
    public string id;
    public int[] shurikenLevel;
	public int[] recycleLevel;
	public int[] passiveSkill;
	public int[] activeSkill;
	public int[] samuraiSkill;
	public int[] gooseLevel;
	public int[] defenseLevel;
	public int[] placed_shuriken;
	public int[] currentRecycleCnt;

	public bool[] goldPackPurchased;
	public bool[] removePackPurchased;

    public int[] achiveCnt;
    public QuestSaveData[] questState;

    public List<InAppInform> inappList;

    public bool[] treasuresFlag;

    public int stage;
    public int c_event;
    public int gold;
    public int jewel;

    public int current_defensep;

    public int current_stage;
    public int raygoldtype;

    public string latestsavetime;
    public string raygoldtime;
    public string adsremovetime;

    public bool showedIntro = false;

    /// <summary>
    /// The array lengths set here limit how many items, skills and slots exist; other code indexes
    /// within them.
    /// </summary>
    public PlayerData()
    {
		shurikenLevel = new int[35];
		recycleLevel = new int[10];
		passiveSkill = new int[15];
		activeSkill = new int[15];
		samuraiSkill = new int[5];
		gooseLevel = new int[5];
		defenseLevel = new int[5];
		placed_shuriken = new int[10];
		currentRecycleCnt = new int[3];
        treasuresFlag = new bool[20];
		goldPackPurchased = new bool[2];
		removePackPurchased = new bool[2];
        achiveCnt = new int[10];
        // Every quest slot is filled, so none of the 12 entries is null.
        questState = new QuestSaveData[12];
        for (int i = 0; i < questState.Length; i++)
        {
            questState[i] = new QuestSaveData();
        }

        inappList = new List<InAppInform>();

        // A new player starts with one level in shuriken 0, active skill 0 and recycle slot 4,
        // plus 300 gold and 5 jewels.
        shurikenLevel[0] = 1;
        activeSkill[0] = 1;
        recycleLevel[4] = 1;

        current_defensep = 50;

        gold = 300;
        jewel = 5;

        stage = 1;
        current_stage = 1;

        // Shuriken and active-skill entries from index 3 start at -1. Entries 1 and 2 keep the
        // default 0.
        for (int i = 3; i < shurikenLevel.Length; i++)
        {
            shurikenLevel[i] = -1;
        }
		for (int i = 3; i < activeSkill.Length; i++)
		{
			activeSkill[i] = -1;
		}
        // Placement slot 0 holds 0, slots 1 and 2 hold -1, and slots 3 to 9 hold -2.
        for (int i = 0; i < placed_shuriken.Length; i++ )
        {
			if (i == 0) {
				placed_shuriken [i] = 0;
			} else if(i < 3){
				placed_shuriken[i] = -1;
            }else {
                placed_shuriken[i] = -2;//blocked
            }
        }
    }
}
