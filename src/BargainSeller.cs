/*
 * Voices the seller NPC: on Dialogue.OnStartTalkingNPC it plays the supplied clip and starts the
 * talking animation, and on Dialogue.OnEndDialogue it plays fineshClip whatever event string
 * arrives.
 */
using UnityEngine;



public class BargainSeller : MMTalk
{
    public AudioClip fineshClip;

    private void OnEnable()
    {
        ARTrigger.OnActiveTarget += StopTalkMM;
        Dialogue.OnStartTalkingNPC += AnswerNPC;
        Dialogue.OnEndDialogue += FineshQuest;
    }

    private void OnDisable()
    {
        ARTrigger.OnActiveTarget -= StopTalkMM;
        Dialogue.OnStartTalkingNPC -= AnswerNPC;
        Dialogue.OnEndDialogue -= FineshQuest;
    }

    // Use this for initialization
    void Start()
    {
        _audio = GetComponent<AudioSource>();
    }

    void AnswerNPC(AudioClip clip)
    {
        _audio.clip = clip;
        _audio.Play();
        StartTalkingAnim();
    }

    /// <summary>
    /// The eventGame argument is not read; any end-of-dialogue event plays the same closing clip.
    /// </summary>
    void FineshQuest(string eventGame)
    {
        _audio.clip = fineshClip;
        _audio.Play();
    }
}
