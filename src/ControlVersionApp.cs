/*
 * Holds the minimum app version a scene requires, which CreateGameScene compares with
 * DataManager.versionApp.
 */
using UnityEngine;

public class ControlVersionApp : MonoBehaviour {

    public int versionApp;
}
