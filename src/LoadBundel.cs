/*
 * Fetches bundelName from path through Unity's cache as version 1. On success it loads sceneName
 * and, one frame later, unloads the bundle together with all objects loaded from it; on an error
 * it only logs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadBundel : MonoBehaviour {

    public string bundelName;
    public string sceneName;
    public string path = "file://C:/Users/alnedex/Documents/Unity/TestAssetBundel/Data/";

	// Use this for initialization
	IEnumerator Start () {
        using (WWW www = WWW.LoadFromCacheOrDownload(path + bundelName, 1))
        {
            yield return www;


            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                yield break;
            }

            Application.LoadLevel(sceneName);
            yield return null;
            www.assetBundle.Unload(true);
        }
        
    }
}
