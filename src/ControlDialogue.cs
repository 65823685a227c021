/*
 * Starts the dialogue game the first time an AR target whose name contains this object's name is
 * reported, through BehaviourMaze.StartGame. When Dialogue ends it reveals the gift and shows the
 * results monitor; the results screen's restart button and the instruction screen feed back into
 * StartGame and PauseGame.
 */
using UnityEngine;

public class ControlDialogue : BehaviourMaze
{
    public GameObject gift;
    bool onceStart;

    private void OnEnable()
    {
        ARTrigger.OnActiveTarget += OnActiveTarget;
        ShowInstruction.OnShowInstruction += PauseGame;
        ShowResultDialogue.OnTapButtonRestartGame += StartGame;
        Dialogue.OnEndDialogue += EndDialogue;
    }

    private void OnDestroy()
    {
        ARTrigger.OnActiveTarget -= OnActiveTarget;
        ShowInstruction.OnShowInstruction -= PauseGame;
        ShowResultDialogue.OnTapButtonRestartGame -= StartGame;
        Dialogue.OnEndDialogue -= EndDialogue;
    }

    // Use this for initialization
    void Start()
    {
        thisTrf = transform;
        onceStart = false;
        gift.SetActive(false);
    }

    public override void OnActiveTarget(string nameTarget, bool active)
    {
        // onceStart stays true afterwards, so later detections do not restart the game; a restart
        // comes only from the results button.
        if (nameTarget.IndexOf(thisTrf.name) > -1 && !onceStart)
        {
            StartGame();
            onceStart = true;
        }
    }

    void EndDialogue(string eventGame)
    {
        gift.SetActive(true);
        StartCoroutine(ShowResultsMonitor());
    }
}
