/*
 * Drives the spaceport quest as a state machine. Key point activations, key point use, a missing
 * oxygen tank and a change of clothes all pass event strings into ChackStateGame, which acts
 * according to stateGame. The security door moves GoToSecurity to FlightPreparation, three mini
 * tasks move FlightPreparation to GoToSpaceship, and reaching the rocket start point launches the
 * rocket, returns to GoToSecurity and shows the results. Each step raises OnMMSay with a phrase
 * name for the helper to voice.
 */
using UnityEngine;

public class ControlSpaseport : BehaviourMaze
{
    protected enum StateGame
    {
        GoToSecurity, FlightPreparation, GoToSpaceship, FlightSpaceship, EndChallenge
    }
    public delegate void MMSay(string namePhrase);
    public static event MMSay OnMMSay;

    public delegate void MMActive(bool activeMM);
    public static event MMActive OnMMActive;

    public delegate void FilledFlightPreparation(string nameKeyPoint);
    public static event FilledFlightPreparation OnFilledFlightPreparation;

    public delegate void RocketFilght();
    public static event RocketFilght OnRocketFilght;

    /// <summary>
    /// Counts mini tasks finished during FlightPreparation; only ResetGame sets it back to zero.
    /// </summary>
    int countExecuteTask = 0;
    protected StateGame stateGame;

    private void OnEnable()
    {
        ARTrigger.OnActiveTarget += OnActiveTarget;
        KeyPointsControl.OnActiveKeyPoint += ActiveGame;
        KeyPointsControl.OnTransmittedInformationKeyPoint += GamePause;
        KeyPoint.OnUseKeyPoint += ChackStateGame;
        MMBackpack.OnMissingCountOxygenTank += ChackStateGame;
        MMOnTrigger.OnChangeClothes += ChackStateGame;
    }

    private void OnDisable()
    {
        ARTrigger.OnActiveTarget -= OnActiveTarget;
        KeyPointsControl.OnActiveKeyPoint -= ActiveGame;
        KeyPointsControl.OnTransmittedInformationKeyPoint -= GamePause;
        KeyPoint.OnUseKeyPoint -= ChackStateGame;
        MMBackpack.OnMissingCountOxygenTank -= ChackStateGame;
        MMOnTrigger.OnChangeClothes -= ChackStateGame;
    }

    protected override void ResetGame()
    {
        base.ResetGame();
        stateGame = StateGame.GoToSecurity;
        countExecuteTask = 0;
    }

    void ChackStateGame(string eventGame)
    {
        // Events that do not match the current state's cases are ignored, and the FlightSpaceship
        // and EndChallenge states have no case, so nothing happens in them.
        switch (stateGame)
        {
            case StateGame.GoToSecurity:
                // "StartPoint" starts the game without changing state, so the security door event
                // is still awaited.
                if (eventGame == "StartPoint")
                {
                    StartGame();
                    if (OnMMSay != null)
                    {
                        OnMMSay("StartQuest");
                    }

                }
                else if (eventGame == "SecurityDoor:Active")
                {
                    if (OnMMSay != null)
                    {
                        OnMMSay(StateGame.FlightPreparation.ToString());
                    }
                    stateGame = StateGame.FlightPreparation;
                    print("Security good");
                }
                break;
            case StateGame.FlightPreparation:
                if (eventGame == "MissingCountOxygenTank")
                {
                    print("MissingCountOxygenTank");
                    if (OnMMSay != null)
                    {
                        OnMMSay("MissingCountOxygenTank");
                    }
                    // Each matching event adds one, with no check of which task it was, so two
                    // oxygen events and one fuel event also reach three.
                    ExecuteMiniTask();
                }
                else if (eventGame == "FuelTank:Active")
                {
                    if (OnMMSay != null)
                    {
                        OnMMSay("FilledUpWithFuel");
                    }
                    ExecuteMiniTask();
                }
                else if (eventGame == "WearingSpacesuit")
                {
                    if (OnMMSay != null)
                    {
                        OnMMSay("WearingSpacesuit");
                    }
                    ExecuteMiniTask();
                }
                break;
            case StateGame.GoToSpaceship:
                if (eventGame == "FilledFlightPreparation")
                {
                    if (OnMMSay != null)
                    {
                        OnMMSay(StateGame.GoToSpaceship.ToString());
                    }
                }
                else if (eventGame == "StartPointRocket")
                {
                    if (OnMMSay != null)
                    {
                        OnMMSay("Spaceship");
                    }
                    if (OnRocketFilght != null)
                    {
                        OnRocketFilght();
                    }
                    // Going back to GoToSecurity lets the next "StartPoint" begin a new run;
                    // countExecuteTask is left as it is here.
                    stateGame = StateGame.GoToSecurity;
                    StartCoroutine(ShowResultsMonitor());
                }
                break;
        }
    }

    void ExecuteMiniTask()
    {
        countExecuteTask++;

        // After the third task the state is set before the recursive call, so
        // "FilledFlightPreparation" lands in the GoToSpaceship case and voices that phrase; in
        // FlightPreparation it would be ignored.
        if (countExecuteTask >= 3)
        {
            stateGame = StateGame.GoToSpaceship;

            if (OnFilledFlightPreparation != null)
            {
                OnFilledFlightPreparation("SpaceportDoor");
            }
            ChackStateGame("FilledFlightPreparation");
        }
    }

    /// <summary>
    /// The key point info is not read; any transmitted key point hides the helper through
    /// OnMMActive(false).
    /// </summary>
    void GamePause(KeyPointInfo doorsInfo = null)
    {
        if (OnMMActive != null)
        {
            OnMMActive(false);
        }
    }

    void ActiveGame(string nameKeyPoint)
    {
        // A null key point name is dropped before the helper is shown or the state machine is fed.
        if (nameKeyPoint == null) return;
        if (OnMMActive != null)
        {
            OnMMActive(true);
        }
        ChackStateGame(nameKeyPoint);
    }

    public override void OnActiveTarget(string nameTarget, bool active)
    {
        base.OnActiveTarget(nameTarget, active);
    }
}
