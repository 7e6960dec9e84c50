using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>Level 2: the intro, the salad bowl (its last pop starts the waves), three waves of
    /// Pomohs on three lanes, the door that blows before the last wave with the Tom behind it, and
    /// the results with the time bonus.</summary>
    [Scene("Level02", 9)]
    static void Level02()
    {
        LevelScene s = KitchenLevel();
        GameObject[] intro = IntroAnimators();
        Bowl(s, 1);
        var lanes = new Level02Control.navLaneList[3];
        for (int i = 0; i < lanes.Length; i++)
            lanes[i] = new Level02Control.navLaneList
            {
                wp1 = Point("Lane" + i + "West", -6f, 4f + 3f * i).gameObject,
                wp2 = Point("Lane" + i + "East", 6f, 4f + 3f * i).gameObject
            };
        ExplosiveScript door = Door("Door", -8f, 12f);
        GameObject tom = DoorTom(door, "DoorTom", KitchenRun());
        Add<Level02Control>(Obj("Level02Control"), c =>
        {
            c.maskObj = intro[0];
            c.introObj = intro[1];
            c.pomohObj = intro[2];
            c.mainCanvas = s.levelCanvas;
            c.targetType = new[] { new Level02Control.targetTypesList { targetPrefab = LaneWalker<MoveToAlt3>("Pomoh"), targetName = "Pomoh", targetCount = 10 } };
            c.waveList = new[]
            {
                new Level02Control.waveData { count = 3, speed = 2 },
                new Level02Control.waveData { count = 3, speed = 3 },
                new Level02Control.waveData { count = 4, speed = 3 }
            };
            c.navLanes = lanes;
            c.waveCounter_TMP = Label("WaveCounter", s.levelCanvas);
            c.boomObj = door.gameObject;
            c.tomObj = tom;
        });
        KitchenResults<ScoreTotalingL2>(s, true);
    }
}
