/*
 * Shows the results monitor when BehaviourMaze raises OnShowResults, ignoring the reported game
 * time, and hides it at Start. RestartGameButton raises OnTapButtonRestartGame, which
 * ControlDialogue uses to start the game again, and then hides the monitor.
 */
using UnityEngine;

public class ShowResultDialogue : MonoBehaviour {

    public delegate void TapButtonRestartGame();
    public static event TapButtonRestartGame OnTapButtonRestartGame;

    public GameObject resultMonitor;

    private void OnEnable()
    {
        BehaviourMaze.OnShowResults += ShowResults;
    }

    /// <summary>
    /// Unsubscribing in OnDestroy keeps the handler attached while the object is disabled.
    /// </summary>
    private void OnDestroy()
    {
        BehaviourMaze.OnShowResults -= ShowResults;
    }

    // Use this for initialization
    void Start () {
        resultMonitor.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void ShowResults(float timeGame) {
        Debug.Log("Show result");
        resultMonitor.SetActive(true);
    }

    public void HidenResults() {
        resultMonitor.SetActive(false);
    }

    public void RestartGameButton() {
        if (OnTapButtonRestartGame != null)
        {
            OnTapButtonRestartGame();
        }
        HidenResults();
    }
}
