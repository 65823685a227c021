using System.Collections;
using UnityEngine;

// Активнирует область прицелывания после того как истрекло 10 секунд и если нет ни одного активного кешбек таргета.
public class AimAtTargets : MonoBehaviour {
    public GameObject aimAtTarget;

    private Coroutine _activeTarget;

    private bool activeAR = false; 
    private bool stopGame = false;

    private void OnEnable () {
        ARTrigger.OnActiveTarget += OnActiveTargetMaze;
    }
    
    private void OnDisable () {
        ARTrigger.OnActiveTarget -= OnActiveTargetMaze;
    }

    private void Start () {
        if (_activeTarget != null) { StopCoroutine (_activeTarget); }
        // The aim area appears after 10 seconds unless a target becomes visible first.
        _activeTarget = StartCoroutine (ActiveAimAtTargets ()); // Активируем область прицелывания через 10 секунд
    }
    
    // Вызывается из кнопки назад если игрок отвернулся от игрового поля и не вернулся в игру после того как появиласть область прицелывания
    protected void ResetAim () {
        aimAtTarget.SetActive (false);
        if (_activeTarget != null) { StopCoroutine (_activeTarget); }
        _activeTarget = StartCoroutine (ActiveAimAtTargets ());
    }
    
    // Вызывается из кнопки продолжить при входе в игру.
    // Отчистка всех настроек игры. Запуск периода 10 сек. после истечения которого появляется область прицелывания.
    protected void StartGame () {
        stopGame = false;
        // While a target is visible no timer is started. StopAR starts one when the target is
        // lost.
        if (!activeAR) {
            if (_activeTarget != null) { StopCoroutine (_activeTarget); }
            _activeTarget = StartCoroutine (ActiveAimAtTargets ()); // Активируем область прицелывания через 10 секунд
        }
    }

    // Вызывается использующим классом после выбора языка(Start) и после завершения всей игры (Finish).
    protected virtual void StopGame () {
        // The flag blocks the aim area even if a timer is restarted later by StopAR or ResetAim.
        stopGame = true;
        if (_activeTarget != null) { StopCoroutine (_activeTarget); }
    }
    
    // Вызывается при остановке работы кеьш таргета
    private void StopAR (string nameTarget) {
        activeAR = false;
        if (_activeTarget != null) { StopCoroutine (_activeTarget); }
        _activeTarget = StartCoroutine (ActiveAimAtTargets ()); // Запускаем период 10 сек.
    }
    
    // Задержка перед удалением область прицелывания.
    private IEnumerator TripDelayStopAimTarget () {
        yield return new WaitForSeconds (1f);
        if (_activeTarget != null) { StopCoroutine (_activeTarget); }
    }

    // Вызывается при аквтивации кэшбек таргета
    private void OnActiveTarget (string nameTarget) {
        StartCoroutine (TripDelayStopAimTarget ());
        activeAR = true;
        aimAtTarget.SetActive (false); // Выключаем область прицелывания
    }

    /// <summary>
    /// Not filtered by name: any ARTrigger target starts or stops the aim timer.
    /// </summary>
    protected void OnActiveTargetMaze (string nameTarget, bool active) {
        if (active) { OnActiveTarget (nameTarget); } else { StopAR (nameTarget); }
    }

    // Таймер задержки между активацией области прицелывания.
    private IEnumerator ActiveAimAtTargets () {
        // Both flags are read when the 10 seconds end, not when the timer starts.
        yield return new WaitForSeconds (10f);
        if (!activeAR && !stopGame) { aimAtTarget.SetActive (true); } //Активируем область прицелывания
    }
}
