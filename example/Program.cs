/*
 * Drives the magazine app from a console through the Engine class, in three stages run in order.
 * First it makes a fresh data folder, serves the "pack" folder over a local HTTP server and
 * registers a builder for scene "3". The loader stage clicks the Issue1 node's button. The list
 * stage clicks the cover button of every row. The game stage steps 3.5 seconds, then sets each
 * trackable to TRACKED and then NO_POSE. Engine.Frame between steps runs Start, Update,
 * coroutines, invokes and any pending scene load. The Console lines show the button text, the data
 * folder's files, each row and what each target carries.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The start. Does Unity's part and no more: the loader screen downloads the sample pack from the
/// content server, the list of magazines opens it, and the game scene shows each target to the AR
/// camera. The log is printed as it goes.
/// </summary>
public class Program
{
    /// <summary>
    /// Set once in Main before BuildLoaderNode runs, because the node's URLs are built from
    /// server.url.
    /// </summary>
    static ContentServer server;

    public static void Main()
    {
        // A new GUID per run gives an empty folder, so no files or saved settings from an earlier
        // run are seen; the end of Main deletes it.
        string dataPath = Path.Combine(Path.GetTempPath(), "magazine-" + Guid.NewGuid().ToString("N"));
        Engine.Reset(dataPath);
        server = new ContentServer(Path.Combine(AppContext.BaseDirectory, "pack"));
        Console.WriteLine("content server " + server.url + ", data folder " + dataPath);
        ARTrigger.OnActiveTarget += (nameTarget, active) => Debug.Log("ARTrigger: " + nameTarget + (active ? " seen" : " lost"));
        // Engine.LoadScene only records the scene name; the builder runs at the end of that Frame,
        // after the old root objects are destroyed.
        Engine.AddScene("3", BuildGameScene);

        Console.WriteLine("\n== loader screen");
        GameObject manager = new GameObject("DataManager");
        manager.AddComponent<DataManager>();
        manager.AddComponent<LoaderContents>();
        Button loadButton = BuildLoaderNode();
        // This Frame calls Start on the new behaviours, so the node's button already reads "Load"
        // or "Delete" before the click.
        Engine.Frame();
        loadButton.onClick.Invoke();
        // One more Frame moves each coroutine whose wait is over by one step; the printed button
        // text and file list show how far the load got by then.
        Engine.Frame();
        Console.WriteLine("button: " + loadButton.GetComponentInChildren<Text>().text);
        Console.WriteLine("data folder: " + string.Join(", ", Array.ConvertAll(Directory.GetFiles(dataPath), Path.GetFileName)));

        Console.WriteLine("\n== downloaded magazines");
        RectTransform content = BuildListOfMagazines();
        Engine.Frame();
        // Enumerating a Transform gives its children, so each pass is one row under content,
        // reached by the child names set in the row prefab.
        foreach (Transform row in content)
        {
            Image cover = row.Find("ClickButton").GetComponent<Image>();
            Console.WriteLine("row: " + row.Find("NameLevel").GetComponent<Text>().text + ", cover " + ((RectTransform)cover.transform).sizeDelta.x + "x" + ((RectTransform)cover.transform).sizeDelta.y);
            row.Find("ClickButton").GetComponent<Button>().onClick.Invoke();
        }
        // A scene load asked for by a click happens at the end of this Frame, so the next line can
        // already print Engine.loadedScene.
        Engine.Frame();

        Console.WriteLine("\n== game scene " + Engine.loadedScene + ", pack " + DataManager.currentLoadBundel.nameBundel);
        // At the default deltaTime of 0.02, 3.5 seconds is Math.Round(175) = 175 frames.
        Engine.Run(3.5f);
        foreach (TrackableBehaviour target in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours())
        {
            foreach (Transform child in target.transform) Console.WriteLine(target.name + " carries " + child.name);
            // A Frame after each status change lets the seen and lost reports be handled one at a
            // time.
            target.SetStatus(TrackableBehaviour.Status.TRACKED);
            Engine.Frame();
            target.SetStatus(TrackableBehaviour.Status.NO_POSE);
            Engine.Frame();
        }

        server.Dispose();
        Directory.Delete(dataPath, true);
    }

    static Button BuildLoaderNode()
    {
        // The node is built inactive so that OnEnable and Start only run once SetActive(true) at
        // the end, after every field is set.
        GameObject nodeObject = new GameObject("Issue1");
        nodeObject.SetActive(false);
        LoaderBundelsNode node = nodeObject.AddComponent<LoaderBundelsNode>();
        node.nameBundel = "Issue1";
        node.urlAssetBundel = server.url + "Issue1";
        // Two prefab names joined by '%'.
        node.namePrefabs = "FindPair%Story";
        node.nameDataSet = "Issue1Targets";
        node.urlDataSet = server.url;
        node.urlImg = server.url + "Issue1.png";
        GameObject text = new GameObject("Text");
        text.transform.SetParent(nodeObject.transform);
        node.buttonText = text.AddComponent<Text>();
        Button button = nodeObject.AddComponent<Button>();
        button.onClick.AddListener(node.ClickButton);
        nodeObject.SetActive(true);
        return button;
    }

    static RectTransform BuildListOfMagazines()
    {
        // Objects made inside Prefab are assets: Engine does not list them or run their scripts,
        // and only copies made by Instantiate join the scene.
        GameObject row = Engine.Prefab(() =>
        {
            GameObject root = new GameObject("Level");
            // The row root needs a RectTransform so that it can be cast for levels.prefab;
            // Instantiate keeps copies as RectTransforms.
            root.AddComponent<RectTransform>();
            GameObject title = new GameObject("NameLevel");
            title.AddComponent<Text>();
            title.transform.SetParent(root.transform);
            GameObject click = new GameObject("ClickButton");
            click.AddComponent<RectTransform>();
            click.AddComponent<Button>();
            click.AddComponent<Image>();
            click.transform.SetParent(root.transform);
            return root;
        });
        GameObject list = new GameObject("ListLevels");
        // The list object is kept inactive for the same reason as the loader node: its scripts
        // wake only after prefab, content, debudText and loadScreen are set.
        list.SetActive(false);
        CreateListLevels levels = list.AddComponent<CreateListLevels>();
        levels.prefab = (RectTransform)row.transform;
        levels.content = new GameObject("Content").AddComponent<RectTransform>();
        levels.debudText = new GameObject("DebugText").AddComponent<Text>();
        GoToScene goToScene = list.AddComponent<GoToScene>();
        goToScene.loadScreen = new GameObject("LoadScreen");
        goToScene.loadScreen.SetActive(false);
        list.AddComponent<AudioSource>();
        list.SetActive(true);
        return levels.content;
    }

    static void BuildGameScene()
    {
        GameObject canvas = new GameObject("Canvas");
        GameObject scene = new GameObject("GameScene");
        scene.SetActive(false);
        CreateGameScene game = scene.AddComponent<CreateGameScene>();
        // The guide prefab is an empty asset object, so only its name and transform are copied
        // into the scene.
        game.prefabSimpleMM = Engine.Prefab(() => new GameObject("MMSimple"));
        game.updateMessage = new GameObject("UpdateMessage");
        game.updateMessage.transform.SetParent(canvas.transform);
        scene.SetActive(true);
    }
}
