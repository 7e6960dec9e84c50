using UnityEngine;

/// <summary>
/// The Pomoh of Levels 7 and 12: Level 4's walker at its own agentSpeed, which crosses the room
/// along its route and leaves, costing nothing. Level 12's jumping Pomohs wait launched on their
/// perch until "finalStage" lands them on their route, and each hit on a Pomoh there counts toward
/// that level's end.
/// </summary>
public class MoveToAlt7 : MoveToAlt4
{
    protected override float stageSpeed()
    {
        return agentSpeed;
    }

    protected override void reachedGoal()
    {
    }

    protected override void wasHit()
    {
        if (Level12Control.control != null)
        {
            Level12Control.control.messagePomohHit(true);
        }
    }

    /// <summary>
    /// Sent by Level 12 to each of its jumping Pomohs at the last stage.
    /// </summary>
    void finalStage()
    {
        land();
        GetComponent<Animator>().Play("Jump");
    }
}
