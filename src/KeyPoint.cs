using UnityEngine;

/// <summary>
/// A point of the maze that the guide enters; it reports "name:Active" once it is used.
/// </summary>
public class KeyPoint : MonoBehaviour
{
    public delegate void UseKeyPoint(string eventGame);
    public static event UseKeyPoint OnUseKeyPoint;

    public KeyPointInfo keyPointInfo;

    public void ActiveKeyPoint()
    {
        if (OnUseKeyPoint != null)
        {
            OnUseKeyPoint(name + ":Active");
        }
    }
}
