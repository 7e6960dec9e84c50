using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's steps. Each step shows its message and raises its signs; TargetScript counts the
/// signs down and starts the next step when the last one falls. A step without signs goes on by
/// itself, and after the last step the tutorial ends.
/// </summary>
public class TutorialScript : MonoBehaviour
{
    [System.Serializable]
    public class Sequence
    {
        public string message;
        public GameObject[] signs;
    }

    public Sequence[] sequences;
    public Text tutorialText;
    public float sequenceDelay = 2f;

    public bool waitingForAction;
    public int waitingForActionTotal;
    public int nextSequence;

    void Start()
    {
        GameControl.control.startTime = Time.time;
        StartCoroutine(showSequence(0, true));
    }

    /// <summary>
    /// Shows step index and waits for its signs. Unless immediate, it first waits sequenceDelay so
    /// the last sign hit is seen falling.
    /// </summary>
    public IEnumerator showSequence(int index, bool immediate)
    {
        if (!immediate)
        {
            yield return new WaitForSeconds(sequenceDelay);
        }

        for (; index < sequences.Length; index++)
        {
            tutorialText.text = sequences[index].message;
            nextSequence = index + 1;
            waitingForActionTotal = sequences[index].signs.Length;
            foreach (GameObject sign in sequences[index].signs)
            {
                sign.SetActive(true);
                sign.tag = "ActiveTarget";
            }

            if (waitingForActionTotal > 0)
            {
                waitingForAction = true;
                yield break;
            }
            yield return new WaitForSeconds(sequenceDelay);
        }

        // Status 2 ends the level: GameControl opens the finish canvas.
        GameControl.control.gameStatus = 2;
    }
}
