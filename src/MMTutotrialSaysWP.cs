/*
 * Tutorial version of the Water Planet voice. ControlTutorialWP's OnMMSay picks a clip for each
 * phrase, and PlayAudio plays it half a second later, wrapped in MMTalk's talking-animation
 * events.
 */
using UnityEngine;
using System.Collections;


public class MMTutotrialSaysWP : MMTalk
{

    public AudioClip startQuestTaskClip;
    public AudioClip helpClip;
    public AudioClip finishQuestTaskClip;
    public AudioClip mmAttaboy;
    
    void OnEnable()
    {
        ControlTutorialWP.OnMMSay +=  ProcessingStateMM;
    }
    
    
    void OnDisable()
    {
        ControlTutorialWP.OnMMSay -= ProcessingStateMM;
    }
    
    private void ProcessingStateMM(string phrase)
    {
        switch (phrase)
        {
            case "StartPoint":
                _audio.clip = startQuestTaskClip;
                // For "StartPoint", the help clip follows the start clip. The wait is the start
                // clip's length plus 0.5 s, matching PlayAudio's own delay, so with a 4 s clip the
                // start plays at 0.5 s and the help at 4.5 s.
                StartCoroutine(PlayAudioWithWait(helpClip));
                break;
            case "MissingCoin":
                _audio.clip = finishQuestTaskClip;
                break;
            case "FineshQuest":
                _audio.clip = mmAttaboy;
                break;
        }

        StartCoroutine(PlayAudio());
    }
    
    
    IEnumerator PlayAudioWithWait(AudioClip clip)
    {
        // The wait is read from the clip assigned before this coroutine starts, so the caller must
        // set _audio.clip first.
        yield return new WaitForSeconds(_audio.clip.length + 0.5f);
        _audio.clip = clip;
        _audio.Play();
    }
    
    IEnumerator PlayAudio()
    {
        yield return new WaitForSeconds(0.5f);
        _audio.Play();
        StartTalkingAnim();
        StartCoroutine(StopTalkingAnim(_audio.clip.length));
    }
}
