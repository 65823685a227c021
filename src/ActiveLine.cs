using System.Collections;
using UnityEngine;

// Определяет нажатие на правильный элемент. 
// Отключает визуализацию каждого нажатого если он отличается на один шаг от предыдущего. 
public class ActiveLine : MonoBehaviour {
    private GameObject pointsHelpText;

    private Transform thisTrf;
    public delegate void ActiveModel ();
    public static event ActiveModel OnActiveModel;

    private Coroutine waitActivePointsHelp;

    private void OnEnable () {
        PointClick.OnClickPoint += ProcessClickPoint;
    }
    
    private void OnDisable () {
        PointClick.OnClickPoint -= ProcessClickPoint;
    }

    private void Start () {
        // GameObject.Find sees only active objects, so PointsHelpText must be active when the
        // scene starts. It is hidden here.
        pointsHelpText = GameObject.Find("PointsHelpText");
        pointsHelpText.SetActive(false);
        thisTrf = transform;
        currentPoint = 0;
    }

    // Обновление визуальной части рисунка
    // При неправильном пути остается текущая визуализация
    private int currentPoint = 0;
    public int END_POINT = 124;
    /// <summary>
    /// Points must be clicked in order: only index currentPoint + 1 advances. Other clicks are
    /// ignored, and that point stays visible because HidePoint is not called.
    /// </summary>
    private void ProcessClickPoint(int indexPoint, Vector3 positionPoint,
    System.Action HidePoint) {
        if (currentPoint + 1 == indexPoint) { // Если схема подключения верна включаем линию
            // A child named line_N must exist for every index up to END_POINT.
            var line = transform.Find ($"line_{indexPoint}");
            line.gameObject.SetActive(true);
            
            currentPoint = indexPoint;
            HidePoint();

            pointsHelpText.SetActive(false);
            // Restarting the timer means the help text reappears 5 seconds after the last correct
            // click, so it shows only while the player stalls.
            if (waitActivePointsHelp != null) { StopCoroutine (waitActivePointsHelp); }
            waitActivePointsHelp = StartCoroutine(WaitActivePointsHelpText());
        }
        // Если последний нажатый элемент является последним доступным по схеме активируем действие кэщбек анимации
        if(currentPoint == END_POINT && OnActiveModel != null) {
            thisTrf.gameObject.SetActive(false);
            OnActiveModel();
        }
    }

    private IEnumerator WaitActivePointsHelpText () {
        yield return new WaitForSeconds(5);
        pointsHelpText.SetActive(true);
    }
}
