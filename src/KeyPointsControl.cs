using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the guide: reports the key points he enters and holds a question until it is answered.
/// </summary>
public class KeyPointsControl : MonoBehaviour
{
    public delegate void ActiveKeyPoint(string nameKeyPoint);
    public static event ActiveKeyPoint OnActiveKeyPoint;

    public delegate void TransmittedInformationKeyPoint(KeyPointInfo keyPointInfo);
    public static event TransmittedInformationKeyPoint OnTransmittedInformationKeyPoint;

    public delegate void ActiveSpecialCondition(KeyPointInfo keyPointInfo);
    public static event ActiveSpecialCondition OnActiveSpecialCondition;

    private KeyPoint questionKeyPoint;

    private void OnTriggerEnter(Collider other)
    {
        KeyPoint keyPoint = other.GetComponent<KeyPoint>();
        if (keyPoint == null) return;

        KeyPointInfo info = keyPoint.keyPointInfo;
        if (info.specialCondition != null && info.specialCondition.specialConditionClip != null && OnActiveSpecialCondition != null)
        {
            OnActiveSpecialCondition(info);
        }

        // A point with a question waits for its answer.
        if (string.IsNullOrEmpty(info.questionText))
        {
            if (OnActiveKeyPoint != null)
            {
                OnActiveKeyPoint(keyPoint.name);
            }
            return;
        }
        questionKeyPoint = keyPoint;
        if (OnTransmittedInformationKeyPoint != null)
        {
            OnTransmittedInformationKeyPoint(info);
        }
    }

    /// <summary>
    /// Called by the panel's input field. A wrong answer changes nothing.
    /// </summary>
    public void EnterAnswer(Text text)
    {
        if (questionKeyPoint == null || string.Compare(questionKeyPoint.keyPointInfo.answer, text.text, true) != 0) return;

        KeyPoint keyPoint = questionKeyPoint;
        questionKeyPoint = null;
        if (OnTransmittedInformationKeyPoint != null)
        {
            OnTransmittedInformationKeyPoint(null);
        }
        keyPoint.ActiveKeyPoint();
        if (OnActiveKeyPoint != null)
        {
            OnActiveKeyPoint(keyPoint.name);
        }
    }
}
