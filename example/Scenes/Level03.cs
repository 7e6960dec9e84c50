using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>Level 3: the salad bowl pops ten Toms; three doors, each with a Tom behind it, blow
    /// open at their time once few enough targets are left. No results script of its own: it uses
    /// Level 9's, which reads no level's control, without the time bonus.</summary>
    [Scene("Level03", 10)]
    static void Level03()
    {
        LevelScene s = KitchenLevel();
        Bowl(s, Tom<TomBaseScript>(Host.Prefab("Tom")).gameObject, 10);
        Transform[] run = { Point("Kitchen1", -3f, 9f), Point("Kitchen2", 3f, 9f) };
        float[,] when = { { 10f, 10f }, { 14f, 6f }, { 18f, 3f } };
        var events = new Level03Control.scriptedBoomEvents[3];
        for (int i = 0; i < events.Length; i++)
        {
            ExplosiveScript door = Door("Door" + (i + 1), -8f + 8f * i, 12f);
            GameObject tom = Obj("DoorTom" + (i + 1));
            tom.transform.position = door.transform.position + new Vector3(0f, 0f, 1f);
            Tom<MoveToAlt>(tom, run);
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
        Results<ScoreTotalingL9>(s, false);
    }
}
