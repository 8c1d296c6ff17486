/*
 * Serializable pair of an id and its text content.
 */
using System;
using UnityEngine;

[System.Serializable]
public class IntroContent
{
    public int id;
    public string content;
}
