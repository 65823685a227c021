/*
 * Once Vuforia has started, loads a dataset from the app's persistent data folder, makes it the
 * only active dataset and restarts tracking. Each trackable behaviour still carrying the default
 * name "New Game Object" is then renamed and given tracking-event and turn-off components. If a
 * prefab is set, it also gets an instance of that prefab at tiny scale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vuforia;

public class SDCardDataSetLoader : MonoBehaviour {
    public GameObject augmentationObject     = null; // The prefab with the preferred augmentation
    public string     dataSetName            = "MM_WaterPlanet"; // The name of the dataset with the model targets, only the name without xml

    void Start () {
        VuforiaARController.Instance.RegisterVuforiaStartedCallback (LoadDataSet);
    }

    private void LoadDataSet () {
        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker> ();
        objectTracker.Stop ();

        // ToList copies the set so that deactivating does not alter the sequence being iterated.
        foreach (var ds in objectTracker.GetActiveDataSets ().ToList ()) { objectTracker.DeactivateDataSet (ds); }

        string dataSetPath = Application.persistentDataPath + "/" + dataSetName + ".xml"; // z důvodu programování jsou data na sd karte ale v Android/data/Package/Files

        if (!DataSet.Exists (dataSetPath, VuforiaUnity.StorageType.STORAGE_ABSOLUTE)) {
            Debug.LogError ("Data set " + dataSetPath + " does not exist.");
            return;
        }
        print ("good path");
        DataSet dataSet = objectTracker.CreateDataSet();
        if (dataSet.Load (dataSetPath, VuforiaUnity.StorageType.STORAGE_ABSOLUTE)) {
            // The tracker was already stopped above. Failures to activate or start are only logged
            // and do not stop the attaching below.
            objectTracker.Stop ();

            if (!objectTracker.ActivateDataSet (dataSet)) {
                Debug.Log ("<color=yellow>Failed to Activate DataSet: " + dataSetName + "</color>");
            }

            if (!objectTracker.Start ()) { Debug.Log ("<color=yellow>Tracker Failed to Start.</color>"); }

            int counter = 0;

            IEnumerable<TrackableBehaviour> tbs = TrackerManager.Instance.GetStateManager ().GetTrackableBehaviours ();
            foreach (TrackableBehaviour tb in tbs) {
                // Only behaviours with this default name are handled, so ones already named in the
                // scene get no extra components or content.
                if (tb.name == "New Game Object") {
                    // change generic name to include trackable name
                    tb.gameObject.name = ++counter + ":DynamicImageTarget-" + tb.TrackableName;

                    // add additional script components for trackable
                    tb.gameObject.AddComponent<DefaultTrackableEventHandler> ();
                    tb.gameObject.AddComponent<TurnOffBehaviour> ();

                    if (augmentationObject != null) {
                        // instantiate augmentation object and parent to trackable
                        GameObject augmentation = Instantiate (augmentationObject);
                        augmentation.transform.parent              = tb.gameObject.transform;
                        augmentation.transform.localPosition       = new Vector3 (0f, 0f, 0f);
                        augmentation.transform.localRotation       = Quaternion.identity;
                        // The prefab sits at the target's origin with no rotation, at 0.005 scale.
                        augmentation.transform.localScale          = new Vector3 (0.005f, 0.005f, 0.005f);
                        augmentation.gameObject.SetActive (true);
                    } else {
                        Debug.Log ("<color=yellow>Warning: No augmentation object specified for: " + tb.TrackableName + "</color>");
                    }
                }
            }
        } else {
            Debug.LogError ("<color=yellow>Failed to load dataset: '" + dataSetName + "'</color>");
        }
    }
}
