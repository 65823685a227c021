/*
 * Downloads the dataset's .xml and .dat files from a server into the app's persistent data folder
 * at startup. When ActiveDataSetButton is pressed, it waits for Vuforia to start, loads the
 * dataset from that folder and attaches a prefab to each of its trackables. The download and the
 * load are not linked, so the load only finds the dataset if the files are already on disk by
 * then.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Vuforia;
using UnityEngine.Networking;

public class DatasetLoader : MonoBehaviour
{
    public GameObject[] Model;
    /// <summary>
    /// Advanced for each attached trackable and never reset, so Model needs one prefab per
    /// trackable matched across all loads.
    /// </summary>
    private int countModel = 0;

    public string url = "http://203.0.113.10:88/Test/";
    string nameDataSet = "MM_WaterPlanet";

    void Start()
    {
        StartCoroutine(LoadDataSetWWW(nameDataSet, ".xml"));
        StartCoroutine(LoadDataSetWWW(nameDataSet, ".dat"));
    }

    public void ActiveDataSetButton()
    {
        Vuforia.VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
    }
    
    private void OnVuforiaStarted()
    {
        string path = Application.persistentDataPath + "/MM_WaterPlanet.xml";
        bool success = LoadDataSet(path, VuforiaUnity.StorageType.STORAGE_ABSOLUTE);

        if (success)
        {
            Debug.Log("Dataset Loaded");
        }
        else {
            Debug.Log("Dataset Load Failed");
        }
    }

    bool LoadDataSet(string dataSetPath, VuforiaUnity.StorageType storageType)// Load and Activate Vuforia DataSet on demand
    {
        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // The tracker is stopped before datasets are swapped and restarted only after the new one
        // is activated. An early return below leaves it stopped.
        objectTracker.Stop();  // stop tracker so that we can add new dataset

        IEnumerable<DataSet> activeDataSets = objectTracker.GetActiveDataSets();
        // ToList copies the active set first so that deactivating does not change the sequence
        // being iterated.
        foreach (var ds in activeDataSets.ToList())
        {
            objectTracker.DeactivateDataSet(ds);           // deactivate other datasets
        }

        if (!DataSet.Exists(dataSetPath, storageType))
        {
            Debug.LogError("Data set " + dataSetPath + " does not exist.");
            return false;
        }

        DataSet dataSet = objectTracker.CreateDataSet();  // create an empty dataset

        if (!dataSet.Load(dataSetPath, storageType))     // load dataSet
        {
            Debug.LogError("Failed to load data set " + dataSetPath + ".");
            return false;
        }

        objectTracker.ActivateDataSet(dataSet);           // activate dataSet
        objectTracker.Start();                            // start tracking

        AttachContentToTrackables(dataSet);               // attach content on loaded trackables

        return true;
    }

    void AttachContentToTrackables(DataSet dataSet)
    {
        IEnumerable<TrackableBehaviour> tbs = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
        // Loop over all trackables
        foreach (TrackableBehaviour tb in tbs)
        {
            // Only trackables from the dataset just loaded get content; any others known to the
            // state manager are left alone.
            if (dataSet.Contains(tb.Trackable))
            {
                GameObject newGameObject = tb.gameObject;
                newGameObject.AddComponent<DefaultTrackableEventHandler>();
                // Each prefab is placed at 0.7 scale, 0.35 units above the target's origin, with
                // no rotation.
                GameObject objModel = Instantiate(Model[countModel]);
                objModel.transform.parent = tb.transform;
                objModel.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                objModel.transform.localPosition = new Vector3(0.0F, 0.35F, 0.0F);
                objModel.transform.localRotation = Quaternion.identity;
                objModel.active = true;
                tb.gameObject.active = true;
                countModel++;
            }
        }
    }

    IEnumerator LoadDataSetWWW(string nameDataSet, string expansion)
    {
        string path = url + nameDataSet + expansion;
        // Start a download of the given URL
        print(path);
        var www = UnityWebRequest.Get(path);

        // Wait for download to complete
        yield return www.Send();

        // On a request error nothing is written, so a later load fails unless a copy is already on
        // disk.
        if (www.error != null)
        {
            Debug.Log("Не удалось отправить запрос на сервер");
            yield break;
        }

        //Sprawdzanie czy plik z datasetem jest w sd Androida
        string filePath = Path.Combine(Application.persistentDataPath, nameDataSet + expansion);

        // An existing file is kept as is, so a downloaded copy never replaces it.
        if (!File.Exists(filePath))
        {
            // If a file isn't found, create a file
            File.WriteAllBytes(filePath, www.downloadHandler.data);
        }
    }
}
