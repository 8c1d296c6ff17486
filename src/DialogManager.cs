/*
 * Runs an in-game conversation. StartDialog queues the lines of the conversation whose id matches,
 * and each DisplayNextSentence call dequeues one line, sets the speaker's portrait and name, and
 * types the text out one character per frame. Calls made while a line is still typing are ignored.
 * Once the queue is empty, the next call closes the panel and notifies the main manager.
 * mainManager.showingUI stays true for the whole conversation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour {
    public  MainManager mainManager;
    public DataManager  _dM;

    public Transform    talkersGroupTr;
    public Sprite[]     talkerSprites;

    public Image        talkerImage;
    public Text         nameText;
    public Text         dialogText;

    /*  Sound FX  */
    public AudioSource  talkingSound;
    public AudioSource  voiceSound;

    /*  Dialog Content */
    public GameObject        dialogPanel;

    private Queue<Dialog>    dialogs;

    /*	Typing	*/
    private bool        isTalking;



    void Start () {
        dialogs = new Queue<Dialog>();
    }

    /// <summary>
    /// If no conversation has this id, the queue stays empty and the panel stays open until the
    /// next DisplayNextSentence call ends the dialog.
    /// </summary>
    public void StartDialog(int targetNum){
        dialogPanel.SetActive(true);
        dialogs.Clear();
        mainManager.showingUI = true;

        for (int i = 0; i < _dM.myDialogData.conversations.Length; i++){
            if (_dM.myDialogData.conversations[i].id == targetNum){
                foreach (Dialog dialog in _dM.myDialogData.conversations[i].dialogs)
                {
                    dialogs.Enqueue(dialog);
                }
                DisplayNextSentence();

                break;
            }
        }

        talkingSound.Play();
    }


    public void DisplayNextSentence()
    {
        //	Jump typing sentence
        if (isTalking)
            return;
        
        if (dialogs.Count.Equals(0))
        {
            EndDialog();
            return;
        }

        //	message process
        Dialog currentDialog = dialogs.Dequeue();
        // The line's actor index selects an entry in actors, and that actor's id then indexes
        // talkerSprites, so the two tables must line up.
        setTalker(_dM.myDialogData.actors[currentDialog.actor]);

        StopAllCoroutines();
        
        StartCoroutine(TypeSentence(currentDialog.dialogText));
    }


    // dialog typing effect
    IEnumerator TypeSentence(string sentence)
    {
        //	Jump to next sentence
        isTalking = true;
        
        //	sound playing
        voiceSound.Play();
        
        //	message typing
        dialogText.text = "";
        // One character is added per frame, so a 40-character line takes about 40 frames to
        // appear, and skipping is blocked for that time.
        foreach (char letter in sentence.ToCharArray())
        {
            dialogText.text += letter;
            yield return null;
        }
        

        //	sound stop
        isTalking = false;
        voiceSound.Stop();
    }


    public void EndDialog()
    {
        dialogPanel.SetActive(false);
        mainManager.showingUI = false;
        mainManager.dialogFinish();
    }

    private void setTalker(Actor targetActor){
        talkerImage.sprite      = talkerSprites[targetActor.id];
        nameText.text           = targetActor.name;
    }
}
