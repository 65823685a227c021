/*
 * Base class for the character's voice. It plays a rotating list of cover clips when
 * "TellAboutCoverButton" is pressed, and it stops speech in two steps when the AR target is lost.
 * OnTalkMM(true/false) tells listeners to start or stop the talking animation. stopTell,
 * stopTalkingAnim and tellFrase track a pending stop so that a later call can cancel it.
 * Subclasses set _audio.clip and call StartTalkingAnim and StopTalkingAnim for their own phrases.
 */
using System.Collections;
using UnityEngine;

public class MMTalk : MonoBehaviour
{

    public delegate void TalkMM(bool action);

    public static event TalkMM OnTalkMM;

    protected AudioSource _audio;
    protected Coroutine   delayFrase;

    private   Coroutine stopTell;
    private   Coroutine stopTalkingAnim;

    public AudioClip[] coverAudioClips;
    /// <summary>
    /// Index of the next cover clip to play; it wraps to 0 when it reaches the array length, so
    /// with three clips the order is 0, 1, 2, 0.
    /// </summary>
    private int        indexAudioClip;
    /// <summary>
    /// True while StopTell is counting down, which lets ActiveMM cancel the stop only during that
    /// window.
    /// </summary>
    private bool       tellFrase;
    private float      delayStopTell = 3f;

    void OnEnable()
    {
        ARTrigger.OnActiveTarget              += StopTalkMM;
        MyButton.OnButtonDown                 += ToTalkButton;
    }

    void OnDisable()
    {
        ARTrigger.OnActiveTarget              -= StopTalkMM;
        MyButton.OnButtonDown                 -= ToTalkButton;
    }

    
    private void Start()
    {
        _audio = GetComponent<AudioSource>();
    }

    #region Part voice method

    public void ToTalkButton(string nameButton, string tagButton)
    {
        if (nameButton != "TellAboutCoverButton")
            return;

        // The previous clip's pending stops are cancelled first, so a repeated press restarts
        // speech without being cut off by the earlier clip's timers.
        if (IsInvoking("EndClip"))
            CancelInvoke("EndClip");

        if (stopTell != null)
            StopCoroutine(stopTell);

        if (stopTalkingAnim != null)
            StopCoroutine(stopTalkingAnim);

        if (indexAudioClip >= coverAudioClips.Length)
            indexAudioClip = 0;

        // The stop timer is scheduled only when there is a listener, because it exists only to
        // raise OnTalkMM(false).
        if (OnTalkMM != null)
        {
            OnTalkMM(true);
            stopTalkingAnim = StartCoroutine(StopTalkingAnim(coverAudioClips[indexAudioClip].length));
        }
        _audio.clip = coverAudioClips[indexAudioClip];
        _audio.Play();
        indexAudioClip++;


    }

    protected IEnumerator StopTalkingAnim(float waitClip)
    {
        yield return new WaitForSeconds(waitClip);

        if (OnTalkMM != null)
            OnTalkMM(false);
    }

    protected void StopTalkMM(string nameTarget, bool active)
    {
        // Target lost while speaking: the animation stops at once, but the audio runs on for
        // delayStopTell seconds before it pauses.
        if (active == false && _audio.isPlaying)
        {
            stopTell = StartCoroutine(StopTell());
            if (OnTalkMM != null)
                OnTalkMM(false);
        }
    }

    protected void ActiveMM(bool active)
    {
        if (active == false)
            stopTell = StartCoroutine(StopTell());
        else if (active && tellFrase)
        {
            if (stopTell != null)
                StopCoroutine(stopTell);

            if (stopTalkingAnim != null)
                StopCoroutine(stopTalkingAnim);

            tellFrase = false;
        }
    }

    protected void StartTalkingAnim()
    {
        if (OnTalkMM != null)
            OnTalkMM(true);
    }

    IEnumerator StopTell()
    {
        // Two-stage stop: with delayStopTell = 3, the audio pauses at 3 s and is stopped at 6 s.
        tellFrase = true;
        yield return new WaitForSeconds(delayStopTell);
        _audio.Pause();
        if (delayFrase != null)
            StopCoroutine(delayFrase);

        if (stopTalkingAnim != null)
            StopCoroutine(stopTalkingAnim);

        yield return new WaitForSeconds(delayStopTell);
        _audio.Stop();
        tellFrase = false;
    }

    #endregion
}
