/*
 * Game timer driven by the maze's start, pause and reset events. While startTimer is set, Update
 * counts seconds and rolls them into minutes on the minute and second text objects. PauseTimer and
 * SetStatusTimer store the time in the static valueTimer as minutes plus seconds/100.
 */
using UnityEngine;
using UnityEngine.UI;

public class STimer : MonoBehaviour
{

    public float offsetPositionMin = 4;

    public GameObject timer;
    public GameObject showTimerMin;
    public GameObject showTimerSec;

    private Transform trfMin;

    private Vector3 posShowTimerMin;

    private  Text textSec;
    private  Text textMin;

    public static float valueTimer;

    private float seconds;
    private int sec;
    private int min;

    private bool startTimer;
    private bool once;

    private void OnEnable()
    {
        BehaviourMaze.OnStartMainGame += StartTimer;
        BehaviourMaze.OnPauseMainGame += PauseTimer;
        BehaviourMaze.OnResetMainGame += ResetTimer;
    }

    private void OnDisable()
    {
        BehaviourMaze.OnStartMainGame -= StartTimer;
        BehaviourMaze.OnPauseMainGame -= PauseTimer;
        BehaviourMaze.OnResetMainGame -= ResetTimer;
    }

    private void Start()
    {
        textSec = showTimerSec.GetComponent<Text>();
        textMin = showTimerMin.GetComponent<Text>();

        trfMin          = showTimerMin.transform;
        posShowTimerMin = trfMin.position;
    }

    private void Update()
    {
        if (startTimer)
        {
            seconds += Time.deltaTime;

            // The rollover happens at 58.9 rather than 60, so each counted minute lasts about 58.9
            // s; the seconds text isn't updated on the rollover frame.
            if (seconds >= 58.9)
            {
                seconds = 0;

            
                min++;

                // At ten minutes the minute text moves left by offsetPositionMin, once; the once
                // flag keeps it from moving again until ResetTimer.
                if (min > 9 && !once )
                {
                    once = true;
                    posShowTimerMin = new Vector3(posShowTimerMin.x - offsetPositionMin, posShowTimerMin.y,
                        posShowTimerMin.z);
                    trfMin.position = posShowTimerMin;
                }
                textMin.text = min.ToString() + ":";
            }
            else
            {
                // Convert.ToInt32 rounds to the nearest whole number, so 12.4 shows 12 and 12.6
                // shows 13.
                sec             = System.Convert.ToInt32(seconds);
                textSec.text    = sec.ToString();
            }
           
        }
    }

    public void ResetTimer()
    {
        once = false;
        
        valueTimer = 0;
        seconds = 0; 
        min = 0; 
        sec = 0;
        
        textMin.text = min.ToString() + ":";
        
        if (textSec != null)
            textSec.text = sec.ToString();
    }

    public float SetStatusTimer()
    {
        // Toggles the running state; every call also takes a snapshot of the current time.
        startTimer = !startTimer;
        // The time is packed as minutes plus seconds/100: 2 min 30 s gives 2.30, so the fraction
        // reads as seconds, not as a share of a minute.
        valueTimer = min + seconds / 100;
        return valueTimer;
    }

    public float PauseTimer()
    {
        startTimer = false;
        valueTimer = min + seconds / 100;
        return valueTimer;
    }

    public void StartTimer()
    {
        startTimer = true;
    }
}
