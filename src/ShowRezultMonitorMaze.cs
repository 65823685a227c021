/*
 * Results screen for the maze. BehaviourMaze's OnShowResults passes the game time, SetReward picks
 * a star sprite from it, and the panel is shown. The restart and stop buttons raise their events
 * and then hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowRezultMonitorMaze : MonoBehaviour
{
    public delegate void TapButtonRestartGame();
    public delegate void TapButtonStopGame();

    public static event TapButtonRestartGame OnTapButtonRestartGame;
    public static event TapButtonStopGame    OnTapButtonStopGame;

    public GameObject results;

    public Image rezultImage;
    public Image starImage;
    public Sprite resultSprite;
    public Sprite[] startSprites;

    private void OnEnable()
    {
        BehaviourMaze.OnShowResults += ShowResults;
    }

    /// <summary>
    /// The handler is removed only on destroy, so the object still handles OnShowResults while it
    /// is disabled.
    /// </summary>
    private void OnDestroy()
    {
        BehaviourMaze.OnShowResults -= ShowResults;
    }

    private void Start()
    {
        results.SetActive(false);
    }

    private void ShowResults(float timeGame)
    {  
        SetReward(timeGame);
        results.SetActive(true);
    } 

    public void HidenResults()
    {
        results.SetActive(false);
    }

    public void RestartGameButton()
    {
        if (OnTapButtonRestartGame != null)
            OnTapButtonRestartGame();
        HidenResults();
    }

    public void StopGameButton()
    {
        if (OnTapButtonStopGame != null)
            OnTapButtonStopGame();
        HidenResults();
    }

    /// <summary>
    /// A lower time picks a later sprite, so startSprites needs at least four entries: 3.5 gives
    /// index 0, 2.75 gives 1, 2.2 gives 2 and 1.8 gives 3. Boundary values go to the first matching
    /// branch, so 3.0 and 2.5 give index 1, and 2.0 gives index 2.
    /// </summary>
    private void SetReward(float timeGame)
    {
        if (timeGame > 3.0f)
        {
            starImage.sprite = startSprites[0];
        }
        else if (timeGame <= 3.0f && timeGame >= 2.5f)
        {
            starImage.sprite = startSprites[1];
        }
        else if (timeGame <= 2.5f && timeGame >= 2.0f)
        {
            starImage.sprite = startSprites[2];
        }
        else if (timeGame <= 2.0f)
        {
            starImage.sprite = startSprites[3];
        }
    }
}
