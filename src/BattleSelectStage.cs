/*
 * Shows one tier's group and pages through its stage slots, showing only stages the player has
 * reached. InitBattleSelectStagePanel must run first to set the tier and reset to page 0.
 * nextStageList and prevStageList then shift the page and redraw it, and the page moves by 20
 * stage numbers while a tier moves by 100.
 */
using UnityEngine;
using UnityEngine.UI;
public class BattleSelectStage : MonoBehaviour
{
	public DataManager _dM;
	public GameObject prevBtn;
	public GameObject nextBtn;
	public Transform tierGroupTr;
	public Transform stageListTr;

	public int current_index;
	public int current_tier;

	public void InitBattleSelectStagePanel(int target_tier) {

		for(int i =0; i<tierGroupTr.childCount; ++i) {
			if(i == target_tier) {
				tierGroupTr.GetChild(i).gameObject.SetActive(true);
			} else {
				tierGroupTr.GetChild(i).gameObject.SetActive(false);
			}
		}


		current_index = 0;
		current_tier = target_tier;
		refreshStageList();
	}

	public void refreshStageList() {

		stageListTr.gameObject.SetActive(true);

		int currentData = _dM.myPlayerData.stage;
		for(int i = 0; i<stageListTr.childCount; ++i) {
			// Global stage number for slot i: tier 1, page 2, slot 3 gives 3 + 40 + 100 + 1 = 144,
			// shown as 44.
			int target_num = i + current_index * 20 + current_tier * 100 +1;
			if(target_num <= currentData)
			{
				stageListTr.GetChild(i).gameObject.SetActive(true);
				stageListTr.GetChild(i).GetChild(1).GetComponent<Text>().text = (target_num - current_tier*100).ToString();
			} else {
				stageListTr.GetChild(i).gameObject.SetActive(false);				
			}
		}


		if(current_index == 0) {
			prevBtn.SetActive(false);
		} else {
			prevBtn.SetActive(true);
		}

		if(current_tier < 10) {
			// Below tier 10, paging stops at page 4; otherwise next appears once the next page's
			// first stage is reached.
			if(current_index < 4 && (current_index*20 + current_tier * 100 + 21 <= currentData)) {
				nextBtn.SetActive(true);
			} else {
				nextBtn.SetActive(false);
			}
		} else {
			if(current_index * 20 + current_tier * 100 + 21	 <= currentData) {
				nextBtn.SetActive(true);
			} else {
				nextBtn.SetActive(false);
			}
		}
	}

	public void nextStageList() {
		current_index += 1;
		refreshStageList();
	}
	public void prevStageList() {
		current_index -= 1;
		refreshStageList();
	}

	public int getSelectStage(int targetNum) {
		// Same formula as the shown slot, turning a slot index into the global stage number.
		return targetNum + current_index * 20 + current_tier * 100 +1;
	}
}
