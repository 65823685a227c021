/*
 * While enabled, passes AR target changes to the base class and turns each key point that
 * KeyPointsControl reports into a phrase for the guide. A StartPoint is said by name and then
 * resets and starts the game. FinishPoint is said as "FineshQuest" instead of its name, and the
 * results follow after the base class delay.
 */
using UnityEngine;

/// <summary>
/// Water-planet tutorial: the guide says each key point's name; the finish point shows the results.
/// </summary>
public class ControlTutorialWP : BehaviourMaze
{
    public delegate void MMSay(string namePhrase);
    public static event MMSay OnMMSay;

    private void OnEnable()
    {
        ARTrigger.OnActiveTarget += OnActiveTarget;
        KeyPointsControl.OnActiveKeyPoint += SayKeyPoint;
    }

    private void OnDisable()
    {
        ARTrigger.OnActiveTarget -= OnActiveTarget;
        KeyPointsControl.OnActiveKeyPoint -= SayKeyPoint;
    }

    void SayKeyPoint(string nameKeyPoint)
    {
        if (nameKeyPoint == "FinishPoint")
        {
            if (OnMMSay != null)
            {
                OnMMSay("FineshQuest");
            }
            StartCoroutine(ShowResultsMonitor());
            return;
        }

        if (OnMMSay != null)
        {
            OnMMSay(nameKeyPoint);
        }
        // For a StartPoint the phrase event fires before StartGame, so listeners hear the point's
        // name before the reset and start events.
        if (nameKeyPoint == "StartPoint")
        {
            StartGame();
        }
    }
}
