/*
 * UI version of a pair card. SetColorBase tints the card's background yellow when selected, green
 * on a match and red on a mismatch, and a mismatch fades the background to clear after one second.
 * FindPairControlUI's OnSetClearColorPair triggers the same delayed clear. The result codes use
 * the same values as FindPairManager's constants.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PairUI : MonoBehaviour {
	private const int RESULT_SELECT = 0;
	private const int RESULT_TRUE = 1;
	private const int RESULT_FALSE = 2;
	Image pairBase;
	public Image pairImg;
	bool select;
	// Use this for initialization
	private void OnEnable()
	{
		FindPairControlUI.OnDefPair += ChangeDefColorForBase;
		FindPairControlUI.OnSetClearColorPair += SetClearColorPair;
	}

	private void OnDisable()
	{
		FindPairControlUI.OnDefPair -= ChangeDefColorForBase;
		FindPairControlUI.OnSetClearColorPair -= SetClearColorPair;

	}

	void Start () {
		pairBase = GetComponent<Image>();
	}

	IEnumerator ChangeDefColorForBase() {
        yield return new WaitForSeconds(1);
        pairBase.color = Color.clear;
	}

	public void SetImg(Sprite img) {
		pairImg.sprite = img;
	}

	/// <summary>
	/// Codes other than 0, 1 and 2 leave the colour and the select flag unchanged.
	/// </summary>
	public void SetColorBase(int color) {
		if (color == RESULT_FALSE) {
			pairBase.color = Color.red;
			select = false;
			StartCoroutine(ChangeDefColorForBase());
		} else if (color == RESULT_SELECT) {
            pairBase.color = Color.yellow;
            select = true;
		} else if (color == RESULT_TRUE) {
            pairBase.color = Color.green;
            select = false;
		}
	}

	void SetClearColorPair() {
		StartCoroutine(ChangeDefColorForBase());
	}
}
