using UnityEngine;

/// <summary>
/// A tappable 3D button that reports its name and tag.
/// </summary>
public class MyButton : MonoBehaviour
{
    public delegate void ButtonDown(string nameButton, string tagButton);
    public static event ButtonDown OnButtonDown;

    private void OnMouseDown()
    {
        if (OnButtonDown != null)
        {
            OnButtonDown(name, tag);
        }
    }
}
