/*
 * Loads the scene at build index 0 when GoToMainScene is called.
 */
using UnityEngine;

public class GotoMainScene : MonoBehaviour
{
    public void GoToMainScene()
    {
        Application.LoadLevel(0);
    }
}
