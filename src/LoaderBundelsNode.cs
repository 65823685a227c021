using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One pack of the loader screen: its button loads or deletes the pack through LoaderContents, and a
/// good load registers the pack for the list of downloaded magazines.
/// </summary>
public class LoaderBundelsNode : MonoBehaviour
{
    public delegate void EventLoader(string nameBundel, string urlAssetBundel, string nameDataSet, string urlDataSet, string urlImg);
    public static event EventLoader OnEventLoader;

    public delegate void LoadWWWDataSet(string nameDataSet, string urlDataSet);
    public static event LoadWWWDataSet OnLoadWWWDataSet;

    public string nameBundel;
    public string urlAssetBundel;
    /// <summary>
    /// Prefab names joined by '%'.
    /// </summary>
    public string namePrefabs;
    public string nameDataSet;
    public string urlDataSet;
    public string urlImg;

    public Text buttonText;

    void OnEnable()
    {
        LoaderContents.OnLoaded += ChackLoaded;
    }

    void OnDisable()
    {
        LoaderContents.OnLoaded -= ChackLoaded;
    }

    void Start()
    {
        // A pack on the device without its data set gets the data set again.
        if (DataManager.ChackExistFile(nameBundel) &&
            !File.Exists(Path.Combine(Application.persistentDataPath, nameDataSet + ".xml")) &&
            OnLoadWWWDataSet != null)
        {
            OnLoadWWWDataSet(nameDataSet, urlDataSet);
        }
        ChangeViewButton();
    }

    public void ClickButton()
    {
        if (OnEventLoader != null)
        {
            OnEventLoader(nameBundel, urlAssetBundel, nameDataSet, urlDataSet, urlImg);
        }
    }

    void ChackLoaded(bool validLoad, string nameBundel)
    {
        if (nameBundel != this.nameBundel) return;

        if (validLoad)
        {
            DataManager.namesBundels.Add(nameBundel);
            PlayerPrefs.SetString("NamesAssetBundels", nameBundel + "%" + PlayerPrefs.GetString("NamesAssetBundels"));
            // LoaderContents saves the cover as "<name>.jpg".
            PlayerPrefs.SetString(nameBundel + "_Image", nameBundel + ".jpg");
            PlayerPrefs.SetString(nameBundel + "_Prefab", namePrefabs);
            PlayerPrefs.SetString(nameBundel + "_DataSet", nameDataSet);
            DataManager.AddNewBundel(nameBundel, nameBundel + ".jpg", namePrefabs, nameDataSet);
            DataManager.saveSettings();
        }
        ChangeViewButton();
    }

    void ChangeViewButton()
    {
        if (DataManager.namesBundels.IndexOf(nameBundel) < 0) buttonText.text = "Load";
        else buttonText.text = "Delete";
    }
}
