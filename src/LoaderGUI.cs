/*
 * Downloads a text list of bundles from url and shows one row per entry, with a button labelled
 * Load or Delete depending on whether the bundle name is already in DataManager.namesBundels. Rows
 * are built only when UpdateItems is called. Clicking a button shows that row's loader bar and
 * raises OnEventLoader with the bundle name and its index in namesBundels. When
 * InstPrefabFormBundel.OnLoaded fires, FindChangeButton recomputes the label of each matching row
 * and hides its loader bar. updateItemsModel and updateItemsView share indices because rows are
 * built in model order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LoaderGUI : MonoBehaviour
{
    public RectTransform prefab;
    public Text countText;
    public RectTransform content;

    public string url = "http://203.0.113.10:88/MM.png";

    public ItemModel[] updateItemsModel;
    /// <summary>
    /// Parallel to updateItemsModel: entry i is the view built for model i.
    /// </summary>
    private List<ItemView> updateItemsView;

    public delegate void EventLoader(string nameBundel, int indexBundel);

    public static event EventLoader OnEventLoader;

    void OnEnable()
    {
        // Subscribed only while enabled, so load results that arrive while the object is disabled
        // leave the rows unchanged.
        InstPrefabFormBundel.OnLoaded += FindChangeButton;
    } 

    void OnDisable()
    {
        InstPrefabFormBundel.OnLoaded -= FindChangeButton;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Matches by bundle name, so every row with that name is refreshed; the label flips to Delete
    /// once the name appears in namesBundels and back to Load once it is gone.
    /// </summary>
    private void FindChangeButton(bool validLoad, string nameBundel)
    {
        for (int i = 0; i < updateItemsModel.Length; i++)
        {
            if(updateItemsModel[i].nameBundel == nameBundel)
            {
                ChangeViewButton(nameBundel, updateItemsModel[i]);
                // Uses the shared index to reach the view that belongs to model i.
                updateItemsView[i].clickButton.GetComponentInChildren<Text>().text = updateItemsModel[i].buttonText;
                updateItemsView[i].loaderBar.SetActive(false);
            }
        }
    }

    public void UpdateItems()
    {
        StartCoroutine(GetItems((ItemModel[] results) =>
        {
            OnReceivedModels(results);
        }));
    }

    private void OnReceivedModels(ItemModel[] models)
    {
        //удаляем существующие
        foreach (RectTransform levelModel in content)
        {
            Destroy(levelModel.gameObject);
        }

        // A fresh list on each rebuild keeps view indices starting at 0, in step with the new
        // model array.
        updateItemsView = new List<ItemView>();
	    
        foreach (ItemModel model in models)
        {
            var clon = Instantiate(prefab.gameObject);
            clon.transform.SetParent(content, false);
            InitItemsView(clon, model);
        }
    }
    
    private void InitItemsView(GameObject viewGameObj, ItemModel model)
    {
        var view = new ItemView(viewGameObj.transform);
        view.titleText.text = model.title;
        view.clickButton.GetComponentInChildren<Text>().text = model.buttonText;
        view.clickButton.onClick.AddListener(() =>
                {
                    // The bar stays visible until FindChangeButton hides it for this bundle.
                    view.loaderBar.SetActive(true);
                    if(OnEventLoader != null)
                        OnEventLoader(model.nameBundel, model.indexBundel);
                }
        );

        updateItemsView.Add(view);
    }
    
    private IEnumerator GetItems(System.Action<ItemModel[]> callback)
    {
        var www = new WWW(url);
        // Suspends the coroutine until the download finishes or fails.
        yield return www;

        if (www.error != null)
        {
            Debug.Log("Не удалось отправить запрос на сервер");
            // On failure the callback never runs, so the previous rows stay on screen.
            yield break;
        }

        var str = www.text;
        // Lines without '%' (a blank line, the newline that ends the last line) are skipped.
        string[] updateText = str.Split('\n').Where(line => line.Contains("%")).ToArray();
        updateItemsModel = new ItemModel[updateText.Length];
        for (int i = 0; i < updateText.Length; i++)
        {
            updateItemsModel[i] = new ItemModel();
            // Example: the first line "Alpha%Spring" gives nameBundel "Alpha" and title "0
            // Spring"; any parts after a second '%' are ignored.
            string[] updateText2 = updateText[i].Split('%');
            updateItemsModel[i].nameBundel = updateText2[0];
            updateItemsModel[i].title = i + " " + updateText2[1];
            ChangeViewButton(updateItemsModel[i].nameBundel, updateItemsModel[i]);
        }

        callback(updateItemsModel);
    }

    private void ChangeViewButton(string nameBundel, ItemModel itemModel)
    {
        // IndexOf yields -1 for an unknown name, which selects Load; any other index selects
        // Delete.
        itemModel.indexBundel = DataManager.namesBundels.IndexOf(nameBundel);
        if (itemModel.indexBundel < 0) itemModel.buttonText = "Load";
        else itemModel.buttonText = "Delete";
    }

    public class ItemView
    {
        //componenst -> transform.find
        public Text titleText;
        public Button clickButton;
        public GameObject loaderBar;
        public bool stateButton;

        /// <summary>
        /// Needs children named TitleText, ClickButton and LoaderBar, and hides the loader bar at
        /// creation.
        /// </summary>
        public ItemView(Transform rootView)
        {
            titleText = rootView.Find("TitleText").GetComponent<Text>();
            clickButton = rootView.Find("ClickButton").GetComponent<Button>();
            loaderBar = rootView.Find("LoaderBar").gameObject;
            loaderBar.SetActive(false);
        }

        /// <summary>
        /// Uses the same labels as ChangeViewButton; the parameter shadows the stateButton field,
        /// which this method leaves unchanged.
        /// </summary>
        public void ChangeImgButton(bool stateButton)
        {
            if(stateButton)
                clickButton.GetComponentInChildren<Text>().text = "Delete";
            else
                clickButton.GetComponentInChildren<Text>().text = "Load";
        }
    }

    /// <summary>
    /// indexBundel is the bundle's position in DataManager.namesBundels, or -1 when it is absent.
    /// </summary>
    public class ItemModel
    {
        public string title;
        public string nameBundel;
        public string buttonText;
        public int indexBundel;
    }
}
