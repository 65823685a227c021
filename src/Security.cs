using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the spaceport security guard. The first collider entering its trigger starts
/// ActiveSesurity, which plays a greeting, raises OnAskQuestionMM after 3 s, then after 5 more
/// seconds plays the secret clip and raises OnSecurityGood("SecurityDoor"). The active flag blocks
/// repeats until BehaviourMaze.OnResetMainGame clears it. Special-condition key points also play
/// their own clip through this AudioSource.
/// </summary>
public class Security : MonoBehaviour {

    public delegate void SecurityGood(string eventGame);
    public static event SecurityGood OnSecurityGood;

    public delegate void AskQuestionMM();
    public static event AskQuestionMM OnAskQuestionMM;

    AudioSource _audio;
    public AudioClip sesurityHelloClips;
    public AudioClip sesuritySecretClips;

    bool active;

    private void OnEnable()
    {
        BehaviourMaze.OnResetMainGame += ResetSecurity;
        KeyPointsControl.OnActiveSpecialCondition += ActiveSpecialConditionTask;
    }

    private void OnDisable()
    {
        BehaviourMaze.OnResetMainGame -= ResetSecurity;
        KeyPointsControl.OnActiveSpecialCondition -= ActiveSpecialConditionTask;
    }

    // Use this for initialization
    void Start () {
        _audio = GetComponent<AudioSource>();
        ResetSecurity();
    }

    void ResetSecurity() {
        active = false;
    }

    void ActiveSpecialConditionTask(KeyPointInfo keyPointInfo)
    {
        _audio.clip = keyPointInfo.specialCondition.specialConditionClip;
        _audio.Play();
    }

    IEnumerator ActiveSesurity() {
        // active is set before the first wait, so any entry during the 8 s sequence finds it true
        // and does nothing.
        if (!active)
        {
            active = true;
            _audio.clip = sesurityHelloClips;
            _audio.Play();
            yield return new WaitForSeconds(3);
            if (OnAskQuestionMM != null)
            {
                OnAskQuestionMM();
            }
            yield return new WaitForSeconds(5);
            _audio.clip = sesuritySecretClips;
            _audio.Play();
            if (OnSecurityGood != null)
            {
                OnSecurityGood("SecurityDoor");
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Every entry starts a coroutine; the active flag inside decides whether it runs the
        // sequence.
        StartCoroutine(ActiveSesurity());
    }
}
