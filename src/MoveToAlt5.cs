/// <summary>
/// Level 5's Pomoh: walks, is hit and leaves as Level 2's walker does, and frees its lane on
/// Level05Control.
/// </summary>
public class MoveToAlt5 : MoveToAlt3
{
	protected override void freeLane ()
	{
		Level05Control.control.navLanes[targetLane].laneInUse--;
		Level05Control.control.activeTargets--;
		Level05Control.control.totalTargetsRemaining--;
	}
}
