/*
 * A clickable speech bubble used for dialogue lines. RefactoringText writes a line into the
 * bubble, stretches the bubble's height by the number of escaped line breaks and enables the
 * collider so it can be tapped; passing null hides the bubble and disables the collider. Clicking
 * an object named Button1, Button2 or Button3 raises OnGetTag with 0, 1 or 2, which Dialogue takes
 * as the chosen answer index.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubleForFrase : MonoBehaviour
{
    public delegate void GetTag(int numTag);
    public static event GetTag OnGetTag;

    public GameObject bubble;
    Transform thisTrf;
    Transform bubbleTrf;
    BoxCollider col;
    public Text textBuble;
    public float defHeightBubble = 0.03f;

    // Use this for initialization
    void Start()
    {
        thisTrf = transform;
        bubbleTrf = bubble.transform;
        col = GetComponent<BoxCollider>();
        InitBubble();
    }

    void InitBubble() {
        bubble.SetActive(false);
        textBuble.text = string.Empty;
        thisTrf = transform;
        bubbleTrf = bubble.transform;
        col = GetComponent<BoxCollider>();
    }

    public string RefactoringText(string str)
    {
        // RefactoringText can run before this bubble's Start has cached its references, so
        // InitBubble is called on demand before the collider is used.
        if (str == null)
        {
            if (col == null)
            {
                InitBubble();
            }
            bubble.SetActive(false);
            textBuble.text = string.Empty;
            col.enabled = false;
            return null;
        }

        int countSpaceText = 0;
        // Each backslash before the last two characters counts as one extra line.
        for (int i = 0; i < str.Length - 2; i++)
        {
            if (str[i] == '\\')
            {
                countSpaceText++;
            }
        }

        // For text holding two literal "\n" sequences the count is 2, giving 2 * 0.025 + 0.05 =
        // 0.10, so the bubble's Y scale becomes 0.03 + 0.10 = 0.13 with the default base height.
        float heightPlusBubble = countSpaceText  * 0.025f + 0.05f;

        if (bubbleTrf == null)
        {
            InitBubble();
        }

        if (bubbleTrf != null)
        {
            bubbleTrf.localScale = new Vector3(bubbleTrf.localScale.x, defHeightBubble + heightPlusBubble, bubbleTrf.localScale.z);
        }

        // The literal two-character "\n" sequences are turned into real newlines only after
        // counting, so the count reflects the raw text.
        str = str.Replace("\\n", "\n");

        textBuble.text = str;
        bubble.SetActive(true);

        if (col == null)
        {
            InitBubble();
        }

        col.enabled = true;
        return str;
    }

    void OnMouseDown()
    {
        if (OnGetTag != null)
        {
            // Button4 and any other name raise nothing.
            if (thisTrf.name == "Button4") return;

            if (thisTrf.name == "Button1")
            {
                OnGetTag(0);
            }
            else if (thisTrf.name == "Button2")
            {
                OnGetTag(1);
            }
            else if (thisTrf.name == "Button3")
            {
                OnGetTag(2);
            }
        }
    }
}
