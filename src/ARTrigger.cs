using UnityEngine;
using Vuforia;

//Виртуальная механика работы кэшбэк таргетов.

//Скрипт на AR кэшбэк.
//Определяет распознование кэшбек таргета из списка найденных Тригерных таргетов (список расчитывается в другом классе "TargetTrigger").
//Отправляет сообщение, что тригерный таргет виден и кэшбек таргет активен.
public class ARTrigger : MonoBehaviour,
ITrackableEventHandler {
    /////////////////////////////////////////// 
    // Вьюфория
    public delegate void ActiveTarget (string nameTarget, bool active);
    /// <summary>
    /// Static event shared by every ARTrigger in the scene. Each raises it with its own GameObject
    /// name, so listeners filter by a substring of that name.
    /// </summary>
    public static event ActiveTarget OnActiveTarget;

    private TrackableBehaviour mTrackableBehaviour;

    /// <summary>
    /// Описывает действие кэшбэк таргета
    /// </summary>
    private const bool ACTIVE_TARGET = true;
    private const bool NOT_ACTIVE_TARGET = false;

    void Start () {

        mTrackableBehaviour = GetComponent<TrackableBehaviour> ();
        if (mTrackableBehaviour) {
            mTrackableBehaviour.RegisterTrackableEventHandler (this);
        }

        thisTrf = transform;
    }

    private Transform thisTrf;
    private bool activeAR = false;
    /// <summary>
    /// DETECTED or TRACKED counts as visible and raises true on every such change, so listeners can
    /// get repeated true calls. Any other status raises false only once after a visible state,
    /// because activeAR is checked and then cleared.
    /// </summary>
    public void OnTrackableStateChanged (
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus) {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED) {
            activeAR = true;
            if (OnActiveTarget != null) { OnActiveTarget (thisTrf.name, ACTIVE_TARGET); }
        } else if (OnActiveTarget != null && activeAR){
            OnActiveTarget (thisTrf.name, NOT_ACTIVE_TARGET);
            activeAR = false;
        }
    }
}
