/*
 * Rebuilds a UI list under content. UpdateItems runs GetItems, and its callback destroys every
 * child of content and creates one prefab instance per ItemModel. Each instance gets its title and
 * button text, and a click that reveals its loader bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LoadLevels : MonoBehaviour
{
	public RectTransform prefab;
	public RectTransform content;
	public ItemModel[] updateItemsModel;    
	private List<ItemView> updateItemsView;

	public void UpdateItems()
	{
		StartCoroutine(GetItems(results => OnReceivedModels(results)));
	}

	void OnReceivedModels(ItemModel[] models)
	{
        //Очищаем 
        foreach (Transform child in content) {
			// Destroy takes effect at the end of the frame, so the old children still exist while
			// the new ones are added.
			GameObject.Destroy(child.gameObject);
		}
        updateItemsView = new List<ItemView>();
		foreach (var model in models) {
			var go = Instantiate(prefab.gameObject);
			// With worldPositionStays false, the instance keeps the prefab's local layout instead
			// of its world position.
			go.transform.SetParent(content, false);
            InitItemsView(go, model);
        }
	}


	private void InitItemsView(GameObject viewGameObj, ItemModel model) {
		var view = new ItemView(viewGameObj.transform);
		view.titleText.text = model.title;
        view.clickButton.GetComponentInChildren<UnityEngine.UI.Text>().text = model.buttonText;
        view.clickButton.onClick.AddListener(()=> 
        {//по нажатию кнопки активируем загрузчик
            view.loaderBar.SetActive(true);
        });
        updateItemsView.Add(view);
	}

	private IEnumerator GetItems(Action<ItemModel[]> callback)
    {
        yield break;
    }
    
    //local x class for store UI object for every prefab
    public class ItemView  
	{//класс данных о создаваемых элементах, содержит данные о кнопке, названии bundela и загрузчике
		public Text titleText;
		public Button clickButton;
        public GameObject loaderBar;
        public bool stateButton;

		/// <summary>
		/// Transform.Find with a plain name searches direct children, so rootView needs children
		/// named "TitleText", "ClickButton" and "LoaderBar"; the loader bar starts hidden.
		/// </summary>
		public ItemView(Transform rootView)
		{
            titleText = rootView.Find("TitleText").GetComponent<Text>();
            clickButton = rootView.Find("ClickButton").GetComponent<Button>();
            loaderBar = rootView.Find("LoaderBar").gameObject;
            loaderBar.SetActive(false);
		}
	}

	public class ItemModel {
		public string title;
        public string nameBundel;
        public string buttonText;
        public int indexBundel;
	}
}
