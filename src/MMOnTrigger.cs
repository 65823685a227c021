/*
 * While on the guide, reports each trigger it enters by the collider's name prefix. A Spacesuit
 * sends "WearingSpacesuit", and a Wall asks the listeners to stop his movement. Seaweed reports a
 * speed change, false on entry and true while he stays inside. The checks are an else-if chain, so
 * a name is handled by its first matching prefix only.
 */
using UnityEngine;

/// <summary>
/// On the guide: reports what he enters by its name, a spacesuit, a wall or seaweed.
/// </summary>
public class MMOnTrigger : MonoBehaviour
{
    public delegate void ChangeClothes(string eventGame);
    public static event ChangeClothes OnChangeClothes;

    public delegate float StopTranslateMM();
    public static event StopTranslateMM OnStopTranslateMM;

    public delegate void ChangeSpeedMM(bool wait);
    public static event ChangeSpeedMM OnChangeSpeedMM;

    private void OnTriggerEnter(Collider other)
    {
        if (other.name.StartsWith("Spacesuit"))
        {
            if (OnChangeClothes != null)
            {
                OnChangeClothes("WearingSpacesuit");
            }
        }
        else if (other.name.StartsWith("Wall"))
        {
            if (OnStopTranslateMM != null)
            {
                OnStopTranslateMM();
            }
        }
        else if (other.name.StartsWith("Seaweed") && OnChangeSpeedMM != null)
        {
            OnChangeSpeedMM(false);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.name.StartsWith("Seaweed") && OnChangeSpeedMM != null)
        {
            // OnTriggerStay fires again on each physics step inside the seaweed, so true follows
            // the single false from entry and keeps coming until he leaves.
            OnChangeSpeedMM(true);
        }
    }
}
