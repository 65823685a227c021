/*
 * Plays the task clip the first time a "Points" target reports in. When ActiveLine signals that
 * the drawing is finished, it shows the model and its buttons and plays the second clip.
 */
using UnityEngine;

public class ControlDrawPoint : MonoBehaviour {
    public GameObject model;
    public GameObject buttons;

    private AudioSource _audio;
    public AudioClip clipTask;
    public AudioClip clipActiveModel;

    /// <summary>
    /// Keeps the task clip from replaying on later detections or losses of the target.
    /// </summary>
    private bool oncePlay = false;

    private void OnEnable () {
        ARTrigger.OnActiveTarget += ActiveTask;
        ActiveLine.OnActiveModel += ActiveModel;
    }
    
    private void OnDisable () {
        ARTrigger.OnActiveTarget -= ActiveTask;
        ActiveLine.OnActiveModel -= ActiveModel;
    }

    private void Start () {
        oncePlay = false;
        _audio = GetComponent<AudioSource>();
        // The task clip is preloaded here so ActiveTask only has to call Play.
        _audio.clip = clipTask;
        model.SetActive(false);
        buttons.SetActive(false);
    }
    
    private void ActiveModel () {
        model.SetActive(true);
        buttons.SetActive(true);
        _audio.clip = clipActiveModel;
        _audio.Play();
    }
    
    private void ActiveTask (string nameTarget, bool active) {
        if (nameTarget.IndexOf("Points") >= 0 && !oncePlay) {
            _audio.Play();
            oncePlay = true;
        }
    }
}
