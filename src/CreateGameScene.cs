/*
 * Builds the AR scene for the bundle chosen in DataManager.currentLoadBundel. Start loads that
 * bundle file from persistent storage and creates the default prefabs from it. If the version
 * check passes, it waits for Vuforia to start and then loads the bundle's XML dataset. Loading the
 * dataset replaces every active dataset, renames the matching trackable objects in order, and
 * parents to each one any bundle prefab whose name appears in its new name. A separate coroutine
 * places the prefabSimpleMM guide under an "MM_Simple" object after three seconds, and the
 * ARTrigger event reveals it once that target is reported active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using System.Linq;

public class CreateGameScene : MonoBehaviour {

    private ObjectTracker objectTracker;
    /// <summary>
    /// Set once in Start by LoadAssetBundel and unloaded, together with every object loaded from
    /// it, in OnDestroy; CreatePrefabs returns null while it is null.
    /// </summary>
    private AssetBundle myLoadedAssetBundle;
    private GameObject mainScene;
    public GameObject prefabSimpleMM;
    public GameObject updateMessage;
    /// <summary>
    /// Stays null until WaitCreateDefaultPrefab finds "MM_Simple", so target events that arrive
    /// before then are ignored.
    /// </summary>
    private GameObject simpleMM;
    private string[] namePrefabsFromBundel;

    /// <summary>
    /// Created from the bundle in Start; an active scene object with the same name is deactivated
    /// first, so afterwards only the bundle copy is active.
    /// </summary>
    public string[] defNamesPrefabs = new string[2] { "Canvas", "AudioListMMSimple"};	

	void OnEnable ()
    {//подписываем трекер на событие для активации маркеров
        ARTrigger.OnActiveTarget +=ActiveTarget;
	}

    void OnDisable()
    {//отписываем трекер от события для активации маркеров
        ARTrigger.OnActiveTarget -=ActiveTarget;
    }

    void OnDestroy()
    {//выгружаем сценарий
        if (myLoadedAssetBundle != null)
        {
            myLoadedAssetBundle.Unload(true);
        }
    }

    // Use this for initialization
    void Start()
    {//получаем названия префабов из контейнера
       // The bundle must be loaded before the loop below, because CreatePrefabs returns null while
       // myLoadedAssetBundle is null.
       namePrefabsFromBundel = GetNamesPrefabs();

        //загрузка асет банделя
        LoadAssetBundel();


        foreach(string name in defNamesPrefabs)
        {
            // GameObject.Find only returns active objects, so a scene copy that is already
            // inactive is left as it is.
            GameObject objectPrefab = GameObject.Find(name);

            if (objectPrefab != null)
            {
                objectPrefab.SetActive(false);
            }
            CreatePrefabs(name);
        }

        //проверка текущей версии приложения
        if (ChackCurrentVersionApp() == false)
            return;

        // When the version check fails, neither the dataset nor the guide is set up, but the
        // default prefabs above have already been created.
        ActiveDataSetButton();

        StartCoroutine(WaitCreateDefaultPrefab(prefabSimpleMM));
    }

    //проверка текущей версии приложения
    bool ChackCurrentVersionApp()
    {
        // With no "VersionApp" object in the scene, the check passes.
        GameObject obj = GameObject.Find("VersionApp");

        if (obj == null)
        {
            return true;
        }
        else
        {
            ControlVersionApp controlApp = obj.GetComponent<ControlVersionApp>();
           
            // Example: an app version of 3 against a required 4 shows the update message and
            // returns false; a required 3 or lower hides the message and returns true.
            if (DataManager.versionApp >= controlApp.versionApp)
            {
                updateMessage.SetActive(false);
                return true;
            }
            else
            {
                CreateMessageForUpdate();                
                return false;
            }
        }
    }

    void CreateMessageForUpdate()
    {
        // The coroutine returns to scene 0 after eight seconds while the message is shown.
        StartCoroutine(GoToMainMenu());

        GameObject canvas = GameObject.Find("Canvas");
        // The scene's own Canvas was deactivated in Start and Find skips inactive objects, so this
        // is the bundle's Canvas clone, which CreatePrefabs renamed to exactly "Canvas".
        canvas.AddComponent<ShowMessageUpdate>();
        canvas.GetComponent<ShowMessageUpdate>().ShowMessage(updateMessage);
    }

    IEnumerator GoToMainMenu()
    {
        yield return new WaitForSeconds(8);
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Handles ARTrigger.OnActiveTarget for any target whose name contains "MM_Simple"; it only
    /// shows the guide and never hides it.
    /// </summary>
    void ActiveTarget(string nameTarget, bool active)
    {
        // The guide is made three seconds after the start, and only where his target is found.
        if (nameTarget.IndexOf("MM_Simple") > -1 && active == true && simpleMM != null)
        {
            simpleMM.SetActive(true);
        }
    }

    public void ActiveDataSetButton()
    {
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
    }

    /// <summary>
    /// Called once Vuforia has started, so the tracker exists when LoadDataSet asks for it; the
    /// file is read from persistentDataPath/&lt;nameDataSet&gt;.xml, where LoaderContents saves it.
    /// </summary>
    void OnVuforiaStarted()
    {
        string nameDataSetTmp = Application.persistentDataPath + "/" + DataManager.currentLoadBundel.nameDataSet + ".xml";
      
        bool isDataSetLoaded = LoadDataSet(nameDataSetTmp, VuforiaUnity.StorageType.STORAGE_ABSOLUTE);

        if (isDataSetLoaded)
        {
            Debug.Log("Dataset Loaded");
        }
        else
        {
            Debug.Log("Dataset Load Failed");
        }
    }
    private bool LoadDataSet(string dataSetPath, VuforiaUnity.StorageType storageType)
    {
        objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // The tracker is restarted only after a new dataset loads, so if a load fails, tracking
        // stays stopped with no active dataset.
        objectTracker.Stop();

        IEnumerable<DataSet> activeDateSet = objectTracker.GetActiveDataSets();

        // Iterating a copy means that deactivating datasets does not change the collection being
        // walked.
        List<DataSet> checkDS = activeDateSet.ToList();

        foreach (DataSet ds in checkDS)
        {
            objectTracker.DeactivateDataSet(ds);
        }

        // Exists checks whether the file is present for the given storage type, here an absolute
        // path.
        if (!DataSet.Exists(dataSetPath, storageType))
        {
            Debug.LogError("Data set " + dataSetPath + " does not exist.");
            return false;
        }

        DataSet dataSet = objectTracker.CreateDataSet();
        if (!dataSet.Load(dataSetPath, storageType))
        {
            Debug.LogError("Failed to load data set " + dataSetPath + ".");
            return false;
        }

        objectTracker.ActivateDataSet(dataSet);
        objectTracker.Start();

        AttachContentToTrackables(dataSet);
        return true;
    }

    bool ChackLaodDataset(DataSet dataSet)
    {
        IEnumerable<Trackable> listDataSet = dataSet.GetTrackables();

        foreach (Trackable data in listDataSet)
        {
            print(data.Name);
        }
        return false;
    }

    /// <summary>
    /// Walks every trackable behaviour and keeps those that belong to dataSet. It renames them in
    /// order with the dataset's trackable names, using countDataSet as the index into that list. It
    /// then creates each bundle prefab whose name is a substring of the new name and resets it to
    /// the target's origin.
    /// </summary>
    void AttachContentToTrackables(DataSet dataSet)
    {
        List<string> listNameDataSet = new List<string>();
        int countDataSet = 0;

        IEnumerable<TrackableBehaviour> trackableBehaviours = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
        IEnumerable<Trackable> listDataSet = dataSet.GetTrackables();

        foreach (Trackable data in listDataSet)
        {
            listNameDataSet.Add(data.Name);            
        }

        namePrefabsFromBundel = GetNamesPrefabs();

        foreach (TrackableBehaviour behaviour in trackableBehaviours)
        {
            if (dataSet.Contains(behaviour.Trackable))
            {
                // Behaviours beyond the number of names are skipped; for example, 3 names and 4
                // matching behaviours leave the fourth untouched.
                if (listNameDataSet.Count == countDataSet)
                    continue;

                GameObject targetTmp = behaviour.gameObject;
                // Names are assigned by position, not looked up from behaviour.Trackable, so the
                // pairing depends on both sequences being in the same order.
                targetTmp.name = listNameDataSet[countDataSet];                
                countDataSet++;

                //добавляем компонент источника данных, если он не добавлен
                if (targetTmp.GetComponent<ARTrigger>() == null)
                {
                    // Both components are added together, and the check looks only for ARTrigger,
                    // so an object that already has ARTrigger gets neither.
                    targetTmp.AddComponent<DefaultTrackableEventHandler>();
                    targetTmp.AddComponent<ARTrigger>();
                }

                GameObject gameObjTmp = null;
                
                // Every matching name creates an instance, and gameObjTmp keeps the result of the
                // last match; for example, target "MM_Simple_1" with names "MM" and "MM_Simple"
                // creates both.
                foreach (string namePrefabTmp in namePrefabsFromBundel)
                {
                    if (targetTmp.name.IndexOf(namePrefabTmp) > -1)
                    {
                        gameObjTmp = CreatePrefabs(namePrefabTmp);
                    }
                    else
                    {
                    }
                }

                if (gameObjTmp == null)
                    continue;

                gameObjTmp.transform.parent = behaviour.transform;
                // The target is moved to the world origin, and the prefab is then set to zero
                // local position, unit scale and no rotation under it.
                behaviour.transform.position = new Vector3(0.0F, 0.0F, 0.0F);
                gameObjTmp.transform.localPosition = new Vector3(0, 0, 0);
                gameObjTmp.transform.localScale = new Vector3(1, 1, 1);                
                gameObjTmp.transform.localRotation = Quaternion.identity; //resetting rotation
                gameObjTmp.SetActive(true);
                behaviour.gameObject.SetActive(true);
            }
        }
    }

    void SettingTarget (TrackableBehaviour trackableBehaviour, string nameTargets)
    {

    }

    //creat prefab
    GameObject CreatePrefabs (string namePrefab)
    {
        // Returns null when the bundle did not load or does not contain the asset, so callers have
        // to handle null.
        if (myLoadedAssetBundle == null)
        {
            return null;
        }

        if (myLoadedAssetBundle.Contains(namePrefab) == false)
        {
            return null;
        }
        
        UnityEngine.Object asset = myLoadedAssetBundle.LoadAsset(namePrefab);
        // The clone is renamed to the plain asset name, so that GameObject.Find("Canvas") finds it
        // rather than "Canvas(Clone)".
        GameObject trackerObj = Instantiate(asset) as GameObject;
        trackerObj.transform.name = namePrefab;
        trackerObj.SetActive(true);

        return trackerObj;
    }


    void LoadAssetBundel()
    {
        Debug.Log(Application.persistentDataPath + "/" + DataManager.currentLoadBundel.nameBundel);
        // LoadFromFile returns null if the file cannot be loaded, and in that case every later
        // CreatePrefabs call returns null.
        myLoadedAssetBundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/" + DataManager.currentLoadBundel.nameBundel);
    }

    string[] GetNamesPrefabs()
    {//получаем масси с именами всех префабов, которые должны быть созданых данным контеннером
        // namePrefab is a '%'-separated list, so "A%B" gives "A" and "B"; a trailing '%' adds an
        // empty entry, which passes the IndexOf test for every target name.
        return DataManager.currentLoadBundel.namePrefab.Split('%');
    }

    IEnumerator WaitCreateDefaultPrefab(GameObject prefab)
    {
        yield return new WaitForSeconds(3);
        // Find only sees active objects, so the target must be active at this moment and named
        // exactly "MM_Simple", for example after AttachContentToTrackables has renamed it.
        GameObject targetMMSimple = GameObject.Find("MM_Simple");

        if (targetMMSimple != null)
        {
            simpleMM = Instantiate(prefab);
            // The guide is kept hidden until ActiveTarget reports that the target has been found.
            simpleMM.SetActive(false);
            simpleMM.transform.name = prefab.name;            
            simpleMM.transform.SetParent(targetMMSimple.transform);
        }
    }
}
