/*
 * Plays the intro or the ending as a slideshow. StartIntro or StartEnding loads the matching
 * content list into the queue and shows the first slide, and each DisplayNextSentence call shows
 * the next one. Every slide sets the image and text and fades the image in over two seconds. When
 * the fade ends, the next button appears, or, after the last slide, the play button for the intro
 * or the continue button for the ending. A call made with the queue empty hides this object and
 * opens the tutorial if the player has not yet seen the intro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroManager : MonoBehaviour {
    public MainManager    mainManager;
    public DataManager  _dM;

    public Sprite[] introSprites;
    public Sprite[] endingSprites;

    public Image    introImage;
    public Text     introText;

    public GameObject   nextBtn;
    public GameObject   playBtn;
    public GameObject   continueBnt;

    public Queue<IntroContent>     intros;

    private bool    endingFlag;

    IEnumerator fadeCanvasCoroutine;
    /// <summary>
    /// Alpha moves linearly by elapsed/duration, so a 0 to 1 fade over 2 s is at 0.5 after 1 s. The
    /// loop ends once the time passes endTime, and endAlpha is then set exactly.
    /// </summary>
    public IEnumerator FadeCanvas(CanvasGroup canvas, float startAlpha, float endAlpha, float duration){
        float startTime = Time.time;
        float endTime = Time.time + duration;
        float lerpTime = 0f;

        canvas.alpha = startAlpha;

        while (Time.time <= endTime){
            lerpTime = Time.time - startTime;

            float lerpValue = 1 / (duration / lerpTime);
            if (startAlpha > endAlpha){
                canvas.alpha = startAlpha - lerpValue;
            }
            else{
                canvas.alpha = startAlpha + lerpValue;
            }

            yield return new WaitForEndOfFrame();
        }
        
        canvas.alpha = endAlpha;

        // The buttons are chosen only after the fade, so the player can't move on until the slide
        // is fully shown.
        if (intros.Count <= 0){
            if (endingFlag){
                continueBnt.SetActive(true);
            }
            else{
                playBtn.SetActive(true);
            }
        }
        else{
            nextBtn.SetActive(true);
        }
    }
    



    public void StartEnding(){
        endingFlag = true;

        // The queue is created on first use, so either start method can be the first call.
        if (intros == null){
            intros = new Queue<IntroContent>();
        }
        else{
            intros.Clear();
        }

        IntroContent[] currentIntroContents = _dM.myDialogData.ending_contents;
        for (int i = 0; i < _dM.myDialogData.ending_contents.Length; i++){
            intros.Enqueue(_dM.myDialogData.ending_contents[i]);
        }

        // Play and continue stay hidden until the last slide's fade ends.
        playBtn.SetActive(false);
        continueBnt.SetActive(false);

        DisplayNextSentence ();
    }



    public void StartIntro(){
        endingFlag = false;
        if (intros == null){
            intros = new Queue<IntroContent>();
        }
        else{
            intros.Clear();
        }

        IntroContent[] currentIntroContents = _dM.myDialogData.intro_contents;
        for (int i = 0; i < _dM.myDialogData.intro_contents.Length; i++){
            intros.Enqueue(_dM.myDialogData.intro_contents[i]);
        }

        playBtn.SetActive(false);
        continueBnt.SetActive(false);

        DisplayNextSentence ();
    }


    public void DisplayNextSentence()
    {

        // An empty queue ends the sequence instead of showing a slide.
        if (intros.Count <= 0)
        {
            EndDialog();
            return;
        }
        
        nextBtn.SetActive(false);

        IntroContent currentIntro = intros.Dequeue();
        setImage(currentIntro);
    }

    public void EndDialog()
    {
        this.gameObject.SetActive(false);

        if (!_dM.myPlayerData.showedIntro){
            mainManager.showTutorialPanel();
        }
    }

    void setImage(IntroContent targetContent){
        if (endingFlag){
            // endingFlag picks the sprite table, and the content id indexes it, so each id must be
            // below that table's length.
            introImage.sprite = endingSprites[targetContent.id];
        }
        else{
            introImage.sprite = introSprites[targetContent.id];
        }
        introText.text      = targetContent.content;

        nextBtn.SetActive(false);
        // A running fade is stopped first so two fades never fight over the same alpha when slides
        // change quickly.
        if (fadeCanvasCoroutine != null){
            StopCoroutine(fadeCanvasCoroutine);
        }

        fadeCanvasCoroutine = FadeCanvas(introImage.GetComponent<CanvasGroup>(), 0.0f, 1.0f, 2.0f);
        StartCoroutine(fadeCanvasCoroutine);
    }
}
