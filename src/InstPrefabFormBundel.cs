/*
 * Downloads or deletes asset bundle files in response to LoaderGUI events. A negative index means
 * download url plus the name into persistent storage and register it. Any other index means delete
 * that file and the registry entry at that index. Both paths raise OnLoaded, with true only after
 * a successful download.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;

public class InstPrefabFormBundel : MonoBehaviour {

    public delegate void Loaded(bool validLoad, string nameBundel);
    public delegate void OnLoadedUpdate();
    public static event Loaded OnLoaded;

    public string pathA;
    public string pathW;
    public string prefabName;

    public string url;

    // Use this for initialization
    void Awake()
    {

    }

    void OnEnable()
    {
        LoaderGUI.OnEventLoader += ControlAsset;
    }

    void OnDisable()
    {
        LoaderGUI.OnEventLoader -= ControlAsset;
    }

    //Creat method for control asset
    void ControlAsset(string nameBundel, int indexBundel)
    {
        // The sign of the index selects the action: for example, -1 downloads, and 2 deletes the
        // bundle registered at position 2.
        if (indexBundel < 0)
        {
            StartCoroutine (NewLoadBundleWWW(nameBundel));
            return;
        }
        DeleteAssetBundel(nameBundel, indexBundel);
    }
    //load www
    IEnumerator NewLoadBundleWWW(string nameBundel)
    {
        string path = url + nameBundel;
        UnityWebRequest www = UnityWebRequest.Get(path);
        yield return www.Send();

        if(www.error != null){
            Debug.Log("Не удалось отправить запрос на сервер");
            if (OnLoaded != null)
            {
                OnLoaded(false, nameBundel);
            }
            yield break;
        }

        string filePath = Path.Combine(Application.persistentDataPath, nameBundel);
        // An existing file is kept and not refreshed, but the name is still added to the lists
        // below.
        if (!File.Exists(filePath))
        {
            File.WriteAllBytes(filePath, www.downloadHandler.data);         
                       
        }


        //Work loaded bundle
        DataManager.namesBundels.Add(nameBundel);
        string tmpNameBundel = PlayerPrefs.GetString("NamesAssetBundels");
        // The new name is prepended, so "b" onto "a%" gives "b%a%", while namesBundels gets it
        // appended at the end.
        tmpNameBundel = nameBundel + "%" + tmpNameBundel;
        PlayerPrefs.SetString("NamesAssetBundels", tmpNameBundel);
        PlayerPrefs.Save();

        DataManager.loadedBundels.Add(DataManager.instance.mBundel.LoadBundelLocalPath(nameBundel));
        
        if (OnLoaded!=null)
        {
            OnLoaded(true, nameBundel);
        }

    }

    //Delete bundle from local path
    void DeleteAssetBundel(string nameBundel, int indexBundel)
    {
        string filePath = Path.Combine(Application.persistentDataPath, nameBundel);

        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }

        // Unload(false) frees the bundle but keeps objects already loaded from it; RemoveRefBundel
        // then drops its list entries.
        if (DataManager.loadedBundels.Count > indexBundel)
            DataManager.loadedBundels[indexBundel].Unload(false);
        DataManager.instance.mBundel.RemoveRefBundel(indexBundel);        

        if (OnLoaded != null)
        {
            OnLoaded(false, nameBundel);
        }
    }
}
