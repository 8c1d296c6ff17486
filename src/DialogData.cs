using System;
using UnityEngine;

/// <summary>
/// One line of a conversation. actor indexes DialogData.actors.
/// </summary>
[System.Serializable]
public class Dialog
{
    public int actor;
    public string dialogText;
}

/// <summary>
/// A conversation, opened by id through DialogManager.StartDialog.
/// </summary>
[System.Serializable]
public class Conversation
{
    public int id;
    public Dialog[] dialogs;
}

/// <summary>
/// Speaker. id indexes DialogManager.talkerSprites; name is shown above the line.
/// </summary>
[System.Serializable]
public class Actor
{
    public int id;
    public string name;
}

/// <summary>
/// Root object of dialog.json. The intro and ending pages are read by IntroManager, whose sprite
/// arrays their ids index.
/// </summary>
[System.Serializable]
public class DialogData
{
    public int version;
    public Conversation[] conversations;
    public Actor[] actors;
    public IntroContent[] intro_contents;
    public IntroContent[] ending_contents;
}
