/*
 * Swipe-driven movement for the character, built on Move. Events from the maze, spaceport, key
 * points and triggers stop it, allow or block swipes, and reset its speed. Every start or stop
 * raises OnTranslateMM with the new translate value, which NozeBack uses to play or pause its
 * sound.
 */
using UnityEngine;

public class MMTranslate : Move
{
    public delegate void TranslateMM(bool action);

    public static event TranslateMM OnTranslateMM;

    protected const bool RESOLVE_TRANSLATE     = false;
    protected const bool NOT_RESOLVE_TRANSLATE = true;

    /// <summary>
    /// Swipes are handled only while this is true; it starts false, so the character can't move
    /// until ActiveMM(true) arrives.
    /// </summary>
    protected bool resolveTranslate;

    private Rigidbody _rigidbody;

    void OnEnable()
    {
        BehaviourMaze.OnPauseMainGame          += StopTranslate;
        BehaviourMaze.OnActiveMainMaze         += ActiveMM;
        ControlSpaseport.OnMMActive            += ActiveMM;
        KeyPoint.OnUseKeyPoint                 += StopMMOnKeyPoint;
        MMOnTrigger.OnChangeClothes            += ChangeSpeedMM;
        MMOnTrigger.OnStopTranslateMM          += StopTranslate;
    }

    void OnDisable()
    {
        BehaviourMaze.OnPauseMainGame          -= StopTranslate;
        BehaviourMaze.OnActiveMainMaze         -= ActiveMM;
        ControlSpaseport.OnMMActive            -= ActiveMM;
        KeyPoint.OnUseKeyPoint                 -= StopMMOnKeyPoint;
        MMOnTrigger.OnChangeClothes            -= ChangeSpeedMM;
        MMOnTrigger.OnStopTranslateMM          -= StopTranslate;
    }
    
    
    private void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        ResetMM();
    }

    #region Part resolve method

    private void ResetMM()
    {
        // Move.Update translates thisTrf, so it must be assigned before the first swipe.
        thisTrf          = transform;
        resolveTranslate = false;
    }

    #endregion

    #region Part redefinition method

    protected override void SwapTouch()
    {
        // A blocked swipe never reaches base.SwapTouch, so neither the rotation nor StartTranslate
        // happens.
        if (!resolveTranslate)
            return;

        base.SwapTouch();
    }

   

    #endregion

    #region Part method

    protected void StopMMOnKeyPoint(string eventGame)
    {
        StopTranslate();
    }

    protected override float StopTranslate()
    {
        translate = false;
        _rigidbody.AddForce(new Vector3(0, 0,0));
        if (OnTranslateMM != null)
            OnTranslateMM(translate);
        return 0f;
    }

    protected override void StartTranslate()
    {
        translate = true;
        if (OnTranslateMM != null)
            OnTranslateMM(translate);
    }

    /// <summary>
    /// Stores the inverse of its argument: ResolveTranslate(false) enables swipes and
    /// ResolveTranslate(true) disables them.
    /// </summary>
    private void ResolveTranslate(bool active)
    {
        if (active == false)
            resolveTranslate = true;
        else
            resolveTranslate = false;
    }

    /// <summary>
    /// Deactivation stops movement and blocks swipes; activation only unblocks swipes, and movement
    /// waits for the next swipe.
    /// </summary>
    protected void ActiveMM(bool active)
    {
        if (active == false)
        {
            StopTranslate();
            ResolveTranslate(true);
        }
        else
            ResolveTranslate(false);
    }

    /// <summary>
    /// The clothes name is ignored: any change stops the character and sets speed back to 1.
    /// </summary>
    private void ChangeSpeedMM(string wearingSpacesuit)
    {
        StopTranslate();
        speed = 1f;
    }

    #endregion
}
