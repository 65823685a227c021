// Stand-in for Unity's UI (Text, Image, Button) and UnityEvent: a plain replacement with the members
// the scripts call. It is not Unity.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;

        // The size of the sprite's rect, in pixels.
        public void SetNativeSize()
        {
            RectTransform rect = transform as RectTransform;
            if (sprite != null && rect != null) rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
