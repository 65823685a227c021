/*
 * Loads scenes from menu actions: negative numbers quit the application, others load by build
 * index, either directly or asynchronously with the loading screen shown. While enabled, it
 * listens to CreateListLevels.OnLoadLevelCD and answers with game scene 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GoToScene : MonoBehaviour
{
    public GameObject loadScreen;
    private AudioSource audioSource;
    private const int NUMBER_GAME_SCENE = 3;
    // Appele au démarage du script et du gameobject
    private void OnEnable()
    {
        CreateListLevels.OnLoadLevelCD += GoToLevel;
    }

    private void OnDisable()
    {
        CreateListLevels.OnLoadLevelCD -= GoToLevel;
    }
    // Start is called before the first frame update
    // Recupere le son dans ce gameobject
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void _GoToScene(int numberScene)
    {
        if (numberScene < 0)
        {
            Application.Quit();
        }
        else
        {
            SceneManager.LoadScene(numberScene);
        }
    }

    public void GoToLevel(string nameBundel)
    {
        // The bundle name is ignored, so every event loads scene 3.
        StartCoroutine(AsynckLoadLevel(NUMBER_GAME_SCENE));
    }

    public void LoadLevel(int numberScene)
    {
        // audioSource is set in Start, so this call needs Start to have run.
        audioSource.Play();
        if (numberScene < 0)
        {
            Application.Quit();
        }
        else
        {
            StartCoroutine(AsynckLoadLevel(numberScene));
        }
    }

    IEnumerator AsynckLoadLevel(int numberScene)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(numberScene);
        // The coroutine shows the screen and ends one frame later without waiting for the
        // operation.
        loadScreen.SetActive(true);
        yield return null;
    }
}
