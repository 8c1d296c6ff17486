/*
 * Debug screen that loads the game's JSON data and lists the gold earned per stage for one league
 * of 100 stages. LoadJson runs first in Start, because getEarnGold reads the stage, monster, boss
 * and league data. next and prev page through leagues 0 to 10, each rebuilding the label and the
 * scrolling list.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class CalculateManager : MonoBehaviour {
	public PlayerData myPlayerData;

	public DialogData myDialogData;
	public ShurikenData myShurikenData;
	public EventInformData myEventData;
	public StageSpawnInfromData myStageData;
	public TreasureInformData myTreasureData;
	public QuestInformData myQuestData;
	public MonsterInformData myMonsterData;
	public BossInformData myBossData;
	public LeagueInformData myLeagueData;

	public Text leagueText;
	public Text listText;

	public ScrollRect targetRect;

	/// <summary>
	/// League index currently shown, kept in 0..10 by next and prev.
	/// </summary>
	private int target_num = 0;

	void Start() {
		// Screens under 1500 pixels tall get 720x1280; larger ones get 1080x1920, windowed in both
		// cases.
		if (Screen.height < 1500) {
			Screen.SetResolution(720, 1280, false);
		} else {
			Screen.SetResolution(1080, 1920, false);
		}
		LoadJson ();
		getEarnGold (0);
	}

	public void next(){
		// Pre-increments and then clamps, so pressing next at 10 stays at 10.
		target_num = Mathf.Clamp (++target_num, 0, 10);
		getEarnGold (target_num);
	}
	public void prev(){
		target_num = Mathf.Clamp (--target_num, 0, 10);
		getEarnGold (target_num);
	}

	/// <summary>
	/// Lists global stages startCount to endCount-1; league 2, for example, covers 200 to 299.
	/// </summary>
	public void getEarnGold(int m_target_num){
		target_num = m_target_num;

		int startCount = target_num * 100;
		int endCount = (target_num + 1)*100;

		// Scrolls the list back to the top for the new league.
		targetRect.verticalNormalizedPosition = 1;
		// Leagues 1 to 3 show as Silver 3, 2, 1, leagues 4 to 6 as Gold 3 to 1, and leagues 7 to 9
		// as Platinum 3 to 1.
		if (target_num == 0) {
			leagueText.text = "Bronze";
		} else if(target_num < 4){
			leagueText.text = "Silver " + (4-target_num).ToString();
		}else if(target_num < 7){
			leagueText.text = "Gold " + (7-target_num).ToString();
		}else if(target_num < 10){
			leagueText.text = "Platinum " + (10-target_num).ToString();
		}else{
			leagueText.text = "Diamond ";
		}
		listText.text = "";

		for (int i = startCount; i < endCount; i++) {
			int stage_earn_gold = 0;

			// Every league reuses the same 100 stage layouts, so stageSpawns needs at least 100
			// entries.
			int robot_stage_num = i % 100;
			int league = i / 100;

			StageSpawnInform temp_stage_inform = myStageData.stageSpawns [robot_stage_num];
			for (int j = 0; j < temp_stage_inform.monsterSpawns.Length; j++) {
				// Spawn numbers below 300 index monsters; the rest index bosses after subtracting
				// 300.
				if (temp_stage_inform.monsterSpawns [j].monsterNum < 300) {
					int golem_earn = myMonsterData.monsters [temp_stage_inform.monsterSpawns [j].monsterNum].gold * temp_stage_inform.monsterSpawns [j].spawnCount;
					// League 0 is unscaled. Otherwise the total is multiplied and truncated, then
					// add_gold is added once per unit. Example: 10 units of gold 5 give 50, times
					// 1.2 gives 60, plus 2 × 10 gives 80.
					if (league > 0) {
						golem_earn = (int)(golem_earn * myLeagueData.leagues [league].multiply_gold);
						golem_earn += myLeagueData.leagues [league].add_gold * temp_stage_inform.monsterSpawns [j].spawnCount;
					}
					stage_earn_gold += golem_earn;
				} else {
					int boss_earn = myBossData.bosses [temp_stage_inform.monsterSpawns [j].monsterNum - 300].gold * temp_stage_inform.monsterSpawns [j].spawnCount;
					if (league > 0) {
						boss_earn = (int)(boss_earn * myLeagueData.leagues [league].multiply_gold);
						boss_earn += myLeagueData.leagues [league].add_gold * temp_stage_inform.monsterSpawns [j].spawnCount;
					}
					if(robot_stage_num == 99){
						Debug.Log ("temp_gold_boss" + boss_earn);
					}
					stage_earn_gold += boss_earn;
				}
			}
			// Stages 20, 90 and 100 of each league add fixed groups that are not in the spawn
			// table: 21 of monster 68, 20 of monster 69, and a mixed group of 18.
			if (robot_stage_num == 19) {
				int earn_golden = myMonsterData.monsters [68].gold * 21;
				if (league > 0) {
					earn_golden = (int)(earn_golden * myLeagueData.leagues [league].multiply_gold);
					earn_golden += myLeagueData.leagues [league].add_gold * 21;
				}
				stage_earn_gold += earn_golden;
			}
			if (robot_stage_num == 89) {
				int earn_golden = myMonsterData.monsters [69].gold * 20;
				if (league > 0) {
					earn_golden = (int)(earn_golden * myLeagueData.leagues [league].multiply_gold);
					earn_golden += myLeagueData.leagues [league].add_gold * 20;
				}
				stage_earn_gold += earn_golden;
			}
			if (robot_stage_num == 99) {
				int earn_golden = myMonsterData.monsters [27].gold * 7;
				earn_golden += myMonsterData.monsters [44].gold * 5;
				earn_golden += myMonsterData.monsters [67].gold * 6;
				if (league > 0) {
					earn_golden = (int)(earn_golden * myLeagueData.leagues [league].multiply_gold);
					// 18 is the unit count of the mixed group (7 + 5 + 6).
					earn_golden += myLeagueData.leagues [league].add_gold * 18;
				}
				stage_earn_gold += earn_golden;
				Debug.Log ("temp_gold" + earn_golden);
			}

			// Shows the stage number within the league, from 1 to 100.
			listText.text += "stage " + ((i % 100) + 1).ToString () + " : " + stage_earn_gold + "\n";
		}
	}

	/// <summary>
	/// On Android and iPhone, data comes from Resources under en/ or, for a Korean system language,
	/// ko/. A missing asset there only logs and leaves the field's previous value. Other platforms
	/// read .json files from disk.
	/// </summary>
	public void LoadJson() {
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			string data_path = "en/";
			if (Application.systemLanguage == SystemLanguage.Korean) {
				data_path = "ko/";
			}

			// Resources paths are given without the file extension.
			TextAsset textAsset = Resources.Load (data_path + "dialog") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myDialogData = JsonUtility.FromJson<DialogData> (jsonData);
			} else {
				Debug.Log ("No DialogData Data!!!");
			}

			textAsset = Resources.Load (data_path + "shuriken") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myShurikenData = JsonUtility.FromJson<ShurikenData> (jsonData);
			} else {
				Debug.Log ("No Shuriken Data!!!");
			}

			textAsset = Resources.Load (data_path + "event") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myEventData = JsonUtility.FromJson<EventInformData> (jsonData);
			} else {
				Debug.Log ("No Event Data!!!");
			}

			textAsset = Resources.Load (data_path + "stage") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myStageData = JsonUtility.FromJson<StageSpawnInfromData> (jsonData);
			} else {
				Debug.Log ("No Event Data!!!");
			}

			textAsset = Resources.Load (data_path + "treasure") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myTreasureData = JsonUtility.FromJson<TreasureInformData> (jsonData);
			} else {
				Debug.Log ("No Treasure Data!!!");
			}

			textAsset = Resources.Load (data_path + "quest") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myQuestData = JsonUtility.FromJson<QuestInformData> (jsonData);
			} else {
				Debug.Log ("No Treasure Data!!!");
			}

			textAsset = Resources.Load (data_path + "boss") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myBossData = JsonUtility.FromJson<BossInformData> (jsonData);
			} else {
				Debug.Log ("No Boss Data!!!");
			}

			textAsset = Resources.Load (data_path + "monster") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myMonsterData = JsonUtility.FromJson<MonsterInformData> (jsonData);
			} else {
				Debug.Log ("No Monster Data!!!");
			}
			textAsset = Resources.Load (data_path + "league") as TextAsset;
			if (textAsset != null) {
				string jsonData = textAsset.ToString ();
				myLeagueData = JsonUtility.FromJson<LeagueInformData> (jsonData);
			} else {
				Debug.Log ("No League Data!!!");
			}
		} else {
			// On this branch the files are read from the streaming assets folder.
			string filePath = Application.streamingAssetsPath;
			if (Application.platform == RuntimePlatform.Android) {
				filePath = "jar:file://" + Application.dataPath + "!/assets/";
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				filePath = Application.dataPath + "/Raw";
			}

			// Each field is reset to an empty instance first, so a missing file leaves empty data
			// instead of the previous value.
			myDialogData = new DialogData ();
			string fileFullPath = filePath + "/dialog" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myDialogData = JsonUtility.FromJson<DialogData> (jsonData);
			} else {
				Debug.Log ("No Dialog Data!!!");
			}

			myShurikenData = new ShurikenData ();
			fileFullPath = filePath + "/shuriken" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myShurikenData = JsonUtility.FromJson<ShurikenData> (jsonData);
			} else {
				Debug.Log ("No Shuriken Data!!!");
			}

			myEventData = new EventInformData();
			fileFullPath = filePath + "/event" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myEventData = JsonUtility.FromJson<EventInformData> (jsonData);
			} else {
				Debug.Log ("No Event Data!!!");
			}

			myStageData = new StageSpawnInfromData ();
			fileFullPath = filePath + "/stage" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myStageData = JsonUtility.FromJson<StageSpawnInfromData> (jsonData);
			} else {
				Debug.Log ("No Event Data!!!");
			}

			myTreasureData = new TreasureInformData ();
			fileFullPath = filePath + "/treasure" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myTreasureData = JsonUtility.FromJson<TreasureInformData> (jsonData);
			} else {
				Debug.Log ("No Treasure Data!!!");
			}

			myQuestData = new QuestInformData ();
			fileFullPath = filePath + "/quest" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myQuestData = JsonUtility.FromJson<QuestInformData> (jsonData);
			} else {
				Debug.Log ("No Treasure Data!!!");
			}

			myBossData = new BossInformData ();
			fileFullPath = filePath + "/boss" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myBossData = JsonUtility.FromJson<BossInformData> (jsonData);
			} else {
				Debug.Log ("No Boss Data!!!");
			}

			myMonsterData = new MonsterInformData ();
			fileFullPath = filePath + "/monster" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myMonsterData = JsonUtility.FromJson<MonsterInformData> (jsonData);
			} else {
				Debug.Log ("No Monster Data!!!");
			}
			myLeagueData = new LeagueInformData ();
			fileFullPath = filePath + "/league" + ".json";
			if (File.Exists (fileFullPath)) {
				string jsonData = File.ReadAllText (fileFullPath);
				myLeagueData = JsonUtility.FromJson<LeagueInformData> (jsonData);
			} else {
				Debug.Log ("No League Data!!!");
			}
		}
	}
}
