/*
 * Builds a UI strip with one entry per pair supplied by FindPairManager and shows it only while a
 * "FindPair" target is tracked. Each entry's colour and sprite are updated as FindPairManager
 * reports selections. Entries are matched to pairs by name, and sprites by array position.
 */
using System.Collections;
using UnityEngine;

public class FindPairControlUI : MonoBehaviour {
    public GameObject prefabPairUI;
    public GameObject taskLine;
    private Transform[] pairsUI;
    private Transform thisTrf;

    public delegate System.Collections.IEnumerator DefPair ();
    public static event DefPair OnDefPair;

    public Sprite[] pairBeforeValid;
    public Sprite[] pairValidTrue;

    public delegate void SetClearColorPair();
    public static event SetClearColorPair OnSetClearColorPair;

    private void OnEnable () {
        ARTrigger.OnActiveTarget += ActiveLineTask;
        FindPairManager.OnCreatePairs += CreateListPairs;
        FindPairManager.OnSelectPair += SelectPair;
    }
    
    private void OnDisable () {
        ARTrigger.OnActiveTarget -= ActiveLineTask;
        FindPairManager.OnCreatePairs -= CreateListPairs;
        FindPairManager.OnSelectPair -= SelectPair;
    }

    private void Start () {
        thisTrf = transform;
    }

    private void CreateListPairs (GameObject[] pairs) {
        // CreateListPairs can run before Start, so the transform is fetched here if Start has not
        // set it yet.
        if (thisTrf == null) { thisTrf = this.transform; }
        taskLine.transform.SetParent(thisTrf);
        pairsUI = new Transform[pairs.Length];
        
        for (int i = 0; i < pairs.Length; i++) {
            Transform pairUI = Instantiate (prefabPairUI.transform);
            // SelectPair uses this shared name to find the entry later.
            pairUI.name = pairs[i].name;

            PairUI pairC = pairUI.GetComponent<PairUI>();
            // pairBeforeValid and pairValidTrue are indexed like pairs, so both need at least
            // pairs.Length sprites.
            pairC.SetImg(pairBeforeValid[i]);

            pairUI.SetParent(taskLine.transform);
            pairsUI[i] = pairUI;
        }
        // The strip stays hidden until ActiveLineTask sees the target.
        taskLine.SetActive(false);
    }

    private void ActiveLineTask (string nameTarget, bool active) {
        if (nameTarget.IndexOf("FindPair") >= 0) {taskLine.SetActive(active); }
    }

    private void SelectPair (Transform pair1, int resultSelect) {
        for (int i = 0; i < pairsUI.Length; i++) {
            if (pair1.name == pairsUI[i].name) {
                // A correct match also swaps in the validated sprite and stops the search. A wrong
                // one recolours the entry and raises OnSetClearColorPair for listeners.
                if (resultSelect == FindPairManager.RESULT_SELECT) {
                    pairsUI[i].GetComponent<PairUI> ().SetColorBase (resultSelect);
                }
                else if (resultSelect == FindPairManager.RESULT_TRUE) {
                    pairsUI[i].GetComponent<PairUI> ().SetColorBase (resultSelect);
                    pairsUI[i].GetComponent<PairUI> ().SetImg(pairValidTrue[i]);
                    return;
                } else if (resultSelect == FindPairManager.RESULT_FALSE) {
                    pairsUI[i].GetComponent<PairUI> ().SetColorBase (resultSelect);
                    if (OnSetClearColorPair != null) { OnSetClearColorPair(); }
                }
            }
        }
    }
}
