/*
 * Referees the pair-matching task. At Start it hands listPairsPrefab out through OnCreatePairs,
 * and each Pair tap arrives through ChakcSelectPair: the first tap is remembered, and the second
 * either matches by object name, hiding the first card and counting the match, or clears the
 * selection. Every outcome is broadcast with OnSelectPair. The start clip plays on the first two
 * activations of a target whose name contains "Find", and the end clip plays once six matches are
 * counted.
 */
using UnityEngine;

public class FindPairManager : MonoBehaviour {

	private const int COUNT_PAIR = 6;
	public delegate void CreatePairs(GameObject[] listPairsPrefab);
	public static event CreatePairs OnCreatePairs;

	public delegate void SelectPair(Transform pair1, int resultSelectPair);
	public static event SelectPair OnSelectPair;
	public const int RESULT_SELECT = 0;
	public const int RESULT_TRUE = 1;
	public const int RESULT_FALSE = 2;
	public GameObject[] listPairsPrefab;

	Transform selectPair;
	AudioSource _audio;
	public AudioClip startTask;
	public AudioClip endTask;
	int currentCountSimilar;

	int countTalkTask;

	private void OnEnable()
	{
		ARTrigger.OnActiveTarget += ActiveTask;
		Pair.OnPairPress += ChakcSelectPair;
	}

	private void OnDisable()
	{
		ARTrigger.OnActiveTarget -= ActiveTask;
		Pair.OnPairPress -= ChakcSelectPair;
	}

	// Use this for initialization
	void Start () {
		_audio = GetComponent<AudioSource>();
		if (OnCreatePairs != null) {
			OnCreatePairs(listPairsPrefab);
		}
	}

	void ActiveTask(string nameTarget, bool active) {
		if (nameTarget.IndexOf("Find") >= 0 && countTalkTask < 2 && active) {
			_audio.clip = startTask;
			_audio.Play();
			countTalkTask++;
		}
	}

	/// <summary>
	/// Returning true tells the tapped Pair to hide itself; two cards match only when their
	/// GameObjects have the same name.
	/// </summary>
	bool ChakcSelectPair(Transform pair) {
		if (selectPair == null) {
			if (OnSelectPair != null) {
				OnSelectPair(pair,RESULT_SELECT);
			}
			selectPair = pair;
			return false;
		}
		if (selectPair.name != pair.name) {
			selectPair = null;
			if (OnSelectPair != null) {
				OnSelectPair(pair,RESULT_FALSE);
			}
			return false;
		} else {
			selectPair.gameObject.SetActive(false);
			selectPair = null;
			currentCountSimilar++;
			if (OnSelectPair != null) {
				OnSelectPair(pair, RESULT_TRUE);
			}
			ChackMaxSimilar();
			return true;
		}
	}

	void ChackMaxSimilar() {
		// With COUNT_PAIR at 6, the end clip first plays on the sixth match.
		if (currentCountSimilar >= COUNT_PAIR) {
			_audio.clip = endTask;
			_audio.Play();
		}
	}
}
