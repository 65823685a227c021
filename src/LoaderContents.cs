/*
 * Handles LoaderBundelsNode requests by toggling a content package in persistent storage. If the
 * bundle name is not in DataManager.namesBundels, it downloads the bundle file, the dataset's .xml
 * and .dat files and a .jpg image, each in its own coroutine. Otherwise it deletes those files and
 * drops the bundle from DataManager. OnLoaded reports only the bundle file's result, not the
 * dataset or the image. A download never overwrites a file that is already on disk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;

public class LoaderContents : MonoBehaviour {

    public delegate void Loaded(bool validLoad, string nameBundel);
    public delegate void OnLoadedUpdate();
    public static event Loaded OnLoaded;
    
    void Awake()
    {

    }

    void OnEnable()
    {
        LoaderBundelsNode.OnEventLoader += ControlAsset;
        LoaderBundelsNode.OnLoadWWWDataSet += LoadDataSet;
    }

    void OnDisable()
    {
        LoaderBundelsNode.OnEventLoader -= ControlAsset;
        LoaderBundelsNode.OnLoadWWWDataSet -= LoadDataSet;
    }

    //Creat method for control asset
    void ControlAsset(string nameBundel, string urlAssetBundel, string nameDataSet, string urlDataSet, string urlImg)
    {
        //проверка на совпадение с уже созданным бандлом
        var indexBundle = DataManager.namesBundels.Find(str => str == nameBundel);

        // List.Find returns the matching string or null, so indexBundle holds a name, not a
        // position.
        if (indexBundle == null)
        {
            // The downloads run concurrently and can finish in any order, so OnLoaded may fire
            // before the dataset or image has been saved.
            StartCoroutine(NewLoadBundleWWW(nameBundel, urlAssetBundel));
            LoadDataSet(nameDataSet, urlDataSet);
            StartCoroutine(LoadImgWWW(nameBundel, urlImg));
        }
        else
        {
            DeleteAssetBundel(nameBundel);
            DeleteDataSet(nameDataSet, urlDataSet);
            DeleteImg(nameBundel);
        }
    }
    //load asset bundel
    IEnumerator NewLoadBundleWWW(string nameBundel, string urlAssetBundel)
    {
        UnityWebRequest www = UnityWebRequest.Get(urlAssetBundel);
        yield return www.Send();

        if (www.error != null)
        {
            Debug.Log("Не удалось отправить запрос на сервер за AssetBundel");
            
            if (OnLoaded != null)
            {
                OnLoaded(false, nameBundel);
            }

            yield break;
        }

        string filePath = Path.Combine(Application.persistentDataPath, nameBundel);
        if (!File.Exists(filePath))
        {
            File.WriteAllBytes(filePath, www.downloadHandler.data);
        }

        if (OnLoaded != null)
        {
            OnLoaded(true, nameBundel);
        }

    }

    //delete asset bundel
    void DeleteAssetBundel(string nameBundel)
    {
        string filePath = Path.Combine(Application.persistentDataPath, nameBundel);

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        // The name is present here, because ControlAsset calls this only after finding it, so
        // IndexOf gives the position that RemoveRefBundel expects.
        var indexBundle = DataManager.namesBundels.IndexOf(nameBundel);

        DataManager.instance.mBundel.RemoveRefBundel(indexBundle);

        // Also removes the Bundles record, so the name no longer appears in DataManager.bundles.
        DataManager.RemoveBundel(nameBundel);

        if (OnLoaded != null)
        {
            OnLoaded(false, nameBundel);
        }
    }

    //load data set
    void LoadDataSet(string nameDataSet, string urlDataSet)
    {
        // Both files share the url and the name, so url "base/" with name "MM" fetches
        // "base/MM.xml" and "base/MM.dat"; a Vuforia dataset needs the pair, and CreateGameScene
        // loads the .xml from the same folder.
        StartCoroutine(LoadDataSetWWW(urlDataSet, nameDataSet,".xml"));
        StartCoroutine(LoadDataSetWWW(urlDataSet, nameDataSet, ".dat"));
    }

    IEnumerator LoadDataSetWWW(string url, string nameDataSet, string expansion)
    {
        // The url is concatenated directly, so it must already end with the path separator.
        string path = url + nameDataSet + expansion;
        print(path);
        UnityWebRequest www = UnityWebRequest.Get(path);
        yield return www.Send();

        if (www.error != null)
        {
            Debug.Log("Не удалось отправить запрос на сервер, DataSet");
            yield break;
        }

        string filePath = Path.Combine(Application.persistentDataPath, nameDataSet + expansion);
        if (!File.Exists(filePath))
        {
            File.WriteAllBytes(filePath, www.downloadHandler.data);
        }
    }
    //delete data set
    void DeleteDataSet(string nameDataSet, string urlDataSet)
    {
        // urlDataSet is not used here; only the local files are removed.
        string filePath = Path.Combine(Application.persistentDataPath, nameDataSet);
        print("file path "+filePath);

        if (File.Exists(filePath+".xml"))
        {
            File.Delete(filePath + ".xml");
        }
        if (File.Exists(filePath + ".dat"))
        {
            File.Delete(filePath + ".dat");
        }
    }

    //load Image
    IEnumerator LoadImgWWW(string nameBundel, string urlImg)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(urlImg);
        yield return www.Send();

        if (www.error != null)
        {
            Debug.Log("Не удалось отправить запрос на сервер, Img");
            yield break;
        }

        // The image is saved as <nameBundel>.jpg next to the bundle file, which has no extension,
        // whatever format the server sent.
        string filePath = Path.Combine(Application.persistentDataPath, nameBundel);
        if (!File.Exists(filePath + ".jpg"))
        {
            File.WriteAllBytes(filePath + ".jpg", www.downloadHandler.data);
            
        }        
    }

    void DeleteImg(string nameBundel)
    {
        string filePath = Path.Combine(Application.persistentDataPath, nameBundel);

        if (File.Exists(filePath + ".jpg"))
        {
            File.Delete(filePath + ".jpg");
        }
    }
}
