/*
 * Plays each mini-game and the guide's voice the way a player meets them: the tests build the
 * objects a scene would hold, let frames and seconds pass through Engine, show or lose image
 * targets with See and tap objects with Tap. They then check which objects are active, what the
 * bubbles and labels say and which clip is heard. Builders such as DotToDot, FindPairs, Story and
 * Bargain wire one game each and return its controller, so tests of the same game start from the
 * same state. Each builder calls Engine.Frame after wiring and before the first tap or sighting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>
/// The mini-games and the guide's voice, played as a player meets them.
/// </summary>
public class GameTests : Scene
{
    [Fact]
    public void Aim_overlay_shows_after_ten_seconds_without_a_target()
    {
        TrackableBehaviour page = Target("Page");
        AimAtTargets aim = Add<AimAtTargets>("Aim");
        aim.aimAtTarget = Obj("AimAtTarget", null, false);
        // 9.9 seconds leaves the overlay hidden and 0.2 more passes ten, so the two runs bracket
        // the threshold; seeing the page then hides it at once.
        Engine.Run(9.9f);
        Assert.False(aim.aimAtTarget.activeSelf);
        Engine.Run(0.2f);
        Assert.True(aim.aimAtTarget.activeSelf);
        See(page);
        Assert.False(aim.aimAtTarget.activeSelf);
    }

    // Three points; the drawing hides and the model comes at the last.
    ControlDrawPoint DotToDot(out GameObject drawing)
    {
        // Made only so the tests can check that the second point removes it.
        Obj("PointsHelpText");
        drawing = Obj("Drawing");
        // END_POINT matches the three points made below.
        drawing.AddComponent<ActiveLine>().END_POINT = 3;
        for (int i = 1; i <= 3; i++)
        {
            // The lines start hidden under the drawing and are looked up by the same number as
            // their point.
            Obj("line_" + i, drawing, false);
            Add<PointClick>("Point_" + i);
        }
        // The controller sits on the object with the AudioSource, which the first test reads for
        // the model clip.
        ControlDrawPoint control = Add<AudioSource>("Control").gameObject.AddComponent<ControlDrawPoint>();
        control.model = Obj("Model");
        control.buttons = Obj("Buttons");
        control.clipTask = Clip(1);
        control.clipActiveModel = Clip(1);
        Engine.Frame();
        return control;
    }

    [Fact]
    public void Dot_to_dot_draws_the_lines_in_order_then_shows_the_model()
    {
        GameObject drawing;
        ControlDrawPoint control = DotToDot(out drawing);
        Assert.False(control.model.activeSelf);
        // Point_1 is the only point that may come first: its line shows and the point itself can
        // no longer be found.
        Tap(GameObject.Find("Point_1"));
        Assert.True(drawing.transform.Find("line_1").gameObject.activeSelf);
        Assert.Null(GameObject.Find("Point_1"));
        // Five seconds after the first point the help text is still there; only the second point
        // removes it.
        Engine.Run(5);
        Assert.NotNull(GameObject.Find("PointsHelpText"));

        Tap(GameObject.Find("Point_2"));
        Assert.Null(GameObject.Find("PointsHelpText"));
        // The third point is END_POINT, so the drawing goes and the model, its buttons and
        // clipActiveModel take its place.
        Tap(GameObject.Find("Point_3"));
        Assert.False(drawing.activeSelf);
        Assert.True(control.model.activeSelf && control.buttons.activeSelf);
        AudioSource audio = control.GetComponent<AudioSource>();
        Assert.True(audio.isPlaying && audio.clip == control.clipActiveModel);
    }

    [Fact]
    public void Dot_to_dot_ignores_a_point_out_of_order()
    {
        GameObject drawing;
        DotToDot(out drawing);
        // Point_2 before Point_1 is out of turn, so its line stays hidden and the point stays in
        // the scene.
        Tap(GameObject.Find("Point_2"));
        Assert.False(drawing.transform.Find("line_2").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Point_2"));
    }

    [Fact]
    public void Points_help_image_shows_on_the_first_three_sightings_for_five_seconds()
    {
        TrackableBehaviour page = Target("Page_Points");
        ActivePointsHelpImg help = Add<ActivePointsHelpImg>("Help");
        help.pointsHelpImg = Obj("HelpImg");
        Engine.Frame();
        // Each pass shows then loses the page, so every sighting is a new one; the fourth
        // sighting, after three, must leave the image hidden.
        for (int i = 0; i < 3; i++)
        {
            See(page);
            Assert.True(help.pointsHelpImg.activeSelf);
            See(page, false);
        }
        See(page);
        Assert.False(help.pointsHelpImg.activeSelf);
    }

    [Fact]
    public void Points_help_image_hides_after_five_seconds_or_on_a_click()
    {
        TrackableBehaviour page = Target("Page_Points");
        ActivePointsHelpImg help = Add<ActivePointsHelpImg>("Help");
        help.pointsHelpImg = Obj("HelpImg");
        Engine.Frame();
        See(page);
        // Five seconds after the first sighting the image has hidden without a click.
        Engine.Run(5);
        Assert.False(help.pointsHelpImg.activeSelf);
        // The page is not lost between these calls; after the click, seeing it again must not
        // bring the image back.
        See(page);
        help.ClickPointsHelp();
        See(page);
        Assert.False(help.pointsHelpImg.activeSelf);
    }

    // Six pairs of cards named Bug0 to Bug5, and their tiles.
    FindPairManager FindPairs(out GameObject taskLine)
    {
        FindPairControlUI ui = Add<FindPairControlUI>("PairsUI");
        // Each tile has an Image on its root, whose colour the tests read, and a child Image used
        // as pairImg.
        ui.prefabPairUI = Engine.Prefab(() =>
        {
            PairUI tile = new GameObject("Tile").AddComponent<PairUI>();
            tile.gameObject.AddComponent<Image>();
            tile.pairImg = Add<Image>("Img", tile.gameObject);
            return tile.gameObject;
        });
        taskLine = ui.taskLine = Obj("TaskLine");
        // Six sprites in each list, one for each pair, matching listPairsPrefab below.
        ui.pairBeforeValid = Enumerable.Range(0, 6).Select(i => Sprite()).ToArray();
        ui.pairValidTrue = Enumerable.Range(0, 6).Select(i => Sprite()).ToArray();
        FindPairManager manager = Add<AudioSource>("Manager").gameObject.AddComponent<FindPairManager>();
        // Six inactive objects Bug0 to Bug5; the task line gets one tile per entry, in this order
        // and under these names.
        manager.listPairsPrefab = Enumerable.Range(0, 6).Select(i => Obj("Bug" + i, null, false)).ToArray();
        manager.endTask = Clip(1);
        // Card i holds a child named Bug(i % 6), so Card1 and Card7 both hold Bug1 and make a
        // pair; each child has its own AudioSource and Pair.
        for (int i = 0; i < 12; i++) Add<AudioSource>("Bug" + i % 6, Obj("Card" + i)).gameObject.AddComponent<Pair>();
        TrackableBehaviour page = Target("Page_FindPair");
        Engine.Frame();
        // The task line stays hidden until the find-pair page is seen.
        Assert.False(taskLine.activeSelf);
        See(page);
        return manager;
    }

    /// <summary>
    /// For example Card(8) is the Bug2 child of Card8, the partner of Card(2).
    /// </summary>
    static GameObject Card(int i) { return GameObject.Find("Card" + i).transform.Find("Bug" + i % 6).gameObject; }

    [Fact]
    public void Find_the_pairs_hides_matched_cards_turns_their_tile_green_and_ends_after_six()
    {
        GameObject taskLine;
        FindPairManager manager = FindPairs(out taskLine);
        Assert.Equal(Enumerable.Range(0, 6).Select(i => "Bug" + i), taskLine.transform.Cast<Transform>().Select(t => t.name));

        // Card0 and Card6 both hold Bug0, so the match hides both and turns the Bug0 tile green.
        Tap(Card(0));
        Tap(Card(6));
        Assert.False(Card(0).activeSelf || Card(6).activeSelf);
        Assert.Equal(Color.green, taskLine.transform.Find("Bug0").GetComponent<Image>().color);
        // The other five pairs, each card i with its partner i + 6; after the sixth, the manager's
        // clip is endTask.
        for (int i = 1; i < 6; i++)
        {
            Tap(Card(i));
            Tap(Card(i + 6));
        }
        Assert.Equal(manager.endTask, manager.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void Two_different_cards_turn_red_then_clear()
    {
        GameObject taskLine;
        FindPairs(out taskLine);
        // Bug1 then Bug2 do not match, so the tile of the second card, Bug2, turns red and both
        // cards stay visible.
        Tap(Card(1));
        Tap(Card(2));
        Image tile = taskLine.transform.Find("Bug2").GetComponent<Image>();
        Assert.Equal(Color.red, tile.color);
        Assert.True(Card(1).activeSelf && Card(2).activeSelf);
        // One second later the red tile is cleared again.
        Engine.Run(1);
        Assert.Equal(Color.clear, tile.color);
    }

    // A story with two answers, its target seen.
    ControlStory Story()
    {
        TrackableBehaviour page = Target("Page_Story");
        // The answer fields go into Content; the story test checks that ScrollView is gone once
        // the story starts.
        Obj("Content", Obj("ScrollView"));
        CreateUIHistory history = Add<CreateUIHistory>("History");
        // Each answer gets a copy of this field, named by the answer's index, which Answer uses to
        // find it.
        GameObject field = Engine.Prefab(() => Add<RectTransform>("Field").gameObject);
        field.AddComponent<InputAnswer>();
        history.prefab = (RectTransform)field.transform;
        history.answers = new[] { "Sun", "Moon" };
        ControlStory story = Add<AudioSource>("Story").gameObject.AddComponent<ControlStory>();
        story.storyContent = Obj("StoryContent");
        story.storyClip = Clip(10);
        // Time codes 1 and 2 seconds, each paired with the queued event number at the same index.
        story.timeCode = new[] { 1f, 2f };
        story.queueEvent = new[] { 5, 6 };
        Engine.Frame();
        See(page);
        return story;
    }

    static void Answer(int field, string word)
    {
        // A fresh Text carries the typed word, the way an input field hands over what was entered.
        Text text = new GameObject("Typed").AddComponent<Text>();
        text.text = word;
        GameObject.Find("Content").transform.Find(field.ToString()).GetComponent<InputAnswer>().EnterWords(text);
    }

    [Fact]
    public void Story_starts_when_all_answers_are_given_in_any_order_and_case()
    {
        ControlStory story = Story();
        // One field for each of the two answers.
        Assert.Equal(2, GameObject.Find("Content").transform.Cast<Transform>().Count());
        var events = new List<string>();
        // OnTimeCodeStory is static, so the handler is removed in finally to keep it from reaching
        // other tests.
        ControlStory.TimeCodeStory record = (index, length) => events.Add(index + ":" + length);
        ControlStory.OnTimeCodeStory += record;
        try
        {
            // "moon" is the second answer typed into the first field in lower case; with one
            // answer still missing the story stays hidden.
            Answer(0, "moon");
            Assert.False(story.storyContent.activeSelf);
            Answer(1, "SUN");
            Assert.True(story.storyContent.activeSelf);
            Assert.Null(GameObject.Find("ScrollView"));
            Assert.Equal(story.storyClip, story.GetComponent<AudioSource>().clip);
            // Three seconds pass both time codes, so both queued events must have been raised, in
            // order.
            Engine.Run(3);
            Assert.Equal(new[] { "5:2", "6:1" }, events);
        }
        finally { ControlStory.OnTimeCodeStory -= record; }
    }

    [Fact]
    public void Story_does_not_start_on_a_repeated_or_missing_word()
    {
        ControlStory story = Story();
        // The same word in both fields leaves "Moon" unmatched, so the story never starts.
        Answer(1, "Sun");
        Assert.False(story.storyContent.activeSelf);
        Answer(0, "Sun");
        Assert.False(story.storyContent.activeSelf);
    }

    // Node 0 offers a deal (good ending) or a refusal (bad ending); both end on a closing node.
    Dialogue Bargain(out ControlDialogue control)
    {
        TrackableBehaviour page = Target("Page_Bargain");
        control = Add<ControlDialogue>("Bargain");
        control.gift = Obj("Gift");
        // The results monitor is the object the good ending shows and RestartGameButton hides.
        Add<ShowResultDialogue>("Results").resultMonitor = Obj("ResultMonitor");
        Add<AudioSource>("MM").gameObject.AddComponent<BargainMM>();
        // The seller's closing clip is named "finesh", the name the good-ending test expects to
        // hear.
        Add<AudioSource>("Seller").gameObject.AddComponent<BargainSeller>().fineshClip = Clip(1, "finesh");
        Dialogue dialogue = Add<Dialogue>("Dialogue");
        dialogue.npcBuble = Buble("NpcBuble");
        // Three answer bubbles; node 0 fills two and node 1 fills one.
        dialogue.bubles = new[] { Buble("Button1"), Buble("Button2"), Buble("Button3") };
        // ToNode -1 leads to the gift and results, -2 back to node 0, as the two bargaining tests
        // show.
        dialogue.node = new[]
        {
            Node("Hello", false, new Answer { Text = "Buy", clipAnswer = Clip(1, "buy"), ToNode = 1 }, new Answer { Text = "Bye", clipAnswer = Clip(1), ToNode = 2 }),
            Node("Deal", true, new Answer { Text = "Thanks", clipAnswer = Clip(1, "thanks"), ToNode = -1 }),
            Node("No", true, new Answer { Text = "Ok", clipAnswer = Clip(1), ToNode = -2 }),
        };
        Engine.Frame();
        See(page);
        return dialogue;
    }

    static BubleForFrase Buble(string name)
    {
        // The BoxCollider is what the bubble turns off when it hides, as the missing-phrase test
        // checks.
        BubleForFrase buble = Add<BoxCollider>(name).gameObject.AddComponent<BubleForFrase>();
        buble.bubble = Obj("Bubble", buble.gameObject);
        buble.textBuble = Label("Text", buble.bubble);
        return buble;
    }

    static DialogueNode Node(string text, bool speakEnd, params Answer[] answers)
    {
        // Each node's clip is named after its text, so the clip heard from the seller reads the
        // same as the bubble.
        return new DialogueNode { NpcText = text, clipNPC = Clip(1, text), PlayerAnswer = answers, SpeakEnd = speakEnd };
    }

    [Fact]
    public void Bargaining_ends_well_with_the_gift_and_the_results_and_restarts_from_the_panel()
    {
        ControlDialogue control;
        Dialogue dialogue = Bargain(out control);
        // The dialogue opens on node 0: the seller says Hello and the first bubble offers Buy.
        Assert.Equal("Hello", Playing("Seller"));
        Assert.Equal("Buy", dialogue.bubles[0].textBuble.text);
        Assert.False(control.gift.activeSelf);

        // Button1 holds Buy: its clip is heard from the guide and the node moves to Deal.
        Tap(GameObject.Find("Button1"));
        Assert.Equal("buy", Playing("MM"));
        Assert.Equal("Deal", dialogue.npcBuble.textBuble.text);
        // The buy clip lasts one second, so just after it the seller speaks the Deal node.
        Engine.Run(1.02f);
        Assert.Equal("Deal", Playing("Seller"));
        // Node 1 has SpeakEnd set and no tap comes, yet its only answer is heard, the gift appears
        // and the seller plays his closing clip.
        Engine.Run(1);
        Assert.Equal("thanks", Playing("MM"));
        Assert.True(control.gift.activeSelf);
        Assert.Equal("finesh", Playing("Seller"));
        // Three seconds later the results monitor can be found.
        Engine.Run(3);
        GameObject results = GameObject.Find("ResultMonitor");
        Assert.NotNull(results);

        // Restarting hides the monitor and starts again from node 0, its text and clip included.
        GameObject.Find("Results").GetComponent<ShowResultDialogue>().RestartGameButton();
        Assert.False(results.activeSelf);
        Assert.Equal("Hello", dialogue.npcBuble.textBuble.text);
        Assert.Equal("Hello", Playing("Seller"));
    }

    [Fact]
    public void Bargaining_bad_ending_restarts_the_dialogue()
    {
        ControlDialogue control;
        Dialogue dialogue = Bargain(out control);
        // Button2 holds Bye, which leads to node 2.
        Tap(GameObject.Find("Button2"));
        Assert.Equal("No", dialogue.npcBuble.textBuble.text);
        // Within 2.1 seconds the bad ending has run and the dialogue is back at node 0, with Bye
        // again on the second bubble and no gift.
        Engine.Run(2.1f);
        Assert.Equal("Hello", dialogue.npcBuble.textBuble.text);
        Assert.Equal("Bye", dialogue.bubles[1].textBuble.text);
        Assert.False(control.gift.activeSelf);
    }

    [Fact]
    public void Bubble_hides_a_missing_phrase_even_before_its_start()
    {
        // The bubble is built without a frame, so its start has not run; a null phrase must still
        // hide it and disable its collider.
        BubleForFrase buble = Buble("Button3");
        buble.RefactoringText(null);
        Assert.False(buble.bubble.activeSelf);
        Assert.False(buble.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void Guide_tells_about_the_cover_clip_after_clip_and_wraps_around()
    {
        MMTalk mm = Add<AudioSource>("MM").gameObject.AddComponent<MMTalk>();
        mm.coverAudioClips = new[] { Clip(5, "first"), Clip(5, "second") };
        GameObject button = Add<MyButton>("TellAboutCoverButton").gameObject;
        Engine.Frame();
        var heard = new List<string>();
        // Three taps over two clips: the third wraps round to the first, even though each tap
        // comes while the last five-second clip could still be playing.
        for (int i = 0; i < 3; i++)
        {
            Tap(button);
            heard.Add(Playing("MM"));
        }
        Assert.Equal(new[] { "first", "second", "first" }, heard);
    }

    static TrackableBehaviour SimpleGuide()
    {
        // Audio, animator and MMSimple all sit on the target object itself.
        TrackableBehaviour target = Target("MM_Simple");
        target.gameObject.AddComponent<AudioSource>();
        target.gameObject.AddComponent<Animator>();
        target.gameObject.AddComponent<MMSimple>();
        return target;
    }

    [Fact]
    public void Simple_guide_talks_on_his_target_in_turn_and_stops_when_it_is_lost()
    {
        TrackableBehaviour target = SimpleGuide();
        Animator animator = target.GetComponent<Animator>();
        Add<AudioListMMSimple>("AudioListMMSimple").audioClips = new[] { Clip(3, "first"), Clip(3, "second") };
        Engine.Frame();

        var heard = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            // Each new sighting plays the next clip in the list and sets the talk flag.
            See(target);
            heard.Add(Playing("MM_Simple"));
            Assert.True(animator.GetBool("talk"));
            // 2.1 seconds into a three-second clip the talk flag is already off.
            Engine.Run(2.1f);
            Assert.False(animator.GetBool("talk"));
            // Losing the target stops the clip.
            See(target, false);
            Assert.Null(Playing("MM_Simple"));
        }
        Assert.Equal(new[] { "first", "second", "first" }, heard);
    }

    [Fact]
    public void Simple_guide_without_his_clips_stays_quiet_until_they_come()
    {
        TrackableBehaviour target = SimpleGuide();
        Engine.Frame();
        // TrackableBehaviour.SetStatus catches a handler's exception and logs it, so the test
        // reads the log to be sure none was thrown.
        See(target);
        Assert.Null(Playing("MM_Simple"));
        Assert.False(Logged("Exception"));
        See(target, false);
        // The list appears only after the guide has started; the next sighting finds it and plays
        // its first clip.
        Add<AudioListMMSimple>("AudioListMMSimple").audioClips = new[] { Clip(3, "first") };
        See(target);
        Assert.Equal("first", Playing("MM_Simple"));
    }

    [Fact]
    public void Rooster_tells_its_clips_in_turn_and_crows_with_its_animation()
    {
        Rooster rooster = Add<AudioSource>("Rooster").gameObject.AddComponent<Rooster>();
        Animator animator = rooster.gameObject.AddComponent<Animator>();
        rooster.clipsModel = new[] { Clip(5, "first"), Clip(5, "second") };
        rooster.clipKuKARiKu = Clip(2, "crow");
        GameObject tell = Add<MyButton>("RoosterTellButton").gameObject;
        GameObject crow = Add<MyButton>("RoosterButton").gameObject;
        Engine.Frame();
        var heard = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            // As with the guide, three taps over two clips wrap round to the first.
            Tap(tell);
            heard.Add(Playing("Rooster"));
        }
        Assert.Equal(new[] { "first", "second", "first" }, heard);

        // The crow plays its own clip and sets the action flag; 2.46 seconds later the flag is off
        // again.
        Tap(crow);
        Assert.Equal("crow", Playing("Rooster"));
        Assert.True(animator.GetBool("action"));
        Engine.Run(2.46f);
        Assert.False(animator.GetBool("action"));
    }

    [Fact]
    public void Bug_monitor_moves_under_the_seen_bug_target()
    {
        TrackableBehaviour page = Target("Page_Bug");
        Add<ShowBugs>("Bugs").prefab = Engine.Prefab(() => new GameObject("Monitor"));
        Engine.Frame();
        // No monitor exists until the bug page is seen; then it becomes a child of that target.
        Assert.Null(GameObject.Find("Monitor(Clone)"));
        See(page);
        Assert.Equal(page.transform, GameObject.Find("Monitor(Clone)").transform.parent);
    }

    [Fact]
    public void Background_turns_and_unless_simple_grows_and_shrinks_every_two_seconds()
    {
        BGMotion motion = Add<BGMotion>("Background");
        motion.degreesPerSec = 90;
        BGMotion simple = Add<BGMotion>("Simple");
        simple.simple = true;
        Engine.Run(1);
        // 90 degrees a second for one second turns z to 90, compared to one decimal place.
        Assert.Equal(90, motion.transform.localRotation.eulerAngles.z, 1);
        Engine.Run(3);
        // Four seconds in, the background has grown past 1.1; one second later it is smaller
        // again, while the simple one keeps scale 1.
        Assert.True(motion.transform.localScale.x > 1.1f);
        float grown = motion.transform.localScale.x;
        Engine.Run(1);
        Assert.True(motion.transform.localScale.x < grown);
        Assert.Equal(1, simple.transform.localScale.x);
    }
}
