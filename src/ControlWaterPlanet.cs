/*
 * While enabled, passes AR target changes to the base class and turns the key point events of
 * KeyPointsControl into the guide's state. A question point turns the guide off, and any reported
 * point turns it on again. A StartPoint starts the game and says "StartQuest". FinishPoint says
 * "FineshQuest" and shows the results after the base class delay.
 */
using UnityEngine;

/// <summary>
/// Water-planet quest: the start point starts the game, the finish point shows the results.
/// </summary>
public class ControlWaterPlanet : BehaviourMaze
{
    public delegate void MMSay(string namePhrase);
    public static event MMSay OnMMSay;

    public delegate void MMActive(bool activeMM);
    public static event MMActive OnMMActive;

    private void OnEnable()
    {
        ARTrigger.OnActiveTarget += OnActiveTarget;
        KeyPointsControl.OnActiveKeyPoint += ActiveGame;
        KeyPointsControl.OnTransmittedInformationKeyPoint += GamePause;
    }

    private void OnDisable()
    {
        ARTrigger.OnActiveTarget -= OnActiveTarget;
        KeyPointsControl.OnActiveKeyPoint -= ActiveGame;
        KeyPointsControl.OnTransmittedInformationKeyPoint -= GamePause;
    }

    /// <summary>
    /// The argument is ignored, so both the info sent when a question point is entered and the null
    /// sent after a right answer turn the guide off. In EnterAnswer, OnActiveKeyPoint fires right
    /// after that null, so ActiveGame turns him on again.
    /// </summary>
    void GamePause(KeyPointInfo keyPointInfo)
    {
        if (OnMMActive != null)
        {
            OnMMActive(false);
        }
    }

    /// <summary>
    /// A key point makes the guide active again.
    /// </summary>
    void ActiveGame(string nameKeyPoint)
    {
        if (OnMMActive != null)
        {
            OnMMActive(true);
        }

        // Any other point name only makes the guide active again.
        if (nameKeyPoint == "StartPoint")
        {
            StartGame();
            if (OnMMSay != null)
            {
                OnMMSay("StartQuest");
            }
        }
        else if (nameKeyPoint == "FinishPoint")
        {
            if (OnMMSay != null)
            {
                OnMMSay("FineshQuest");
            }
            StartCoroutine(ShowResultsMonitor());
        }
    }
}
