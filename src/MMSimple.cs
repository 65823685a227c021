/*
 * Makes a simple helper character talk while its AR target is visible. ActiveMM reacts only to a
 * target whose name equals this object's name and sets the Animator "talk" bool to the activation
 * state. Once a scene object named AudioListMMSimple has been found and reparented under this
 * character, each activation plays the next clip from that list in turn. Losing the target cancels
 * pending invokes, stops the audio and ends the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MMSimple : MonoBehaviour {
	Transform thisTrf;
	Animator _animator;
	AudioSource _audio;
	AudioListMMSimple audioList;
	Coroutine animPlay;
	int currentAudioClip;
	bool initAudio = false;
	private void OnEnable()
	{
		ARTrigger.OnActiveTarget += ActiveMM;
	}

	private void OnDisable()
	{
		ARTrigger.OnActiveTarget -= ActiveMM;
	}

	// Use this for initialization
	void Start () {
		thisTrf = transform;
		_audio = GetComponent<AudioSource>();
        _animator = GetComponent<Animator>();
		audioList = null;
	}

	void ActiveMM(string nameTarget, bool active) {
		if (nameTarget != thisTrf.name) return;

        // Clips are looked up at each activation until their holder is found.
        if (!initAudio)
        {
            InitAudioClips();
			initAudio = audioList != null;
        }
		animPlay = StartCoroutine(AnimatoinMM(active));
		if (active && audioList != null) {
			Talk();
		} else {
			StopTalk();
		}
	}

    private void InitAudioClips()
    {
		GameObject songer = GameObject.Find("AudioListMMSimple");
		if (songer == null) return;
		songer.transform.SetParent(thisTrf);
		songer.SetActive(true);
        audioList = songer.GetComponent<AudioListMMSimple>();
        _audio.clip = audioList.audioClips[0];
    }


    void Talk() {
		// The index wraps, so with three clips playback runs 0, 1, 2, 0 and so on.
		if (currentAudioClip > audioList.audioClips.Length - 1) {
			currentAudioClip = 0;
		}
		_audio.clip = audioList.audioClips[currentAudioClip];
		_audio.Play();
		// The talk animation stops one second before the clip ends, so a 6 s clip stops it at 5 s.
		Invoke("StopAnimationMM",audioList.audioClips[currentAudioClip].length - 1);
		currentAudioClip++;
	}

	IEnumerator AnimatoinMM(bool play) {
		_animator.SetBool("talk",play);
		yield return null;
	}

	void StopAnimationMM() {
		_animator.SetBool("talk", false);
	}

	void StopTalk() {
		CancelInvoke();
		_audio.Stop();
		_animator.SetBool("talk", false);
	}
}
