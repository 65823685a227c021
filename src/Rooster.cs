/*
 * Reacts to buttons whose name contains "Rooster". A name that also contains "Tell" plays the next
 * descriptive clip; any other plays the crow clip with a 2.45-second "action" animation.
 */
using System.Collections;
using UnityEngine;

public class Rooster : MonoBehaviour
{
    private AudioSource _audio;
    public AudioClip [] clipsModel;
    private int currentClip = 0;
    public AudioClip clipKuKARiKu;
    private Animator anim;

    private void OnEnable () {
        MyButton.OnButtonDown += ProcessingTapButton;
    }
    
    private void OnDisable () {
        MyButton.OnButtonDown -= ProcessingTapButton;
    }

    private void Start () {
        anim = GetComponent<Animator> ();
        _audio = GetComponent<AudioSource> ();
    }

    private void ProcessingTapButton (string nameButton, string tagButton) {
        if (nameButton.IndexOf ("Rooster") < 0) { return; }
        if (nameButton.IndexOf("Tell") >= 0) {PlayClipAboutModel(); } else { PlayAnimation(); }
    }

    private void PlayClipAboutModel () {
        // The index wraps before playing, so with three clips, successive taps play 0, 1, 2, 0.
        if (currentClip >= clipsModel.Length) { currentClip = 0; }

        _audio.clip = clipsModel [currentClip];
        _audio.Play ();

        currentClip++;
    }

    private void PlayAnimation () {
        // The flag stays true until StopAnimRooster clears it 2.45 seconds later.
        anim.SetBool ("action", true);

        _audio.clip = clipKuKARiKu;
        _audio.Play ();

        StartCoroutine (StopAnimRooster ());
    }

    private IEnumerator StopAnimRooster () {
        yield return new WaitForSeconds (2.45f);
        anim.SetBool ("action", false);
    }
}
