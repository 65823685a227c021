/*
 * Shows a help image when a target whose name contains "Points" is found, and hides it after 5
 * seconds or when tracking is lost. It stops offering the image after a few showings, or once the
 * user taps the help away through ClickPointsHelp.
 */
using UnityEngine;
using System.Collections;

public class ActivePointsHelpImg : MonoBehaviour {
    public GameObject pointsHelpImg;
    private Coroutine waitActivePointsHelpImg;
    private int current;
    private int maxActive = 2;

    private void OnEnable() {
        ARTrigger.OnActiveTarget += _ActivePointsHelpImg;
    }
    private void OnDisable() {
        ARTrigger.OnActiveTarget -= _ActivePointsHelpImg;
    }
    
    private void Start () {
        pointsHelpImg.SetActive(false);
    }

    private void _ActivePointsHelpImg (string nameTarget, bool active) {
        if (nameTarget.IndexOf ("Points") < 0) { return; }

        // current values 0, 1 and 2 pass the check against maxActive of 2, so the image appears on
        // at most three detections.
        if (active && current <= maxActive) {
            pointsHelpImg.SetActive(true);
            if (waitActivePointsHelpImg != null) { StopCoroutine (waitActivePointsHelpImg); }
            waitActivePointsHelpImg = StartCoroutine(WaitActivePointsHelpImg()); // подсказка скроется через 5 сек.
            current++;
        } else {
            pointsHelpImg.SetActive(false); 
        }
    }

    private IEnumerator WaitActivePointsHelpImg () {
        yield return new WaitForSeconds(5);
        pointsHelpImg.SetActive(false);
    }

    public void ClickPointsHelp () {
        if (waitActivePointsHelpImg != null) { StopCoroutine (waitActivePointsHelpImg); }
        pointsHelpImg.SetActive(false);
        // Any value above maxActive keeps the image from appearing on later detections.
        current = 5;
    }
}
