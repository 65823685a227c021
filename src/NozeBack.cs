/*
 * Plays noizeClip while MMTranslate or SubTranslate reports movement, and pauses it when either
 * reports a stop.
 */
using UnityEngine;

public class NozeBack : MonoBehaviour
{
    protected AudioSource _audio;

    public AudioClip noizeClip;

    private void OnEnable()
    {
        MMTranslate.OnTranslateMM += PlayNoize;
        SubTranslate.OnTranslateMM += PlayNoize;
    }

    private void OnDisable()
    {
        MMTranslate.OnTranslateMM -= PlayNoize;
        SubTranslate.OnTranslateMM -= PlayNoize;
    }

    private void Start()
    {
        _audio = GetComponent<AudioSource>();
        _audio.clip = noizeClip;
    }

    protected virtual void PlayNoize(bool action)
    {
        // The event can arrive before Start has cached the AudioSource, so the source is fetched
        // here if it is missing.
        if (_audio == null || _audio.clip == null)
            _audio = GetComponent<AudioSource>();

        if (action)
        {
            // A repeated start event doesn't restart a clip that is already playing.
            if (_audio.isPlaying)
                return;
            
            _audio.clip = noizeClip;
            _audio.Play();
        }
        else
            _audio.Pause();
    }
}
