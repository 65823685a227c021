using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the quests: raises the game events that the timer, the UI and the guide follow.
/// </summary>
public class BehaviourMaze : MonoBehaviour
{
    public delegate void StartMainGame();
    public static event StartMainGame OnStartMainGame;

    public delegate float PauseMainGame();
    public static event PauseMainGame OnPauseMainGame;

    public delegate void ResetMainGame();
    public static event ResetMainGame OnResetMainGame;

    public delegate void ActiveMainMaze(bool active);
    public static event ActiveMainMaze OnActiveMainMaze;

    public delegate void ShowResults(float timeGame);
    public static event ShowResults OnShowResults;

    protected Transform thisTrf;

    // The gift or the rocket stays in sight this long before the results show.
    private float delayShowResults = 3f;

    void Start()
    {
        thisTrf = transform;
    }

    public void StartGame()
    {
        ResetGame();
        if (OnStartMainGame != null)
        {
            OnStartMainGame();
        }
    }

    protected virtual void ResetGame()
    {
        if (OnResetMainGame != null)
        {
            OnResetMainGame();
        }
    }

    public void PauseGame()
    {
        if (OnPauseMainGame != null)
        {
            OnPauseMainGame();
        }
    }

    /// <summary>
    /// The pause stores the time in STimer.valueTimer, which the results show.
    /// </summary>
    protected IEnumerator ShowResultsMonitor()
    {
        PauseGame();
        yield return new WaitForSeconds(delayShowResults);
        if (OnShowResults != null)
        {
            OnShowResults(STimer.valueTimer);
        }
    }

    /// <summary>
    /// Match is by substring of the target name.
    /// </summary>
    public virtual void OnActiveTarget(string nameTarget, bool active)
    {
        if (nameTarget.IndexOf(thisTrf.name) > -1 && OnActiveMainMaze != null)
        {
            OnActiveMainMaze(active);
        }
    }
}
