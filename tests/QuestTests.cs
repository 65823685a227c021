/*
 * Plays the spaceport and water-planet quests and the tutorial through to their results by
 * building each scene from components and then driving it with touches, joystick values, trigger
 * messages and runs of frames. The builders Guide, Results, Spaceport and WaterPlanet set up the
 * MM object and the results panel, and they fill the mm and page fields that Swipe, Answer, Moved
 * and See then rely on. Each test sends trigger messages to MM in quest order and checks the
 * spoken step names, the playing clips, which panels are visible and the chosen star sprite. The
 * static OnMMSay event is subscribed in Spaceport and removed again in Dispose.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>
/// The spaceport and water-planet quests and the tutorial, played to the results.
/// </summary>
public class QuestTests : Scene
{
    /// <summary>
    /// The AR target the current quest is built on; a builder must set it before See(page) can mark
    /// it tracked.
    /// </summary>
    TrackableBehaviour page;
    GameObject mm;
    /// <summary>
    /// Phrases raised through ControlSpaseport.OnMMSay, in the order they were said, compared whole
    /// against the expected list of quest steps.
    /// </summary>
    readonly List<string> said = new List<string>();

    /// <summary>
    /// The point gets a BoxCollider so that Enter can pass it to MM as a Collider; question, answer
    /// and clip land in its KeyPointInfo, and null leaves a field unset.
    /// </summary>
    GameObject KeyPoint(string name, string question = null, string answer = null, AudioClip clip = null)
    {
        KeyPoint point = Add<BoxCollider>(name).gameObject.AddComponent<KeyPoint>();
        point.keyPointInfo = new KeyPointInfo { questionText = question, answer = answer, specialCondition = new SpecialCondition { specialConditionClip = clip } };
        return point.gameObject;
    }

    /// <summary>
    /// Builds MM with the components every quest shares; the noise clip is 100 seconds long, so it
    /// is still playing while the tests check isPlaying.
    /// </summary>
    void Guide()
    {
        mm = Obj("MM");
        mm.AddComponent<KeyPointsControl>();
        mm.AddComponent<MMOnTrigger>();
        mm.AddComponent<AudioSource>();
        mm.AddComponent<NozeBack>().noizeClip = Clip(100, "noise");
    }

    /// <summary>
    /// Four star sprites, indexed by the result: the spaceport run expects index 3 and the slow
    /// tutorial run expects index 2.
    /// </summary>
    ShowRezultMonitorMaze Results()
    {
        ShowRezultMonitorMaze results = Add<ShowRezultMonitorMaze>("ResultsPanel");
        results.results = Obj("Results");
        results.starImage = Add<Image>("Star");
        results.startSprites = new[] { Sprite(), Sprite(), Sprite(), Sprite() };
        return results;
    }

    /// <summary>
    /// Builds the spaceport scene, but the page is left unseen, so tests call See(page) before MM
    /// will move.
    /// </summary>
    UIControlGame Spaceport()
    {
        page = Target("Page_Spaceport");
        Add<ControlSpaseport>("Spaceport");
        Guide();
        mm.AddComponent<Rigidbody>();
        mm.AddComponent<MMBackpack>().countOxygenTank = 2;
        MMTranslate move = mm.AddComponent<MMTranslate>();
        move.direction = Vector3.forward;
        Add<AudioSource>("Security").gameObject.AddComponent<Security>();
        STimer timer = Add<STimer>("Timer");
        timer.showTimerMin = Label("Min").gameObject;
        timer.showTimerSec = Label("Sec").gameObject;
        UIControlGame ui = Add<UIControlGame>("UI");
        ui.timer = timer.gameObject;
        ui.jostick = Obj("Joystick");
        // The question panel starts hidden; entering a key point with a question is expected to
        // show it.
        ui.controlPanel = Obj("ControlPanel", null, false);
        Label("Question", Obj("Bubble", ui.controlPanel));
        ui.inputText = Label("Input");
        Results();
        // This field is static and so shared between tests, which is why it is set every time the
        // scene is built.
        ShowInstruction.activeInstructionButton = false;
        ShowInstruction instruction = Add<AudioSource>("Help").gameObject.AddComponent<ShowInstruction>();
        instruction.Instruction = Obj("Instruction");
        // The event is static, so without the matching removal in Dispose it would keep this test
        // alive and collect phrases from later tests.
        ControlSpaseport.OnMMSay += Say;
        Engine.Frame();
        return ui;
    }

    void Say(string phrase) { said.Add(phrase); }

    public override void Dispose()
    {
        ControlSpaseport.OnMMSay -= Say;
        base.Dispose();
    }

    // A swipe for one frame, then a second of frames; gives how far MM went along x.
    float Swipe(float x, float y)
    {
        Vector3 start = mm.transform.position;
        Engine.SetTouches(new Vector2(x, y));
        Engine.Frame();
        // Clearing the touches ends the swipe after a single frame; the following second lets MM
        // travel.
        Engine.SetTouches();
        Engine.Run(1);
        return (mm.transform.position - start).x;
    }

    void Answer(UIControlGame ui, string text)
    {
        // The text is placed in the input field first, because EnterAnswer reads the answer from
        // that Text.
        ui.inputText.text = text;
        mm.GetComponent<KeyPointsControl>().EnterAnswer(ui.inputText);
    }

    [Fact]
    public void Spaceport_quest_runs_from_the_start_point_to_the_results_with_the_star()
    {
        UIControlGame ui = Spaceport();
        GameObject door = KeyPoint("SecurityDoor", "Password?", "Moon", Clip(2, "secret"));
        See(page);
        Assert.True(Swipe(100, 0) > 0.9f);
        Assert.True(mm.GetComponent<AudioSource>().isPlaying);

        Enter(mm, KeyPoint("StartPoint"));
        Enter(mm, door);
        Assert.Equal("secret", GameObject.Find("Security").GetComponent<AudioSource>().clip.name);
        Assert.Equal("Password?", ui.controlPanel.GetComponentInChildren<Text>().text);
        // "moon" is accepted for "Moon", and later "FUEL" for "Fuel", so the answer check is
        // expected to ignore case.
        Answer(ui, "moon");
        Assert.False(ui.controlPanel.activeSelf);
        Assert.True(Swipe(100, 0) > 0.9f);

        // Two tanks match countOxygenTank = 2; picking one up is expected to deactivate it.
        GameObject tank = Add<BoxCollider>("OxygenTank1").gameObject;
        GameObject tank2 = Add<BoxCollider>("OxygenTank2").gameObject;
        Enter(mm, tank);
        Enter(mm, tank2);
        Assert.False(tank.activeSelf);
        Enter(mm, KeyPoint("FuelTank", "Fuel?", "Fuel"));
        Answer(ui, "FUEL");
        Enter(mm, Add<BoxCollider>("Spacesuit").gameObject);
        Enter(mm, KeyPoint("StartPointRocket"));
        // The complete quest path in order; the results panel appears only after StartPointRocket.
        Assert.Equal(new[] { "StartQuest", "FlightPreparation", "MissingCountOxygenTank", "FilledUpWithFuel", "WearingSpacesuit", "GoToSpaceship", "Spaceship" }, said);
        ShowRezultMonitorMaze results = GameObject.Find("ResultsPanel").GetComponent<ShowRezultMonitorMaze>();
        // The results appear between 2.9 and 3.0 seconds after the last step.
        Engine.Run(2.9f);
        Assert.False(results.results.activeSelf);
        Engine.Run(0.1f);
        Assert.True(results.results.activeSelf);
        Assert.Equal(results.startSprites[3], results.starImage.sprite);
        Assert.False(ui.jostick.activeSelf);

        // A second run prepares afresh, with the tanks back in place.
        said.Clear();
        // Entering StartPoint again reactivates the tanks collected earlier; this time the
        // spacesuit is taken before the tanks, and the phrases follow that order.
        Enter(mm, KeyPoint("StartPoint"));
        Assert.True(tank.activeSelf);
        Enter(mm, door);
        Answer(ui, "moon");
        Enter(mm, Add<BoxCollider>("Spacesuit").gameObject);
        Enter(mm, tank);
        Enter(mm, tank2);
        Assert.Equal(new[] { "StartQuest", "FlightPreparation", "WearingSpacesuit", "MissingCountOxygenTank" }, said);
    }

    [Fact]
    public void Spaceport_ignores_events_out_of_their_step()
    {
        // After StartPoint, the Spacesuit and StartPointRocket are entered before their steps, so
        // only "StartQuest" is said and no results appear, even after 4 seconds.
        Spaceport();
        See(page);
        Enter(mm, KeyPoint("StartPoint"));
        Enter(mm, Add<BoxCollider>("Spacesuit").gameObject);
        Enter(mm, KeyPoint("StartPointRocket"));
        Engine.Run(4);
        Assert.Equal(new[] { "StartQuest" }, said);
        Assert.False(GameObject.Find("ResultsPanel").GetComponent<ShowRezultMonitorMaze>().results.activeSelf);
    }

    [Fact]
    public void Spaceport_wrong_answer_keeps_the_panel_and_the_guide_still()
    {
        UIControlGame ui = Spaceport();
        See(page);
        Enter(mm, KeyPoint("SecurityDoor", "Password?", "Moon"));
        Answer(ui, "Sun");
        Assert.True(ui.controlPanel.activeSelf);
        // While the panel stays open, a long swipe moves MM by exactly 0.
        Assert.Equal(0, Swipe(100, 0));
    }

    [Fact]
    public void Guide_ignores_short_swipes_and_swipes_before_the_maze_is_seen()
    {
        Spaceport();
        // Before the page is tracked, even a 100-pixel swipe does nothing.
        Assert.Equal(0, Swipe(100, 0));
        See(page);
        // A swipe of 34 each way moves nothing, while 35 along x alone moves MM, so the threshold
        // lies between those lengths.
        Assert.Equal(0, Swipe(34, -34));
        Assert.True(Swipe(35, 0) > 0.9f);
    }

    [Fact]
    public void Instruction_panel_hides_the_joystick_and_the_timer()
    {
        UIControlGame ui = Spaceport();
        See(page);
        ShowInstruction instruction = GameObject.Find("Help").GetComponent<ShowInstruction>();
        // The first call shows the instruction and hides the joystick and the timer; the second
        // call brings both back.
        instruction.ShowInstructionText();
        Assert.True(instruction.Instruction.activeSelf);
        Assert.False(ui.jostick.activeSelf || ui.timer.activeSelf);
        instruction.ShowInstructionText();
        Assert.True(ui.jostick.activeSelf && ui.timer.activeSelf);
    }

    /// <summary>
    /// The page is already seen and the joystick is pushed fully right, so MM moves from the start.
    /// </summary>
    Joystick WaterPlanet()
    {
        page = Target("Page_WaterPlanet");
        Add<ControlWaterPlanet>("WaterPlanet");
        Joystick joystick = Add<Joystick>("Fixed Joystick");
        Guide();
        mm.AddComponent<SubTranslate>();
        MMSaysWaterPlanet voice = Add<AudioSource>("Voice").gameObject.AddComponent<MMSaysWaterPlanet>();
        voice.startQuestTaskClip = Clip(2, "start");
        voice.finishQuestTaskClip = Clip(2, "finish");
        Results();
        Engine.Frame();
        See(page);
        joystick.Horizontal = 1;
        return joystick;
    }

    /// <summary>
    /// Gives MM's displacement over one second of frames at the current frame time.
    /// </summary>
    Vector3 Moved()
    {
        Vector3 start = mm.transform.position;
        Engine.Run(1);
        return mm.transform.position - start;
    }

    float Speed() { return Moved().magnitude; }

    [Fact]
    public void Water_planet_quest_follows_the_joystick_says_its_lines_and_shows_the_results()
    {
        Joystick joystick = WaterPlanet();
        joystick.Horizontal = -0.6f;
        joystick.Vertical = 0.8f;
        // At (-0.6, 0.8) MM covers 0.17 per second in the joystick's direction: 0.17 × -0.6 =
        // -0.102 on x and 0.17 × 0.8 = 0.136 on z.
        Assert.True((Moved() - new Vector3(-0.102f, 0, 0.136f)).magnitude < 0.001f);
        Assert.Equal(new Vector3(-0.6f, 0, 0.8f), mm.transform.rotation * Vector3.forward);
        Enter(mm, KeyPoint("StartPoint"));
        Engine.Run(0.6f);
        Assert.Equal("start", Playing("Voice"));
        Assert.True(mm.GetComponent<AudioSource>().isPlaying);
        Enter(mm, Add<BoxCollider>("Wall").gameObject);
        // A wall stops MM and silences its noise.
        Assert.Equal(0, Speed());
        Assert.False(mm.GetComponent<AudioSource>().isPlaying);

        Enter(mm, KeyPoint("FinishPoint"));
        Engine.Run(0.6f);
        Assert.Equal("finish", Playing("Voice"));
        Assert.Equal(0, Speed());
        // The results are expected to show within 2.6 seconds of reaching the FinishPoint.
        Engine.Run(2);
        Assert.True(GameObject.Find("Results").activeSelf);
    }

    [Fact]
    public void Submarine_slows_in_seaweed_and_comes_back_within_its_bounds()
    {
        WaterPlanet();
        GameObject seaweed = Add<BoxCollider>("Seaweed").gameObject;
        Enter(mm, seaweed);
        // Each entry into seaweed halves the speed: 0.17 falls to 0.085, then to 0.0425.
        Assert.Equal(0.085, Speed(), 0.001);
        Enter(mm, seaweed);
        Assert.Equal(0.0425, Speed(), 0.001);
        Enter(mm, seaweed, "OnTriggerStay");
        // Staying in the seaweed is expected to give 0.08, and a second stay gives 0.064, which is
        // 0.08 × 0.8.
        Assert.Equal(0.08, Speed(), 0.001);
        Enter(mm, seaweed, "OnTriggerStay");
        Assert.Equal(0.064, Speed(), 0.001);
    }

    [Fact]
    public void Tutorial_says_the_key_points_and_shows_the_results()
    {
        // The tutorial uses a voice with four clips; each check waits 0.6 seconds after a trigger
        // before reading which clip is playing.
        page = Target("Page_Tutorial");
        Add<ControlTutorialWP>("Tutorial");
        Guide();
        MMTutotrialSaysWP voice = Add<AudioSource>("Voice").gameObject.AddComponent<MMTutotrialSaysWP>();
        voice.startQuestTaskClip = Clip(1, "start");
        voice.helpClip = Clip(2, "help");
        voice.finishQuestTaskClip = Clip(1, "coin");
        voice.mmAttaboy = Clip(1, "attaboy");
        Results();
        Engine.Frame();
        See(page);

        Enter(mm, KeyPoint("StartPoint"));
        Engine.Run(0.6f);
        Assert.Equal("start", Playing("Voice"));
        Engine.Run(1);
        // One second after "start" the help clip plays; the following two seconds let it finish
        // before the coin point is entered.
        Assert.Equal("help", Playing("Voice"));
        Engine.Run(2);
        Enter(mm, KeyPoint("MissingCoin"));
        Engine.Run(0.6f);
        Assert.Equal("coin", Playing("Voice"));
        Enter(mm, KeyPoint("FinishPoint"));
        Engine.Run(0.6f);
        Assert.Equal("attaboy", Playing("Voice"));
        Engine.Run(2.5f);
        Assert.True(GameObject.Find("Results").activeSelf);
    }

    [Fact]
    public void Star_follows_the_time_of_the_game()
    {
        // No page is created or seen here; only the timer and the results panel are needed to pick
        // a star.
        Add<ControlTutorialWP>("Tutorial");
        Guide();
        Add<STimer>("Timer").showTimerMin = Label("Min").gameObject;
        GameObject.Find("Timer").GetComponent<STimer>().showTimerSec = Label("Sec").gameObject;
        ShowRezultMonitorMaze results = Results();
        // At 0.5 seconds per frame, the 150-second run between StartPoint and FinishPoint takes
        // 300 frames.
        Engine.deltaTime = 0.5f;
        Engine.Frame();
        Enter(mm, KeyPoint("StartPoint"));
        Engine.Run(150);
        Enter(mm, KeyPoint("FinishPoint"));
        Engine.Run(3);
        // After this long run the timer is expected to read 2.32 and the star to use sprite index
        // 2, one below the fast spaceport run.
        Assert.Equal(2.32f, STimer.valueTimer, 2);
        Assert.Equal(results.startSprites[2], results.starImage.sprite);
    }
}
