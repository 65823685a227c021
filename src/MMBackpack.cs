using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the guide: picks up the oxygen tanks he enters and reports when he holds enough for the flight.
/// A new game puts the tanks back.
/// </summary>
public class MMBackpack : MonoBehaviour
{
    public delegate void MissingCountOxygenTank(string eventGame);
    public static event MissingCountOxygenTank OnMissingCountOxygenTank;

    public int countOxygenTank = 3;
    private List<GameObject> oxygenTanks = new List<GameObject>();

    private void OnEnable()
    {
        BehaviourMaze.OnResetMainGame += ResetBackpack;
    }

    private void OnDisable()
    {
        BehaviourMaze.OnResetMainGame -= ResetBackpack;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.name.StartsWith("OxygenTank")) return;

        other.gameObject.SetActive(false);
        oxygenTanks.Add(other.gameObject);
        if (oxygenTanks.Count == countOxygenTank && OnMissingCountOxygenTank != null)
        {
            OnMissingCountOxygenTank("MissingCountOxygenTank");
        }
    }

    void ResetBackpack()
    {
        foreach (GameObject tank in oxygenTanks)
        {
            tank.SetActive(true);
        }
        oxygenTanks.Clear();
    }
}
