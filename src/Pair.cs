/*
 * A tappable card in the matching task: a tap plays the tap sound, locks the card and asks
 * FindPairManager through OnPairPress whether it completed a match, hiding itself if so. The lock
 * is released when a match or mismatch result is broadcast.
 */
using UnityEngine;

public class Pair : MonoBehaviour {

	public delegate bool PairPress(Transform pair);
	public static event PairPress OnPairPress;
	GameObject pair;
	Transform thisTrf;
	AudioSource audioSource;
	public AudioClip audioTap;
	bool select;
	private void OnEnable()
	{
		FindPairManager.OnSelectPair += ChangeDef;
	}

	private void OnDisable()
	{
		FindPairManager.OnSelectPair -= ChangeDef;
	}

	// Use this for initialization
	void Start () {
		thisTrf = transform;
		pair = thisTrf.gameObject;
		audioSource = GetComponent<AudioSource>();
		audioSource.clip = audioTap;
	}

	private void OnMouseDown()
	{
		if (select) {
			return;
		}
		select = true;
		audioSource.Play();
        // The handler's bool return decides whether this card hides.
        if (OnPairPress != null && OnPairPress(thisTrf))
        {
			pair.SetActive(false);
        }
	}

	void ChangeDef(Transform pair1, int resultSelect) {
		// A plain selection keeps the card locked.
		if (resultSelect == FindPairManager.RESULT_FALSE || resultSelect == FindPairManager.RESULT_TRUE) {
			// pair1 is not compared, so every card unlocks on each match or mismatch.
			select = false;
		}
	}
}
