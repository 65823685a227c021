/*
 * Joystick movement for the character, built on MoveJoystick. Maze start, pause and activation
 * events and trigger events start, stop or gate the movement, and trigger events also slow it
 * within a fixed range. Its StartTranslate and StopTranslate raise OnTranslateMM, which NozeBack
 * listens to.
 */
using UnityEngine;

public class SubTranslate : MoveJoystick {
    public delegate void TranslateMM(bool action);

    public static event TranslateMM OnTranslateMM;

    protected const bool RESOLVE_TRANSLATE     = false;
    protected const bool NOT_RESOLVE_TRANSLATE = true;

    private float minSpeed = 0.08f;
    private float maxSpeed = 0.17f;

    void OnEnable()
    {
        BehaviourMaze.OnPauseMainGame          += StopTranslate;
        BehaviourMaze.OnStartMainGame          += StartTranslate;
        BehaviourMaze.OnActiveMainMaze         += ActiveMM;
        ControlWaterPlanet.OnMMActive          += ActiveMM;
        MMOnTrigger.OnStopTranslateMM          += StopTranslate;
        
        MMOnTrigger.OnChangeSpeedMM            += ChangeSpeedMM;
    }

    void OnDisable()
    {
        BehaviourMaze.OnPauseMainGame          -= StopTranslate;
        BehaviourMaze.OnStartMainGame          -= StartTranslate;
        BehaviourMaze.OnActiveMainMaze         -= ActiveMM;
        ControlWaterPlanet.OnMMActive          -= ActiveMM;
        MMOnTrigger.OnStopTranslateMM          -= StopTranslate;
        MMOnTrigger.OnChangeSpeedMM            -= ChangeSpeedMM;
    }
    
    private void Start()
    {      
     
        // The joystick is found by the scene object name "Fixed Joystick" and replaces any
        // inspector value, so that object must exist when Start runs.
        GameObject joystick = GameObject.Find("Fixed Joystick");
        this.joystick = joystick.GetComponent<Joystick>();
       
        ResetMM();
    }

    #region Part resolve method

    private void ResetMM()
    {
        thisTrf          = transform;
        resolveTranslate = false;
    }

    #endregion

    #region Part redefinition method

    

    protected void StopMMOnKeyPoint(string eventGame)
    {
        StopTranslate();
    }

    // остановить перемещение
    protected override float StopTranslate()
    {
        translate        = false;
        if (OnTranslateMM != null)
            OnTranslateMM(translate);
        return 0f;
    }

    // Начать перемещение
    protected override void StartTranslate()
    {
        translate        = true;
        if (OnTranslateMM != null)
            OnTranslateMM(translate);
    }

    /// <summary>
    /// Sets both flags to the inverse of its argument: false enables and starts movement, true
    /// disables and stops it.
    /// </summary>
    private void ResolveTranslate(bool active)
    {
        if (active == false)
        {
            resolveTranslate = true;
            translate = true;
        }
        else
        {
            resolveTranslate = false;
            translate = false;
        }
    }

    /// <summary>
    /// Deactivation raises OnTranslateMM(false) and clears both flags. Activation sets them without
    /// raising any event.
    /// </summary>
    protected void ActiveMM(bool active)
    {
        if (active == false)
        {
            StopTranslate();
            ResolveTranslate(true);
            translate = false;
        }
        else
        {
            ResolveTranslate(false);
            translate = true;
        }
    }

    /// <summary>
    /// Within 0.08 to 0.17 the speed only shrinks: wait multiplies it by 0.8 (0.17 to 0.136),
    /// otherwise it halves (0.17 to 0.085, then 0.0425). A value outside the range is clamped on
    /// the next call, so 0.0425 becomes 0.08.
    /// </summary>
    private void ChangeSpeedMM(bool wait)
    {
        if (speed >= minSpeed && speed <= maxSpeed)
        {
            if (wait)
                speed *= 0.8f;
            else
                speed /= 2f;
            
        }
        else if (speed > maxSpeed)
            speed = maxSpeed;
        else if (speed < minSpeed)
            speed = minSpeed;
    }
    #endregion
}
