/*
 * Drives the "Story" target in two phases. Before the answers are validated, it plays the task
 * clip once on first sight. After CreateUIHistory raises OnValidWords, it starts the story clip
 * and shows the content while the target is tracked. A coroutine then raises OnTimeCodeStory at
 * scheduled moments.
 */
using System.Collections;
using UnityEngine;

//После активации Истории отправляем кнопке сообщение что судно активно и нужно отслеживать нажатие
//Смещение анимации по времени
public class ControlStory : MonoBehaviour
{
    public GameObject storyContent;
    private AudioSource _audio;
    public AudioClip startTaskClip;
    public AudioClip storyClip;    

    public delegate void TimeCodeStory (int index, float longClip);
    public static event TimeCodeStory OnTimeCodeStory;

    /// <summary>
    /// Each entry is a delay counted from the previous event, not from the start. queueEvent must
    /// have at least as many entries.
    /// </summary>
    public float[] timeCode;
    public int[] queueEvent;

    private bool activeStory = false;

    private bool oncePlayTask = false;

    private void OnEnable () {
        ARTrigger.OnActiveTarget += ActiveStory;
        CreateUIHistory.OnValidWords += StartStory;
    }
    
    private void OnDisable () {
        ARTrigger.OnActiveTarget -= ActiveStory;
        CreateUIHistory.OnValidWords -= StartStory;
    }
    
    private void Start () {
        storyContent.SetActive (false);
        _audio = GetComponent<AudioSource> ();
    }

    private void ActiveStory (string nameTarget, bool active) {
        if (nameTarget.IndexOf("Story") < 0) { return; }
        if (activeStory && active) { // запускаем историю
            storyContent.SetActive(true);
        } else if (activeStory && !active) { // заморозка
            storyContent.SetActive(false);
        } else if (!activeStory && active && !oncePlayTask) { // проигрываем задание
            _audio.clip = startTaskClip;
            _audio.Play ();
            oncePlayTask = true;
        }
    }
    
    private void StartStory () {
        activeStory = true;
        storyContent.SetActive(true);
        StartCoroutine(EventQueue());

        _audio.clip = storyClip;
        _audio.Play();
    }

    private IEnumerator EventQueue () {
        for (int i = 0; i < timeCode.Length; i++) {
            yield return new WaitForSeconds (timeCode[i]);
            if (OnTimeCodeStory != null) {
                // With timeCode {2, 3}, handlers get (queueEvent[0], 3) at 2 s and (queueEvent[1],
                // 1) at 5 s. Each event carries the wait until the next one, and the last one gets
                // 1.
                if (i + 1 != timeCode.Length) { OnTimeCodeStory(queueEvent[i], timeCode[i + 1]); }
                else { OnTimeCodeStory(queueEvent[i], 1); }
            }
        }
    }
}
