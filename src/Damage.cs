using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A damage number. dmgAmount is set right after Instantiate, so it is shown at Start.
/// </summary>
public class Damage : MonoBehaviour
{
    public int dmgAmount;

    void Start()
    {
        GetComponent<Text>().text = dmgAmount.ToString();
    }
}
