/*
 * Keeps one hidden instance of a prefab and shows it under a tracked target when ARTrigger reports
 * a target whose name contains "Bug" as active.
 */
using UnityEngine;

public class ShowBugs : MonoBehaviour
{
    public GameObject prefab;
    private GameObject bugMonitor;

    void OnEnable()
    {
        ARTrigger.OnActiveTarget += ShowMonitorBug;
    }

    void OnDisable()
    {
        ARTrigger.OnActiveTarget -= ShowMonitorBug;
    }

    // Start is called before the first frame update
    void Start()
    {
        bugMonitor = Instantiate(prefab);
        bugMonitor.SetActive(false);
    }

    private void ShowMonitorBug(string nameTarget, bool active)
    {
        // Deactivation events are ignored, so the monitor stays visible under the last matched
        // target.
        if(nameTarget.IndexOf("Bug") > -1 && active)
        {
            // GameObject.Find returns only active objects with this exact name.
            GameObject findTrackingTarget = GameObject.Find(nameTarget);
            if(findTrackingTarget != null)
            {
                // SetParent with one argument keeps the monitor's world position, not its local
                // offset.
                bugMonitor.transform.SetParent(findTrackingTarget.transform);
                bugMonitor.SetActive(active);
            }
        }   
    }
}
