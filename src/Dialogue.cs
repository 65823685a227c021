/*
 * Runs a branching conversation stored as an array of DialogueNode. When the main game starts,
 * node 0's NPC text and answers are laid into speech bubbles; tapping a bubble moves _currentNode
 * to that answer's ToNode, redraws the bubbles and raises OnStartTalking so the helper voices the
 * answer. The helper reports back through BargainMM.OnMMSaid, which makes AnswerNPC raise
 * OnStartTalkingNPC with the node's NPC clip. Nodes flagged SpeakEnd play out without a choice,
 * and TheEndDialogue then checks the first answer's ToNode for -1 (good ending, OnEndDialogue) or
 * -2 (restart).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DialogueNode
{
    public string NpcText;
	public AudioClip clipNPC;
    public Answer[] PlayerAnswer;
    /// <summary>
    /// When set, the node offers no choice and its closing exchange is played automatically by
    /// TheEndDialogue.
    /// </summary>
    public bool SpeakEnd;
}

[System.Serializable]
public class Answer
{
    public string Text;
    public AudioClip clipAnswer;
    /// <summary>
    /// Index into the node array, or -1 or -2 for the endings recognised by ChackEndDialogue.
    /// </summary>
    public int ToNode;
}




public class Dialogue : MonoBehaviour
{

    public delegate void StartTalking(AudioClip clip);
    public static event StartTalking OnStartTalking;

	public delegate void StartTalkingNPC(AudioClip clip);
    public static event StartTalkingNPC OnStartTalkingNPC;

    public delegate void EndDialogue(string eventGame);
    public static event EndDialogue OnEndDialogue;

    private const int DIALOGUE_WITH_GOOD_ENDING = -1;
    private const int DIALOGUE_WITH_BAD_ENDING = -2;
    public AudioClip startDialogueClip;
    public BubleForFrase[] bubles;
    public BubleForFrase npcBuble;

    public DialogueNode[] node;
    public int _currentNode;

    public bool ShowDialogue = true;

    /// <summary>
    /// Number of answer slots filled or hidden on each step, so bubles needs at least three
    /// entries.
    /// </summary>
    int countBubles = 3;
    public float waitStartDialogue = 5f;

    private void OnEnable()
    {
        BehaviourMaze.OnStartMainGame += StartDialogue;
        BubleForFrase.OnGetTag += BubleUpdate;
        BargainMM.OnMMSaid += AnswerNPC;
    }

    private void OnDisable()
    {
        BehaviourMaze.OnStartMainGame -= StartDialogue;
        BubleForFrase.OnGetTag -= BubleUpdate;
        BargainMM.OnMMSaid -= AnswerNPC;
    }

    void RestartDialogue()
    {
        ShowDialogue = true;
        _currentNode = 0;
        npcBuble.RefactoringText(node[_currentNode].NpcText);
        // Only as many bubbles as node 0 has answers are written; any further bubbles keep their
        // previous text.
        for (int i = 0; i < node[_currentNode].PlayerAnswer.Length; i++)
        {
			bubles[i].RefactoringText(node[_currentNode].PlayerAnswer[i].Text);
        }
    }

    void StartDialogue() {
        RestartDialogue();
		if (startDialogueClip == null)
		{
			AnswerNPC(false);
			return;
		}
		// With a start clip the bubbles are redrawn after 0.5 s and the helper speaks; the NPC
		// follows half a second after that clip, so a 4 s clip schedules it 5 s after
		// StartDialogue.
		StartCoroutine(WaitStartDialogue());
    }

	IEnumerator WaitStartDialogue()
	{
		yield return new WaitForSeconds(0.5f);
		RestartDialogue();
		if (OnStartTalking != null)
		{
			OnStartTalking(startDialogueClip);
		}

		Invoke("AnswerNPC", startDialogueClip.length + .5f);
	}

    void BubleUpdate(int numberBuble)
    {
        // ShowDialogue is false while an automatic ending plays, which blocks taps.
        if (!ShowDialogue) {
            return;
        }
        // The answer's clip is read before _currentNode moves, because afterwards the index refers
        // to the new node.
        AudioClip audioClipNpc = node[_currentNode].PlayerAnswer[numberBuble].clipAnswer;
        _currentNode = node[_currentNode].PlayerAnswer[numberBuble].ToNode;
        npcBuble.RefactoringText(node[_currentNode].NpcText);

        for (int i = 0; i < countBubles; i++)
        {
            // Slots beyond the new node's answer count are hidden.
            if (i > node[_currentNode].PlayerAnswer.Length - 1) {
                bubles[i].RefactoringText(null);
                continue;
            }
			bubles[i].RefactoringText(node[_currentNode].PlayerAnswer[i].Text);
			if (node[_currentNode].SpeakEnd)
			{
				// The wait passed is the answer clip's length so the NPC speaks after the helper;
				// bubble 0 is hidden again because this ending offers no choice.
				StartCoroutine(TheEndDialogue(audioClipNpc.length));
                bubles[0].RefactoringText(null);
			}
        }

        if (OnStartTalking != null)
        {
            OnStartTalking(audioClipNpc);
        }
    }

    /// <summary>
    /// Returns true only for the two ending codes; any other value leaves the dialogue where it is.
    /// </summary>
    bool ChackEndDialogue(int currentNode) {
        if (currentNode == DIALOGUE_WITH_GOOD_ENDING) {
            GoodDialogue();
            return true;
        }
        if (currentNode == DIALOGUE_WITH_BAD_ENDING)
        {
            BadDialogue();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The argument is not read. On a SpeakEnd node the NPC is voiced by TheEndDialogue instead, so
    /// only bubble 0 is hidden here.
    /// </summary>
    void AnswerNPC(bool active)
    {
		if (node[_currentNode].SpeakEnd)
		{
            bubles[0].RefactoringText(null);
		    return;
		}

        if (OnStartTalkingNPC != null)
        {
            OnStartTalkingNPC(node[_currentNode].clipNPC);
        }
    }

    /// <summary>
    /// A null clip makes BargainMM play its end-of-dialogue clip; setting SpeakEnd writes into the
    /// node array, so that node stays flagged after the restart 3 s later.
    /// </summary>
    void EndBadDialogue() {
        if (OnStartTalking != null)
        {
            OnStartTalking(null);
        }
        node[_currentNode].SpeakEnd = true;
        Invoke("RestartDialogue",3);
    }

	/// <summary>
	/// Sequence: wait for the answer clip, voice the NPC clip, wait for its length, then voice the
	/// first answer and test its ToNode for an ending. ShowDialogue is set back to true only when
	/// RestartDialogue runs.
	/// </summary>
	IEnumerator TheEndDialogue(float clipLength) {
        ShowDialogue = false;
		yield return new WaitForSeconds(clipLength);
        if (OnStartTalkingNPC != null)
        {
            OnStartTalkingNPC(node[_currentNode].clipNPC);
        }
		yield return new WaitForSeconds(node[_currentNode].clipNPC.length);
        
		if (node[_currentNode].PlayerAnswer.Length > 0)
		{
			if (OnStartTalking != null)
			{
				OnStartTalking(node[_currentNode].PlayerAnswer[0].clipAnswer);
			}
			ChackEndDialogue(node[_currentNode].PlayerAnswer[0].ToNode);
		}
	}

    void GoodDialogue() {
        bubles[0].RefactoringText(null);
        npcBuble.RefactoringText(null);
        // ControlDialogue and BargainSeller listen for this to reveal the gift and play the
        // closing clip.
        if (OnEndDialogue != null)
        {
            OnEndDialogue("EndDialogue");
        }
    }

    void BadDialogue() {
        RestartDialogue();
    }
}
