/*
 * Serializable shapes for event JSON: each event ties a stage to a range of dialog numbers and a
 * result image id and text.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EventInform
{
    public int event_num;
    public int stage;

    public int start_dialog_num;
    public int end_dialog_num;

    public int event_result_img_id;
    public string event_result_text;
}

[System.Serializable]
public class EventInformData
{
    public int version;
    public EventInform[] events;
}
