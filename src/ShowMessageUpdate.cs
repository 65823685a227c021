/*
 * Instantiates the given prefab under the scene object named Canvas, gives it the prefab's name,
 * and activates it.
 */
using UnityEngine;

public class ShowMessageUpdate : MonoBehaviour
{
    public void ShowMessage(GameObject prefab)
    {
        var clon = Instantiate(prefab);
        // Passing false keeps the prefab's local layout values inside the canvas.
        clon.transform.SetParent(GameObject.Find("Canvas").transform, false);
        // Replaces the "(Clone)" suffix that Instantiate adds, so the copy can be found by the
        // prefab's name.
        clon.transform.name = prefab.name;
        clon.SetActive(true);
    }
}
