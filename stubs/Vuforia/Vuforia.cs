// Stand-in for the Vuforia AR SDK: a plain replacement with the members the scripts call. A data
// set's .xml names its targets; the host plays the camera by setting a target's status. It is not
// Vuforia.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum StorageType { STORAGE_ABSOLUTE }
    }

    // The AR camera runs from the start, so a callback is called at once.
    public class VuforiaARController
    {
        public static readonly VuforiaARController Instance = new VuforiaARController();

        public void RegisterVuforiaStartedCallback(Action callback) { callback(); }
    }

    public class TrackerManager
    {
        static TrackerManager instance;
        static int madeAt;
        readonly ObjectTracker objectTracker = new ObjectTracker();
        readonly StateManager stateManager = new StateManager();

        // A fresh one for each start of the app.
        public static TrackerManager Instance
        {
            get
            {
                if (instance == null || madeAt != Engine.generation) { instance = new TrackerManager(); madeAt = Engine.generation; }
                return instance;
            }
        }

        public T GetTracker<T>() where T : Tracker { return objectTracker as T; }
        public StateManager GetStateManager() { return stateManager; }
    }

    public class StateManager
    {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return Engine.SceneComponents<TrackableBehaviour>(); }
    }

    public abstract class Tracker { }

    public class ObjectTracker : Tracker
    {
        readonly List<DataSet> activeDataSets = new List<DataSet>();

        public bool Start() { return true; }
        public void Stop() { }
        public DataSet CreateDataSet() { return new DataSet(); }

        public bool ActivateDataSet(DataSet dataSet)
        {
            if (!activeDataSets.Contains(dataSet)) activeDataSets.Add(dataSet);
            return true;
        }

        public bool DeactivateDataSet(DataSet dataSet) { return activeDataSets.Remove(dataSet); }
        public IEnumerable<DataSet> GetActiveDataSets() { return activeDataSets.ToArray(); }
    }

    public class DataSet
    {
        readonly List<Trackable> trackables = new List<Trackable>();

        public static bool Exists(string path, VuforiaUnity.StorageType storageType) { return File.Exists(path); }

        // The targets are the elements under Tracking with a name attribute; each gets an object
        // named "New Game Object" with a TrackableBehaviour.
        public bool Load(string path, VuforiaUnity.StorageType storageType)
        {
            XElement tracking;
            try { tracking = XDocument.Load(path).Descendants("Tracking").FirstOrDefault(); }
            catch (Exception) { return false; }
            if (tracking == null) return false;
            foreach (XElement target in tracking.Elements().Where(e => e.Attribute("name") != null))
            {
                Trackable trackable = new Trackable(target.Attribute("name").Value);
                trackables.Add(trackable);
                new GameObject("New Game Object").AddComponent<TrackableBehaviour>().trackable = trackable;
            }
            return true;
        }

        public IEnumerable<Trackable> GetTrackables() { return trackables.ToArray(); }
        public bool Contains(Trackable trackable) { return trackables.Contains(trackable); }
    }

    public class Trackable
    {
        public string Name { get; private set; }
        internal Trackable(string name) { Name = name; }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED }

        internal Trackable trackable;
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        Status status = Status.NO_POSE;

        public Trackable Trackable { get { return trackable; } }
        public string TrackableName { get { return trackable.Name; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        // For the host: the camera sees (TRACKED) or loses (NO_POSE) the target.
        public void SetStatus(Status newStatus)
        {
            Status previous = status;
            status = newStatus;
            // Like Unity, an exception in a handler is logged and the camera goes on.
            try
            {
                foreach (ITrackableEventHandler handler in handlers.ToArray())
                    if (!(handler is UnityEngine.Object o) || o != null) handler.OnTrackableStateChanged(previous, newStatus);
            }
            catch (Exception e) { Debug.LogError(e); }
        }
    }

    public class DefaultTrackableEventHandler : MonoBehaviour { }

    public class TurnOffBehaviour : MonoBehaviour { }
}
