using UnityEngine;
using UnityEngine.UI;

// Передает слово. Связь между полем ввода и UI
public class InputAnswer : MonoBehaviour
{
    public int numberField;
    public delegate void TransitWords(int numberField, string texAnswer);
    public static event TransitWords OnTransitWords;

    /// <summary>
    /// numberField is set by CreateUIHistory and indexes its enterWords.
    /// </summary>
    public void EnterWords (Text text) {
        if (OnTransitWords != null) { OnTransitWords(numberField, text.text); }
    }
}
