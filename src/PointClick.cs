using UnityEngine;

// Описывает нажатие пользователем на точку
public class PointClick : MonoBehaviour {
    private Transform thisTrf;
    private int indexPoint;
    // Делегат и событие принимают номер точки и её позицию.
    // Делегат охватывает все методы в которых нужны номер и позиция точки и проверяется. 
    public delegate void ClickPoint (int indexPoint, Vector3 positionPoint, 
    System.Action HidePoint);
    public static event ClickPoint OnClickPoint;

    private void Start() {
        thisTrf = transform;
        // The name must contain an underscore followed by an integer, for example point_7.
        // Otherwise Split or Parse throws.
        indexPoint = int.Parse(thisTrf.name.Split ('_')[1]);
    }
    
    // Нажатия реализуются для android и editor
    private void OnMouseDown() {
        // HidePoint is passed so the listener decides whether the point disappears. ActiveLine
        // calls it only on a correct click.
        if (OnClickPoint != null) { OnClickPoint (indexPoint, thisTrf.position, HidePoint); }
    }

    private void HidePoint () {
        thisTrf.gameObject.SetActive (false);
    }
}
