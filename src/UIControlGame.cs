/*
 * Keeps the maze HUD in step with game events. The joystick and timer are shown or hidden on maze
 * activation, instructions, results, start and reset, and key-point information opens the question
 * panel. The question text is written into the Bubble child, whose height RefactoringText scales
 * to the number of line breaks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControlGame : MonoBehaviour
{

    private float defHeightBubble = 0.9f;
    
    public GameObject timer;
    public GameObject jostick;
    public GameObject     controlPanel;
    
    private Transform controlPanelTrf;
    private Transform bubbleTrf;
    
    private Text textCP;
    
    public Text           inputText;
    

    private void OnEnable()
    {
        BehaviourMaze.OnActiveMainMaze += ActiveUIMaze;
        KeyPointsControl.OnTransmittedInformationKeyPoint +=  ActiveControlPanel;
        ShowInstruction.OnShowInstruction               +=  HideJostick;
        ShowInstruction.OnHideInstruction               +=  ShowJostick;
        BehaviourMaze.OnShowResults += HideJostick;
        BehaviourMaze.OnStartMainGame += ShowJostick;
        BehaviourMaze.OnResetMainGame += ResetUI;
    }

    private void OnDisable()
    {
        BehaviourMaze.OnActiveMainMaze -= ActiveUIMaze;
        KeyPointsControl.OnTransmittedInformationKeyPoint -= ActiveControlPanel;
        ShowInstruction.OnShowInstruction               -=  HideJostick;
        ShowInstruction.OnHideInstruction               -=  ShowJostick;
        BehaviourMaze.OnShowResults                     -= HideJostick;
        BehaviourMaze.OnStartMainGame -= ShowJostick;
        BehaviourMaze.OnResetMainGame -= ResetUI;
    }


    private void Start()
    {
        // The question text sits in the bubble that grows with it.
        controlPanelTrf = controlPanel.transform;
        bubbleTrf = controlPanelTrf.Find("Bubble");
        // Passing true also finds a Text on an inactive child.
        textCP = bubbleTrf.GetComponentInChildren<Text>(true);
    }

    private void ResetUI()
    {
        jostick.SetActive(true);
        timer.SetActive(true);
        
       // Besides showing the HUD, a reset zeroes the STimer on the timer object.
       timer.GetComponent<STimer>().ResetTimer();

}
    
    private void ShowJostick()
    {
        ActiveUIMaze(true);
    }

    private void HideJostick()
    {
        ActiveUIMaze(false);
    }

    /// <summary>
    /// This overload matches OnShowResults, which passes the game time; the time itself is ignored.
    /// </summary>
    private void HideJostick(float time)
    {
        ActiveUIMaze(false);
    }

    private void ActiveUIMaze(bool active)
    {
        // Both objects must be assigned; otherwise the call does nothing.
        if (timer == null || jostick == null)
            return;
        
        if (active)
        {
            jostick.SetActive(true);
            timer.SetActive(true);
            
        }
        else
        {
            jostick.SetActive(false);
            timer.SetActive(false);
        }
    }

    private void ActiveControlPanel(KeyPointInfo doorsInfo)
    {
        
       // The answer field's text is reset on every key-point event, whether the panel opens or
       // closes.
       inputText.text = "Введите ответ...";
       
       
        // Null info means no key point is active, so the question is cleared and the panel is
        // hidden.
        if (doorsInfo != null)
        {
          
            controlPanel.SetActive(true);
            
            string message = RefactoringText(doorsInfo.questionText);
            textCP.text = message;

        }
        else
        {
            textCP.text = string.Empty;
            controlPanel.SetActive(false);
        }
        
        
    }
    
    public string RefactoringText(string str)
    {
        if (str == null || str == string.Empty)
            return null;

        // Every backslash is counted, whether or not an n follows it; the loop bound skips the
        // last two characters.
        int countSpaceText = 0;
        for (int i = 0; i < str.Length-2; i++)
        {
            
            if (str[i] == '\\')
                countSpaceText++;
            
        }
        // Each counted backslash adds 0.025 to the height: two give 0.08, so the bubble's y scale
        // becomes 0.98.
        float scale = countSpaceText * 0.025f + 0.03f;
        
        if(bubbleTrf !=null)
            bubbleTrf.localScale = new Vector3(bubbleTrf.localScale.x, defHeightBubble + scale, bubbleTrf.localScale.x);
        
        // Turns each two-character backslash-n sequence into a real newline.
        str = str.Replace("\\n", "\n"); 
        return str;
    }
}
