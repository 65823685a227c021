using UnityEngine;

/// <summary>
/// On the guide: picks up the oxygen tanks he enters and reports when he holds enough for the flight.
/// </summary>
public class MMBackpack : MonoBehaviour
{
    public delegate void MissingCountOxygenTank(string eventGame);
    public static event MissingCountOxygenTank OnMissingCountOxygenTank;

    public int countOxygenTank = 3;
    private int currentCountOxygenTank;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.name.StartsWith("OxygenTank")) return;

        other.gameObject.SetActive(false);
        currentCountOxygenTank++;
        if (currentCountOxygenTank == countOxygenTank && OnMissingCountOxygenTank != null)
        {
            OnMissingCountOxygenTank("MissingCountOxygenTank");
        }
    }
}
