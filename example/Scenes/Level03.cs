using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>Level 3: the salad bowl pops fifteen Toms; three doors, each with a Tom behind it, blow
    /// open at their time once few enough targets are left. No results script of its own: it uses
    /// Level 9's, which reads no level's control, without the time bonus.</summary>
    [Scene("Level03", 10)]
    static void Level03()
    {
        LevelScene s = KitchenLevel();
        Bowl(s, 15);
        Transform[] run = KitchenRun();
        float[,] when = { { 10f, 15f }, { 14f, 9f }, { 18f, 4f } };
        var events = new Level03Control.scriptedBoomEvents[3];
        for (int i = 0; i < events.Length; i++)
        {
            ExplosiveScript door = Door("Door" + (i + 1), -8f + 8f * i, 12f);
            GameObject tom = DoorTom(door, "DoorTom" + (i + 1), run);
            events[i] = new Level03Control.scriptedBoomEvents
            {
                boomObj = door.gameObject,
                tomObj = tom,
                gtTimeElapsed = when[i, 0],
                ltTargetRemaining = (int)when[i, 1],
                objAnimator = door.effectedObjects[0].GetComponent<Animator>()
            };
        }
        Add<Level03Control>(Obj("Level03Control"), c => c.boomEvents = events);
        KitchenResults<ScoreTotalingL9>(s, false);
    }
}
