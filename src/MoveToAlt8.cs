using UnityEngine;

/// <summary>
/// Level 8's Pomoh: walks, scores and costs lives as Level 4's does, at Level 8's pace and against
/// Level 8's miss limit.
/// </summary>
public class MoveToAlt8 : MoveToAlt4
{
    protected override float stageSpeed()
    {
        return agentSpeed + agentSpeed * Level08Control.control.currentStageLevel * Level08Control.control.stageLevelMultiplier + Level08Control.control.pomohSpeedOffset;
    }

    protected override void reachedGoal()
    {
        countMiss(ref Level08Control.control.targetReachedTheGoal, Level08Control.control.targetReachedUntilOver, Level08Control.control.textTargetMissed_TMP, Level08Control.control.healthPomoh);
    }
}
