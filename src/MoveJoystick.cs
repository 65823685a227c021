/*
 * Joystick steering. Each frame, the stick's horizontal and vertical axes become a world-space
 * direction; while translate is set, the object faces that direction, moves along it and raises
 * OnTranslateSub. A game pause clears translate, and StartTranslate sets it.
 */
using UnityEngine;

public class MoveJoystick : MonoBehaviour
{
    public delegate void TranslateSub(bool action);

    public static event TranslateSub OnTranslateSub;

    protected Transform  thisTrf;

    public Joystick joystick;
    protected bool       resolveTranslate;
    protected   bool     translate;
    protected float      speed = 0.17f;

    void OnEnable()
    {
        BehaviourMaze.OnPauseMainGame          += StopTranslate;
    }

    void OnDisable()
    {
        BehaviourMaze.OnPauseMainGame          -= StopTranslate;
    }

    private void Start()
    {
        thisTrf          = transform;
    }

    protected virtual void Update()
    {
        // Stick deflection scales the step: Horizontal 0.5 with Vertical 0 gives (0.5, 0, 0),
        // about 0.085 units per second at speed 0.17.
        Vector3 direction = Vector3.right * joystick.Horizontal + Vector3.forward * joystick.Vertical;
        // A centred stick gives a zero vector, which is skipped because LookRotation needs a
        // non-zero direction.
        if (translate && direction != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(direction);
            transform.Translate(direction * (speed * Time.deltaTime), Space.World);
            if (OnTranslateSub != null)
                OnTranslateSub(translate);
        }
    }

    // остановить перемещение
    protected virtual float StopTranslate()
    {
        translate        = false;
        return 0f;
    }

    // Начать перемещение
    protected virtual void StartTranslate()
    {
        translate        = true;
    }

}
