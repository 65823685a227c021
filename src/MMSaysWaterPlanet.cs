/*
 * Voices the Water Planet quest. When ControlWaterPlanet raises OnMMSay, ProcessingStateMM picks a
 * clip for the phrase, and PlayAudio plays it half a second later. It uses the AudioSource and the
 * talking-animation events inherited from MMTalk.
 */
using UnityEngine;
using System.Collections;


public class MMSaysWaterPlanet : MMTalk {

    public AudioClip      startQuestTaskClip;
    public AudioClip      finishQuestTaskClip;
    public AudioClip      mmAttaboy;

    void OnEnable()
    {
        ControlWaterPlanet.OnMMSay +=  ProcessingStateMM;
    }
    
    
    void OnDisable()
    {
        ControlWaterPlanet.OnMMSay -= ProcessingStateMM;
    }
    
    private void ProcessingStateMM(string phrase)
    {
        // "StartQuest" and "FineshQuest" swap the clip; any other phrase leaves the current clip
        // in place, so that clip is played again.
        switch (phrase)
        {
            case "StartQuest":
                _audio.clip = startQuestTaskClip;
                break;
            case "FineshQuest":
                _audio.clip = finishQuestTaskClip;
                break;
        }

        StartCoroutine(PlayAudio());
    }
    
    
    IEnumerator PlayAudioWithWait(AudioClip clip)
    {
        yield return new WaitForSeconds(_audio.clip.length + 0.5f);
        _audio.clip = clip;
        _audio.Play();
    }
    
    IEnumerator PlayAudio()
    {
        // The animation stop timer is based on the clip length and starts after this delay, so a 2
        // s clip raises OnTalkMM(false) about 2.5 s after the event.
        yield return new WaitForSeconds(0.5f);
        _audio.Play();
        StartTalkingAnim();
        StartCoroutine(StopTalkingAnim(_audio.clip.length));
    }
}
