/*
 * Builds a list of level buttons from the bundles recorded in DataManager, replacing whatever rows
 * the content container already holds. Start clears the debug text and runs the GetItems
 * coroutine, which turns each bundle entry into an ItemModel and loads its button sprite from a
 * file under persistentDataPath. GetItems then passes the array to a callback that destroys the
 * old rows and creates one prefab copy per model. Clicking a row raises the static OnLoadLevelCD
 * event with its bundle name, unless the model is blocked.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CreateListLevels : MonoBehaviour
{
    /// <summary>
    /// Rebuilt on every GetItems run and shared with the callback that builds the rows.
    /// </summary>
    private ItemModel[] updateItemsModel;
    public RectTransform prefab;
    public RectTransform content;

    public Text debudText;

    public delegate void LoadLevelCD(string nameBundel);
    /// <summary>
    /// Static, so listeners can subscribe without a reference to this component; it receives the
    /// bundle name of the clicked row.
    /// </summary>
    public static event LoadLevelCD OnLoadLevelCD;

    void Start()
    {
        debudText.text = "";
        UpdateItems();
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

        foreach (ItemModel model in models)
        {
            var clon = Instantiate(prefab.gameObject);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            clon.transform.SetParent(content, false);
            InitItemsView(clon, model);
        }
    }
    
    private void InitItemsView(GameObject viewGameObj, ItemModel model)
    {
        var view = new ItemView(viewGameObj.transform);
        view.titleText.text = model.nameBundel;
        // The sprite goes on the first Image found on the button or its children, and
        // SetNativeSize then resizes it to the sprite's pixel size.
        var imgConponent = view.clickButton.GetComponentInChildren<Image>();
        imgConponent.sprite = model.spriteButton;
        imgConponent.SetNativeSize();
        view.clickButton.onClick.AddListener(() =>
                {
                    // Checked at click time against the model captured by this lambda, so each
                    // button reports its own bundle and blocked rows do nothing.
                    if(OnLoadLevelCD != null && !model.blockItem)
                        OnLoadLevelCD(model.nameBundel);
                }
        );
    }

    private IEnumerator GetItems(System.Action<ItemModel[]> callback)
    {
        var count = DataManager.bundles.Count;
        // With no bundles, a single blocked placeholder row is built so the list shows a message
        // instead of staying empty.
        if(count == 0)
        {
            updateItemsModel = new ItemModel[1];
            updateItemsModel[0] = new ItemModel();
            updateItemsModel[0].nameBundel = "Нет загруженных журналов";
            updateItemsModel[0].blockItem = true;
            callback(updateItemsModel);
            yield return null;
        }
        else
        {
            updateItemsModel = new ItemModel[count];
        }

        for (int i = 0; i < count; i++)
        {
            updateItemsModel[i] = new ItemModel();
            updateItemsModel[i].nameBundel = DataManager.bundles[i].nameBundel;

            // spriteBundel is treated as a path relative to persistentDataPath.
            var spriteFullPath = Path.Combine(Application.persistentDataPath, DataManager.bundles[i].spriteBundel);
            if(File.Exists(spriteFullPath))
            {
                var bytes = File.ReadAllBytes(spriteFullPath);
                // The 2x2 size is only initial, because LoadImage resizes the texture to the
                // decoded image's dimensions.
                Texture2D spriteTexture = new Texture2D(2, 2);
                spriteTexture.LoadImage(bytes);
                // The rect covers the whole texture, and the pivot (0,0) sits at the bottom-left
                // corner.
                Sprite spriteUpdate = Sprite.Create(
                            spriteTexture,
                            new Rect(0.0f, 0.0f, spriteTexture.width, spriteTexture.height),
                            new Vector2(0.0f, 0.0f));
                updateItemsModel[i].spriteButton = spriteUpdate;
                updateItemsModel[i].blockItem = false;
            }
            else
            {
                // With no image file the model keeps a null sprite and a line is appended to the
                // on-screen debug text.
                debudText.text += "\n not exist img";
            }
        }

        callback(updateItemsModel);
        yield return null;
    }

    /// <summary>
    /// Finds child objects by the fixed names NameLevel and ClickButton, so a prefab lacking either
    /// child makes construction throw.
    /// </summary>
    public class ItemView
    {
        //componenst -> transform.find
        public Text titleText;
        public Button clickButton;
        public GameObject loaderBar;

        public ItemView(Transform rootView)
        {
            titleText = rootView.Find("NameLevel").GetComponent<Text>();
            clickButton = rootView.Find("ClickButton").GetComponent<Button>();
        }
    }

    /// <summary>
    /// When blockItem is true, clicking the row does not raise the event.
    /// </summary>
    public class ItemModel
    {
        public string nameBundel;
        public Sprite spriteButton;
        public bool blockItem;
    }
}
