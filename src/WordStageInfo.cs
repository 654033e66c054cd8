/*
 * Extends StageInfo with a serialised word string.
 */
using UnityEngine;

[System.Serializable]
public class WordStageInfo : StageInfo
{
    public string word;
}
