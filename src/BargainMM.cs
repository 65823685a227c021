/*
 * Plays the helper character's spoken replies during the bargaining dialogue. When Dialogue raises
 * OnStartTalking, AnswerMM plays the given clip, or endDialogueClip when the clip is null, and
 * starts the talking animation inherited from MMTalk. Half a second after that clip ends it raises
 * OnMMSaid(false), which Dialogue uses to let the seller answer next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class BargainMM : MMTalk
{

    public delegate void MMSaid(bool active);
    public static event MMSaid OnMMSaid;
    Transform thisTransform;
    public AudioClip endDialogueClip;
    public AudioClip onDanceMM;
    public AudioClip onFinesh;

    private void OnEnable()
    {
        ARTrigger.OnActiveTarget += StopTalkMM;
        Dialogue.OnStartTalking += AnswerMM;
    }

    private void OnDisable()
    {
        ARTrigger.OnActiveTarget -= StopTalkMM;
        Dialogue.OnStartTalking -= AnswerMM;
    }

    // Use this for initialization
    void Start()
    {
        thisTransform = transform;
        _audio = GetComponent<AudioSource>();
    }

    void InitMM()
    {
        CancelInvoke();
    }

    void AnswerMM(AudioClip clip)
    {
		if (clip == null)
		{
			_audio.clip = endDialogueClip;
		}
		else
		{
			_audio.clip = clip;
		}
        _audio.Play();
        StartTalkingAnim();
        // The delay is the clip length plus 0.5 s, so a 3 s reply raises OnMMSaid at 3.5 s.
        Invoke("FinishedAnswer", _audio.clip.length + 0.5f);
    }

    void FinishedAnswer()
    {
        if (OnMMSaid != null)
        {
            OnMMSaid(false);
        }
    }

    void ProcessingStateMM(string phrase)
    {
		// "Finish" returns before Play and voices onFinesh 4 s later through the coroutine; an
		// unmatched phrase replays whatever clip is already set.
		switch(phrase) {
			case "DanceMM":
			    _audio.clip = onDanceMM;
			    break;
			case "Finish":
			    StartCoroutine(FineshQuest());
				return;
		}
        _audio.Play();
    }

	IEnumerator FineshQuest() {
		yield return new WaitForSeconds(4);
		_audio.clip = onFinesh;
        _audio.Play();
	}
}
