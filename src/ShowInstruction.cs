/*
 * Toggles an instruction panel from a button. It raises OnShowInstruction or OnHideInstruction for
 * the new state, then shows or hides Instruction.
 */
using UnityEngine;


public class ShowInstruction : MonoBehaviour
{
    public delegate void ShowInstructionMonitor();

    public static event ShowInstructionMonitor OnShowInstruction;

    public delegate void HideInstructionMonitor();
    
    public static event HideInstructionMonitor OnHideInstruction;


    /// <summary>
    /// This is static, so every instance shares one toggle state, and Start doesn't reset it.
    /// </summary>
    public static bool activeInstructionButton = false;
    
    public GameObject Instruction;
    
    private AudioSource audioSource;
   
    private void Start()
    {
        Instruction.SetActive(false);

        audioSource = GetComponent<AudioSource>();
    }

    public void ShowInstructionText()
    {
        activeInstructionButton = !activeInstructionButton;

        // Each event is raised only when it has subscribers, but the panel itself is switched
        // either way.
        if (OnShowInstruction != null && activeInstructionButton)
        {
            OnShowInstruction();
        }
        else if (OnHideInstruction != null && !activeInstructionButton )
        {
            OnHideInstruction();
        }
        Instruction.SetActive( activeInstructionButton );
    }

   

 
    
  

   

}
