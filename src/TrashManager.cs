using UnityEngine;

/// <summary>
/// The pickers of the recycle land. Picker i (0 PET bottles, 1 cans, 2 glass, 3 everything) is out
/// only while recycleLevel[i] is above 0 and walks between leftX and rightX at 1 + its level, as
/// the recycle panel prints.
/// </summary>
public class TrashManager : MonoBehaviour {
    public DataManager _dM;

    public GameObject[] trashPickers;
    public float leftX;
    public float rightX;

    // The x each picker is walking to.
    private float[] targetX;

    /// <summary>
    /// Called again after every open or upgrade, so a new level takes effect at once.
    /// </summary>
    public void InitTrashGroup()
    {
        targetX = new float[trashPickers.Length];
        for (int i = 0; i < trashPickers.Length; i++)
        {
            iTween.Stop(trashPickers[i]);
            if (_dM.myPlayerData.recycleLevel[i] > 0)
            {
                trashPickers[i].SetActive(true);
                walkPicker(i, rightX);
            }
            else
            {
                trashPickers[i].SetActive(false);
            }
        }
    }

    void walkPicker(int m_picker, float m_x)
    {
        targetX[m_picker] = m_x;
        iTween.MoveTo(trashPickers[m_picker], iTween.Hash("x", m_x, "speed", 1f + _dM.myPlayerData.recycleLevel[m_picker], "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "OnWalkComplete"));
    }

    /// <summary>
    /// Sent by whichever picker arrived: each picker standing at its target turns back.
    /// </summary>
    public void OnWalkComplete()
    {
        for (int i = 0; i < trashPickers.Length; i++)
        {
            if (trashPickers[i].activeSelf && Mathf.Abs(trashPickers[i].transform.localPosition.x - targetX[i]) < 0.01f)
            {
                walkPicker(i, targetX[i] == rightX ? leftX : rightX);
            }
        }
    }
}
