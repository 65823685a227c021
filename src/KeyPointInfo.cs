using UnityEngine;

/// <summary>
/// Data of a key point: the question shown on the panel, the answer it expects and the clip of its
/// special condition.
/// </summary>
[System.Serializable]
public class KeyPointInfo
{
    public string questionText;
    public string answer;
    public SpecialCondition specialCondition;
}

[System.Serializable]
public class SpecialCondition
{
    public AudioClip specialConditionClip;
}
