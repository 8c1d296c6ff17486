/*
 * Keeps a UI Text opaque for delayTime seconds after each enable, then fades its alpha linearly to
 * zero over hideTime seconds and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeOutUIFont : MonoBehaviour {

	public float hideTime = 1;
    public float delayTime = 3.5f;

    private float cTime;
    private Text myText;

    // Use this for initialization
    void Start()
    {
        // hideTime becomes the absolute end time, e.g. 1 + 3.5 = 4.5 seconds.
        hideTime += delayTime;
    }
    void OnEnable()
    {
        cTime = 0;
        myText = GetComponent<Text>();
        myText.color = new Color(myText.color.r, myText.color.g, myText.color.b, 1);
    }
    // Update is called once per frame
    void Update()
    {
        cTime += Time.deltaTime;
        if (cTime < delayTime)
            return;
        // At cTime 4.0, alpha is 1 - 0.5 / 1 = 0.5.
        myText.color = new Color(myText.color.r, myText.color.g, myText.color.b, 1 - ((cTime - delayTime) / (hideTime - delayTime)));
        if (cTime >= hideTime)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
        return;
    }
}
