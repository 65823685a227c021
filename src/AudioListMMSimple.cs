using UnityEngine;

/// <summary>
/// Holds only the clip list that MMSimple takes over at its first activation.
/// </summary>
public class AudioListMMSimple : MonoBehaviour {
	public AudioClip[] audioClips;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
