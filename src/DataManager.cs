/*
 * Keeps the app-wide bundle registry in static lists and survives scene loads as a single
 * instance. At Start it reads the '%'-separated list of bundle file names from the PlayerPrefs key
 * "NamesAssetBundels". It drops names that are empty or missing on disk and rewrites the stored
 * list. It builds a Bundles record for each remaining name from that name's "_Image", "_Prefab"
 * and "_DataSet" preferences. The CreateListLevels event selects currentLoadBundel, which
 * CreateGameScene reads; ManagerBundels holds the disk and preference helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class DataManager : MonoBehaviour {

    public static DataManager instance;
    public ManagerBundels mBundel;

    public static List<string> namesBundels; //contener bundels

    public static List<AssetBundle> loadedBundels;

    public static List<Bundles> bundles;
    public static Bundles currentLoadBundel;

    /// <summary>
    /// CreateGameScene compares this with the scene's ControlVersionApp.versionApp, and a scene
    /// that requires more shows the update message.
    /// </summary>
    public static int versionApp = 3;

    void OnEnable()
    {
        CreateListLevels.OnLoadLevelCD += LoadBundelCD;
    }

    void OnDisable()
    {
        CreateListLevels.OnLoadLevelCD -= LoadBundelCD;
    }

    void Start()
    {
        // The first instance claims the slot and persists; any later copy destroys itself before
        // initialising, so the static lists are built only once.
        if (instance == null)
        {
            instance = this;
        }
        else
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        InitializeManager();
    }

    /*InitializeManager method initial all variable*/
    void InitializeManager()
    {
        // The static lists are created here, so they stay null until the first instance's Start
        // has run.
        mBundel = new ManagerBundels(Application.persistentDataPath);
        namesBundels = new List<string>();
        loadedBundels = new List<AssetBundle>();
        bundles = new List<Bundles>();
        LoadAssetBundelsLocalPath();
    }

    void LoadAssetBundelsLocalPath()
    {
       
        string nameAssetBundels = PlayerPrefs.GetString("NamesAssetBundels");

        // The stored format ends with '%', so "a%b%" splits into "a", "b" and a final "", which is
        // handled as empty below.
        string[] names = nameAssetBundels.Split('%');

        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] == string.Empty || names[i] == null)
            {
                // i counts positions in the split array, while namesBundels holds only the names
                // kept so far. For example, with "a%x%b%" and x missing: i=1 removes nothing,
                // because namesBundels has a single entry, but it rewrites the key as "a%". The
                // final empty entry then rewrites it as "a%b%".
                mBundel.RemoveRefBundel(i);
                continue;
            }

            if (ChackExistFile(names[i]) == false)
            {
                mBundel.RemoveRefBundel(i);
                continue;
            }
            else
            {
                namesBundels.Add(names[i]);
                LoadDataAboutAssetBundel(names[i]); 
            }
        }
    }

    void LoadDataAboutAssetBundel(string nameBundel)
    {
        // PlayerPrefs.GetString returns "" for a missing key, so absent settings become empty
        // fields rather than null.
        AddNewBundel(nameBundel,
            PlayerPrefs.GetString(nameBundel + "_Image"),
            PlayerPrefs.GetString(nameBundel + "_Prefab"),
            PlayerPrefs.GetString(nameBundel + "_DataSet"));
    }
    
    public static void saveSettings()
    {
        PlayerPrefs.Save();
    }

    public static bool ChackExistFile(string nameBundel)
    {
        if (File.Exists(Application.persistentDataPath + "/"+ nameBundel))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A linear search by name over the Bundles records; it does not check the loaded AssetBundle
    /// objects.
    /// </summary>
    public static bool ChackExistBundelInRAM(string nameBundel)
    {
        foreach (Bundles bundleT in bundles)
        {
            if (bundleT.nameBundel == nameBundel)
            {
                return true;
            }
        }
        return false;
    }

    //add bundle
    public static void AddNewBundel(string nameBundel, string spriteBunde, string namePrefab, string nameDataSet)
    {
        Bundles bundle = new Bundles();
        bundle.nameBundel = nameBundel;
        bundle.spriteBundel = spriteBunde;
        bundle.namePrefab = namePrefab;
        bundle.nameDataSet = nameDataSet;

        bundles.Add(bundle);
    }
    //remove bundle
    public static void RemoveBundel(string nameBundel)
    {
        for (int i=0; i < bundles.Count; i++)
        {
            if (bundles[i].nameBundel == nameBundel)
            {
                bundles.RemoveAt(i);
            }
        }
    }
    //load bundel 
    void LoadBundelCD(string nameBundel)
    {
        // The loop does not stop at the first match, so with duplicate names the last matching
        // record becomes current.
        foreach (Bundles bundle in bundles)
        {
            if (bundle.nameBundel == nameBundel)
            {
                currentLoadBundel = bundle;
                print("setup current bundel " + currentLoadBundel.nameBundel);
            }
        }
    }

    /*ManagerBundels class for sub action method*/
    public class ManagerBundels
    {
        public delegate void OnLoginComplete();

        public delegate void OnLoginError(string message);

        #region Фоновая работа с папками и файлами
        private string _localPath;

        public ManagerBundels(string localPath)
        {
            _localPath = localPath;
        }

        /// <summary>
        /// Logs the missing file and returns null; LoadFromFile can also return null for a file
        /// that cannot be read.
        /// </summary>
        public AssetBundle LoadBundelLocalPath(string nameBundel)
        {
            if (File.Exists(_localPath + "/" + nameBundel))
            {
                return AssetBundle.LoadFromFile(_localPath + "/" + nameBundel);
            }else
            {
                Debug.Log("Ошибка: don't loaded bundel "+ nameBundel);
            }
            return null;
        }
        //remove themselves bundel
        public void RemoveRefBundel (int indexBundel)
        {//удаляем имя бандела из списка
            // An index past the end leaves the lists unchanged, but the stored name list is still
            // rewritten from namesBundels.
            if (namesBundels.Count > indexBundel)
            {
                namesBundels.RemoveAt(indexBundel);
            }
            // The preference is rewritten between the two removals, so it reflects namesBundels
            // whatever the state of loadedBundels.
            WriteNamesAssetBundels();
         
            if (loadedBundels.Count > indexBundel)
            {
                loadedBundels.RemoveAt(indexBundel);
            }
        }

        public void WriteNamesAssetBundels()
        {
            string newNames = string.Empty;

            // Each name gets a trailing '%', so ["a","b"] is stored as "a%b%" and an empty list is
            // stored as "".
            foreach (string str in namesBundels)
            {
                newNames += str +"%";
            }
            
            PlayerPrefs.SetString("NamesAssetBundels", newNames);
            PlayerPrefs.Save();
        }
        #endregion

    }

    [System.Serializable]
    public class Bundles
    {
        public string nameBundel;
        public string spriteBundel;
        public string namePrefab;
        public string nameDataSet;

        public AssetBundle assetBundel;
    }

    
}
