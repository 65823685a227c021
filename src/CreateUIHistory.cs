/*
 * Builds one input field per expected answer the first time a "Story" target is seen, then shows
 * or hides the field list with tracking until the task is solved. Each typed word arrives through
 * InputAnswer and is stored by field index, and every change re-runs the check. Once all answers
 * are present without repeats, the list is hidden for good and OnValidWords is raised.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// При активации таргета создается список полей ввода.
// Отслеживается сообщение о занесенном в какое-либо поле слове.
// Сравнение со списком слов. 
public class CreateUIHistory : MonoBehaviour {
    private GameObject content;
    private GameObject scrollView;
    public RectTransform prefab;
    public string[] answers;
    private string[] enterWords;

    private int currentInputFeild;
    private bool createdInputField;
    private bool jobCompleted;

    public delegate void ValidWords();
    public static event ValidWords OnValidWords;

    private void OnEnable () {
        ARTrigger.OnActiveTarget += ChackNameTarget;
        InputAnswer.OnTransitWords += SaveAnswer;
    }
    
    private void OnDisable () {
        ARTrigger.OnActiveTarget -= ChackNameTarget;
        InputAnswer.OnTransitWords -= SaveAnswer;
    }
    
    private void Start () {
        // Sized to answers so every field index given out by CreateInputField is in range for
        // SaveAnswer.
        enterWords = new string[answers.Length];

        scrollView = GameObject.Find("ScrollView");
        content = GameObject.Find("Content");
        scrollView.SetActive(false);
    }

    private void ChackNameTarget (string nameTarget, bool active) {
        if (nameTarget.IndexOf("Story") < 0) { return; }
        Debug.Log (nameTarget);
        if (!createdInputField && active) { // создание полей ввода
            createdInputField = true;
            scrollView.SetActive(true);
            CreateInputField();
        } else if (createdInputField && active && !jobCompleted) { // показать
            scrollView.SetActive(true);
        } else if (createdInputField && !active && !jobCompleted) { // скрыть
            scrollView.SetActive(false);
        }
    }

    private void CreateInputField () {
        int index = 0;
        foreach (var item in answers) {
            var prefab = Instantiate (this.prefab.gameObject);
            prefab.name = index.ToString();
            prefab.transform.SetParent(content.transform, false);
            // This index ties the field to its slot in enterWords.
            prefab.GetComponent<InputAnswer>().numberField = index;
            index++;
        }
    }

    private void SaveAnswer (int numberField, string texAnswer) {
        enterWords [numberField] = texAnswer;
        ChackWords ();
    }

    // ответы - сравнение
    // все правильно сравневаем на дублирование в игроком написанном 
    public void ChackWords () {
        // For each answer the fields are scanned in order, and an empty or null field met before a
        // match fails the check, so in practice every field must be filled. Matching ignores case:
        // answers {"sea","ship"} with fields {"Ship","sea"} pass, but fields {"sea","sea"} fail
        // because "ship" is never found.
        bool valid = false;
        foreach (var a in answers) {
            for (var j = 0; j < enterWords.Length; j++) {
                if ((enterWords[j] == null || enterWords[j] == string.Empty) ) {
                    valid = false;
                    break;
                }
                if (string.Compare (a, enterWords[j], true) == 0) {
                    valid = true;
                    break;
                }
            }
            if (!valid) { return; }
            valid = false;
        }
        // выбирается первый элемент и сравнивается со всеми кроме себя, двойной цикл
        for (int i = 0; i < enterWords.Length; i++) {
            // Two different fields holding exactly equal text, case included, end the check
            // without completing.
            for (int j = 0; j < enterWords.Length; j++) {
                if (enterWords[j] == enterWords[i] && i != j) { return; }
            }
        }
        // From here on ChackNameTarget no longer shows the list.
        jobCompleted = true;
        scrollView.SetActive(false);
        if (OnValidWords != null) { 
            OnValidWords(); 
        }
    }
}
