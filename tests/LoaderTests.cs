/*
 * Downloads packs from a local ContentServer and follows them through the app: the catalogue menu,
 * the node for one pack, the list of downloaded magazines, the game scene that puts prefabs on
 * targets, several other loaders and scene navigation. The steps hand state to each other through
 * files in dataPath, PlayerPrefs keys such as NamesAssetBundels and Issue1_Image, and
 * DataManager's static fields, all of which the tests read directly. The constructor starts the
 * server over a folder under dataPath and Dispose stops it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>
/// Packs downloaded, listed and opened; data sets, test loaders and navigation.
/// </summary>
public class LoaderTests : Scene
{
    readonly string serverPath;
    readonly ContentServer server;

    public LoaderTests()
    {
        // Files written here are what the server hands out; server.url is the prefix for every
        // address the tests give.
        serverPath = Path.Combine(dataPath, "server");
        Directory.CreateDirectory(serverPath);
        server = new ContentServer(serverPath);
    }

    public override void Dispose()
    {
        // The server is stopped first, then Scene's own disposal runs.
        server.Dispose();
        base.Dispose();
    }

    void Serve(string file, string text) { File.WriteAllText(Path.Combine(serverPath, file), text); }

    static string DataSetXml(params string[] targets)
    {
        // For example DataSetXml("Fish") gives one ImageTarget named Fish under Tracking, which
        // DataSet.Load turns into one target with its own TrackableBehaviour.
        return "<QCARConfig><Tracking>" + string.Concat(targets.Select(t => "<ImageTarget name=\"" + t + "\" />")) + "</Tracking></QCARConfig>";
    }

    // A pack on the server: bundle, data set and cover.
    void ServePack()
    {
        // The bundle's lines name what it holds; FindPair is the prefab name the pack node asks
        // for.
        Serve("Issue1", "Canvas\nFindPair\n");
        Serve("Issue1Targets.xml", DataSetXml("MM_Simple", "Issue1_FindPair"));
        Serve("Issue1Targets.dat", "dat");
        // The cover is served as .png; the node stores it on the device as Issue1.jpg.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "cover.png"), Path.Combine(serverPath, "Issue1.png"));
    }

    static GameObject Row(params string[] children)
    {
        // A row prefab with a RectTransform root and one RectTransform child per name.
        return Engine.Prefab(() =>
        {
            GameObject root = new GameObject("Row");
            root.AddComponent<RectTransform>();
            foreach (string child in children) Obj(child, root).AddComponent<RectTransform>();
            return root;
        });
    }

    // The menu: the pack catalogue's rows, each with a Load or Delete button; a blank line is skipped.
    LoaderGUI Catalogue()
    {
        // Entries are name%title; the blank line gets no row and no number, so Summer's row reads
        // "1 Summer".
        Serve("catalogue.txt", "Issue1%Spring\n\nIssue2%Summer\n");
        Add<DataManager>("DataManager");
        Add<InstPrefabFormBundel>("Loader").url = server.url;
        LoaderGUI loader = Add<LoaderGUI>("LoaderGUI");
        GameObject row = Row("TitleText", "ClickButton", "LoaderBar");
        row.transform.Find("TitleText").gameObject.AddComponent<Text>();
        row.transform.Find("ClickButton").gameObject.AddComponent<Button>();
        Label("Text", row.transform.Find("ClickButton").gameObject);
        loader.prefab = (RectTransform)row.transform;
        loader.content = Add<RectTransform>("Content");
        loader.url = server.url + "catalogue.txt";
        // The second frame lets the catalogue request made by UpdateItems finish.
        Engine.Frame();
        loader.UpdateItems();
        Engine.Frame();
        return loader;
    }

    [Fact]
    public void Catalogue_ending_with_newline_lists_packs_that_load_and_delete()
    {
        Serve("Issue1", "Canvas\n");
        Transform[] rows = Catalogue().content.Cast<Transform>().ToArray();
        Assert.Equal(2, rows.Length);
        Assert.Equal("1 Summer", rows[1].Find("TitleText").GetComponent<Text>().text);
        Button button = rows[0].Find("ClickButton").GetComponent<Button>();
        Text buttonText = button.GetComponentInChildren<Text>();
        Assert.Equal("Load", buttonText.text);

        // Load downloads the bundle, records its name in DataManager and in PlayerPrefs as
        // "Issue1%", and the button switches to Delete.
        button.onClick.Invoke();
        Engine.Frame();
        Assert.True(File.Exists(Path.Combine(dataPath, "Issue1")));
        Assert.Equal(new[] { "Issue1" }, DataManager.namesBundels);
        Assert.Equal("Issue1%", PlayerPrefs.GetString("NamesAssetBundels"));
        Assert.Equal("Delete", buttonText.text);

        // Delete on the same button undoes each of these, down to an empty PlayerPrefs string.
        button.onClick.Invoke();
        Assert.False(File.Exists(Path.Combine(dataPath, "Issue1")));
        Assert.Empty(DataManager.namesBundels);
        Assert.Equal("", PlayerPrefs.GetString("NamesAssetBundels"));
        Assert.Equal("Load", buttonText.text);

        // Issue2 is not on the server: nothing is recorded and the row still offers Load.
        button = rows[1].Find("ClickButton").GetComponent<Button>();
        button.onClick.Invoke();
        Engine.Frame();
        Assert.False(File.Exists(Path.Combine(dataPath, "Issue2")));
        Assert.Empty(DataManager.namesBundels);
        Assert.Equal("Load", button.GetComponentInChildren<Text>().text);
        // The loader bar is hidden again after the failed download.
        Assert.False(rows[1].Find("LoaderBar").gameObject.activeSelf);
    }

    [Fact]
    public void Catalogue_keeps_its_rows_when_the_server_fails()
    {
        LoaderGUI loader = Catalogue();
        // An address the server does not have: the update fails, the two rows built before stay,
        // and no exception is logged.
        loader.url = server.url + "missing.txt";
        loader.UpdateItems();
        Engine.Frame();
        Assert.Equal(2, loader.content.Cast<Transform>().Count());
        Assert.False(Logged("Exception"));
    }

    [Fact]
    public void Pack_downloaded_before_this_start_deletes_from_the_catalogue()
    {
        // Both packs exist only from files and prefs written before the menu starts, so the rows
        // open with Delete.
        foreach (string pack in new[] { "Issue1", "Issue2" }) File.WriteAllText(Path.Combine(dataPath, pack), "Canvas\n");
        PlayerPrefs.SetString("NamesAssetBundels", "Issue1%Issue2%");
        Button button = Catalogue().content.Cast<Transform>().Last().Find("ClickButton").GetComponent<Button>();
        Assert.Equal("Delete", button.GetComponentInChildren<Text>().text);

        // Deleting Issue2 keeps Issue1 in both the static list and PlayerPrefs, and logs no error.
        button.onClick.Invoke();
        Assert.False(File.Exists(Path.Combine(dataPath, "Issue2")));
        Assert.Equal(new[] { "Issue1" }, DataManager.namesBundels);
        Assert.Equal("Issue1%", PlayerPrefs.GetString("NamesAssetBundels"));
        Assert.Equal("Load", button.GetComponentInChildren<Text>().text);
        Assert.False(Logged("Error"));
    }

    LoaderBundelsNode Node()
    {
        // LoaderContents shares the DataManager object.
        Add<DataManager>("DataManager").gameObject.AddComponent<LoaderContents>();
        LoaderBundelsNode node = Add<LoaderBundelsNode>("Issue1");
        node.nameBundel = "Issue1";
        node.urlAssetBundel = server.url + "Issue1";
        node.namePrefabs = "FindPair";
        node.nameDataSet = "Issue1Targets";
        // A folder address: the data set's .xml and .dat are fetched from it under nameDataSet.
        node.urlDataSet = server.url;
        node.urlImg = server.url + "Issue1.png";
        node.buttonText = Label("Text", node.gameObject);
        Engine.Frame();
        return node;
    }

    [Fact]
    public void Pack_node_downloads_registers_and_deletes_the_pack()
    {
        ServePack();
        LoaderBundelsNode node = Node();
        Assert.Equal("Load", node.buttonText.text);

        // One click downloads bundle, data set and cover, keeps the cover as Issue1.jpg under
        // Issue1_Image and adds one bundle entry.
        node.ClickButton();
        Engine.Frame();
        foreach (string file in new[] { "Issue1", "Issue1Targets.xml", "Issue1Targets.dat", "Issue1.jpg" })
            Assert.True(File.Exists(Path.Combine(dataPath, file)), file);
        Assert.Equal("Issue1%", PlayerPrefs.GetString("NamesAssetBundels"));
        Assert.Equal("Issue1.jpg", PlayerPrefs.GetString("Issue1_Image"));
        Assert.Equal("FindPair", DataManager.bundles.Single().namePrefab);
        Assert.Equal("Delete", node.buttonText.text);

        // The second click removes every file whose name starts with Issue1 and empties
        // DataManager.bundles.
        node.ClickButton();
        Assert.DoesNotContain(Directory.GetFiles(dataPath), f => Path.GetFileName(f).StartsWith("Issue1"));
        Assert.Empty(DataManager.bundles);
        Assert.Equal("Load", node.buttonText.text);
    }

    [Fact]
    public void Pack_node_with_a_missing_address_reports_a_failed_load()
    {
        ServePack();
        bool? loaded = null;
        // OnLoaded is static, so the handler is removed in finally.
        LoaderContents.Loaded record = (valid, name) => loaded = valid;
        LoaderContents.OnLoaded += record;
        try
        {
            LoaderBundelsNode node = Node();
            // Both bundle and data set point at addresses the server lacks.
            node.urlAssetBundel = server.url + "Missing";
            node.urlDataSet = server.url + "missing/";
            node.ClickButton();
            Engine.Frame();
            // The load is reported as failed, the request error is logged, and no file, name or
            // Delete label is left behind.
            Assert.False(loaded);
            Assert.False(File.Exists(Path.Combine(dataPath, "Issue1Targets.xml")));
            Assert.True(Logged("Не удалось отправить запрос на сервер за AssetBundel"));
            Assert.False(File.Exists(Path.Combine(dataPath, "Issue1")));
            Assert.Empty(DataManager.namesBundels);
            Assert.Equal("Load", node.buttonText.text);
        }
        finally { LoaderContents.OnLoaded -= record; }
    }

    [Fact]
    public void Pack_on_the_device_without_its_data_set_gets_it_at_start()
    {
        ServePack();
        // The bundle is on the device but its data set is not; the node fetches the .xml on its
        // own, with no click.
        File.WriteAllText(Path.Combine(dataPath, "Issue1"), "Canvas\n");
        Node();
        Engine.Frame();
        Assert.True(File.Exists(Path.Combine(dataPath, "Issue1Targets.xml")));
    }

    RectTransform ListOfMagazines()
    {
        GameObject row = Row("NameLevel", "ClickButton");
        row.transform.Find("NameLevel").gameObject.AddComponent<Text>();
        row.transform.Find("ClickButton").gameObject.AddComponent<Button>();
        // The button's Image is where the cover goes.
        row.transform.Find("ClickButton").gameObject.AddComponent<Image>();
        Add<DataManager>("DataManager");
        CreateListLevels levels = Add<CreateListLevels>("List");
        levels.prefab = (RectTransform)row.transform;
        levels.content = Add<RectTransform>("Content");
        levels.debudText = Label("DebugText");
        GoToScene goToScene = levels.gameObject.AddComponent<GoToScene>();
        goToScene.loadScreen = Obj("LoadScreen", null, false);
        levels.gameObject.AddComponent<AudioSource>();
        Engine.Frame();
        // Two frames before the list is read.
        Engine.Frame();
        return levels.content;
    }

    [Fact]
    public void Downloaded_magazines_are_listed_with_their_cover_and_open_the_game_scene()
    {
        // Gone is recorded in prefs but has no file, and Single checks that it gets no row.
        PlayerPrefs.SetString("NamesAssetBundels", "Issue1%Gone%");
        PlayerPrefs.SetString("Issue1_Image", "Issue1.jpg");
        PlayerPrefs.SetString("Issue1_Prefab", "FindPair");
        PlayerPrefs.SetString("Issue1_DataSet", "Issue1Targets");
        PlayerPrefs.Save();
        File.WriteAllText(Path.Combine(dataPath, "Issue1"), "Canvas\n");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "cover.png"), Path.Combine(dataPath, "Issue1.jpg"));
        Engine.Reset(dataPath);

        Transform row = ListOfMagazines().Cast<Transform>().Single();
        Assert.Equal("Issue1", row.Find("NameLevel").GetComponent<Text>().text);
        // 32 by 20 is the size the button takes from the cover.
        Assert.Equal(32, ((RectTransform)row.Find("ClickButton")).sizeDelta.x);
        Assert.Equal(20, ((RectTransform)row.Find("ClickButton")).sizeDelta.y);

        // The click makes Issue1 the current bundle and loads scene 3.
        row.Find("ClickButton").GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
        Assert.Equal("Issue1", DataManager.currentLoadBundel.nameBundel);
        Assert.Equal("3", Engine.loadedScene);
    }

    [Fact]
    public void No_downloaded_magazine_gives_one_blocked_row()
    {
        Transform row = ListOfMagazines().Cast<Transform>().Single();
        // With nothing downloaded there is one placeholder row, and clicking it loads no scene.
        Assert.Equal("Нет загруженных журналов", row.Find("NameLevel").GetComponent<Text>().text);
        row.Find("ClickButton").GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
        Assert.Null(Engine.loadedScene);
    }

    GameObject GameScene()
    {
        File.WriteAllText(Path.Combine(dataPath, "Issue1"), "Canvas\nFindPair\n");
        File.WriteAllText(Path.Combine(dataPath, "Issue1Targets.xml"), DataSetXml("MM_Simple", "Issue1_FindPair"));
        // The game scene reads which bundle, prefab and data set to use from currentLoadBundel.
        DataManager.currentLoadBundel = new DataManager.Bundles { nameBundel = "Issue1", namePrefab = "FindPair", nameDataSet = "Issue1Targets" };
        Obj("Canvas");
        CreateGameScene game = Add<CreateGameScene>("GameScene");
        game.prefabSimpleMM = Engine.Prefab(() => new GameObject("MMSimple"));
        // Made inactive and returned, so the version test can tell it from the message shown under
        // Canvas.
        game.updateMessage = Obj("UpdateMessage", null, false);
        return game.updateMessage;
    }

    [Fact]
    public void Game_scene_gives_each_target_its_name_prefab_and_trigger()
    {
        GameScene();
        Engine.Frame();
        // Seen before the guide is made, MM's target brings nothing yet.
        TrackableBehaviour mm = GameObject.Find("MM_Simple").GetComponent<TrackableBehaviour>();
        // Seeing and losing the target this early must not throw.
        See(mm);
        See(mm, false);
        Assert.False(Logged("Exception"));
        var seen = new System.Collections.Generic.List<string>();
        // OnActiveTarget is static; the handler is removed in finally.
        ARTrigger.ActiveTarget record = (name, active) => seen.Add(name + ":" + active);
        ARTrigger.OnActiveTarget += record;
        try
        {
            // After 3.1 seconds the page target has its ARTrigger and its FindPair prefab, and
            // seeing then losing it is reported with its name.
            Engine.Run(3.1f);
            TrackableBehaviour page = GameObject.Find("Issue1_FindPair").GetComponent<TrackableBehaviour>();
            Assert.NotNull(page.GetComponent<ARTrigger>());
            Assert.NotNull(page.transform.Find("FindPair"));
            See(page);
            See(page, false);
            Assert.Equal(new[] { "Issue1_FindPair:True", "Issue1_FindPair:False" }, seen);
            // The guide made under MM_Simple stays hidden until its target is seen.
            Assert.False(mm.transform.Find("MMSimple").gameObject.activeSelf);
            See(mm);
            Assert.True(mm.transform.Find("MMSimple").gameObject.activeSelf);
        }
        finally { ARTrigger.OnActiveTarget -= record; }
    }

    [Fact]
    public void Pack_asking_a_newer_app_shows_the_update_message_and_returns_to_the_menu()
    {
        GameObject updateMessage = GameScene();
        // One version above the app's own makes the pack too new.
        Add<ControlVersionApp>("VersionApp").versionApp = DataManager.versionApp + 1;
        Engine.Frame();
        // The message under Canvas is shown while the one handed in stays hidden, and no targets
        // are made.
        Assert.True(GameObject.Find("Canvas").transform.Find("UpdateMessage").gameObject.activeSelf);
        Assert.False(updateMessage.activeSelf);
        Assert.Empty(TrackerManager.Instance.GetStateManager().GetTrackableBehaviours());
        // After eight seconds the app goes back to scene 0.
        Engine.Run(8);
        Assert.Equal("0", Engine.loadedScene);
    }

    [Fact]
    public void Dataset_loader_downloads_the_set_and_puts_a_model_on_each_target()
    {
        Serve("MM_WaterPlanet.xml", DataSetXml("Fish", "Shell"));
        Serve("MM_WaterPlanet.dat", "dat");
        DatasetLoader loader = Add<DatasetLoader>("DatasetLoader");
        loader.url = server.url;
        loader.Model = new[] { Engine.Prefab(() => new GameObject("Fish")), Engine.Prefab(() => new GameObject("Shell")) };
        // A tenth of a second is enough for the .dat to arrive on the device.
        Engine.Run(0.1f);
        Assert.True(File.Exists(Path.Combine(dataPath, "MM_WaterPlanet.dat")));

        // Activating the set gives each target one model clone, Fish and Shell in the data set's
        // order.
        loader.ActiveDataSetButton();
        TrackableBehaviour[] targets = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().ToArray();
        Assert.Equal(new[] { "Fish(Clone)", "Shell(Clone)" }, targets.Select(t => t.transform.Cast<Transform>().Single().name));
    }

    [Fact]
    public void SD_card_loader_names_the_targets_of_the_set_or_logs_a_missing_one()
    {
        File.WriteAllText(Path.Combine(dataPath, "Set.xml"), DataSetXml("Fish", "Shell"));
        SDCardDataSetLoader loader = Add<SDCardDataSetLoader>("Loader");
        loader.dataSetName = "Set";
        loader.augmentationObject = Engine.Prefab(() => new GameObject("Bubble"));
        Add<SDCardDataSetLoader>("Missing").dataSetName = "None";
        Engine.Frame();
        // Targets are named by a count starting at 1 and their name; only the loader with a prefab
        // puts a Bubble under them.
        Assert.NotNull(GameObject.Find("1:DynamicImageTarget-Fish").transform.Find("Bubble(Clone)"));
        Assert.NotNull(GameObject.Find("2:DynamicImageTarget-Shell"));
        // The loader for a set with no .xml on the device logs that it does not exist.
        Assert.True(Logged("None.xml does not exist"));
    }

    [Fact]
    public void Test_bundle_opens_its_scene_or_logs_the_error()
    {
        File.WriteAllText(Path.Combine(dataPath, "Test"), "Maze\n");
        LoadBundel missing = Add<LoadBundel>("Missing");
        missing.path = "file://" + dataPath + "/";
        missing.bundelName = "None";
        Engine.Frame();
        // A bundle that is not on the device logs exactly one entry and opens no scene.
        Engine.Frame();
        Assert.Single(Engine.log);
        Assert.Null(Engine.loadedScene);

        LoadBundel load = Add<LoadBundel>("Load");
        load.path = missing.path;
        load.bundelName = "Test";
        load.sceneName = "Maze";
        // Two frames let the Test bundle load and open its Maze scene.
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("Maze", Engine.loadedScene);
    }

    [Fact]
    public void Text_fetch_logs_the_text_and_its_line_count()
    {
        Serve("notes.txt", "one\ntwo\nthree");
        Add<LoaderFtp>("LoaderFtp").url = server.url + "notes.txt";
        Engine.Frame();
        Engine.Frame();
        // The log holds the text, a space and newline, then its line count, 3.
        Assert.Equal("one\ntwo\nthree \n3", Engine.log.Single());
    }

    [Fact]
    public void Navigation_loads_scenes_and_quits_on_a_negative_number()
    {
        GameObject menu = Obj("Menu");
        // The menu survives scene loads, so the same GoToScene handles every step.
        UnityEngine.Object.DontDestroyOnLoad(menu);
        GoToScene goToScene = menu.AddComponent<GoToScene>();
        goToScene.loadScreen = Obj("LoadScreen", menu, false);
        menu.AddComponent<AudioSource>();
        Engine.Frame();

        goToScene._GoToScene(2);
        Engine.Frame();
        Assert.Equal("2", Engine.loadedScene);
        goToScene.LoadLevel(5);
        // LoadLevel shows the load screen at once; the scene itself loads on the next frame.
        Assert.True(goToScene.loadScreen.activeSelf);
        Engine.Frame();
        Assert.Equal("5", Engine.loadedScene);
        menu.AddComponent<GotoMainScene>().GoToMainScene();
        Engine.Frame();
        Assert.Equal("0", Engine.loadedScene);
        // The next level after scene 0 is scene 1.
        menu.AddComponent<NextLevel>().GoToNextLevel();
        Engine.Frame();
        Assert.Equal("1", Engine.loadedScene);
        Assert.False(Engine.quit);
        // A negative number quits instead of loading a scene.
        goToScene._GoToScene(-1);
        Assert.True(Engine.quit);
    }
}
