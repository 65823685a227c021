using UnityEngine;

public class NextLevel : MonoBehaviour
{
    public void GoToNextLevel()
    {
        // Loads the scene at build index 1 when GoToNextLevel is called.
        Application.LoadLevel(1);
    }
}
