using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>Level 5: the intro, then three waves of pepper pups and Pomohs on two lanes of five
    /// waypoints (two a lane at most), the reserved lane an angry pup may jump to, the door that blows
    /// before the last wave with the Tom behind it, and the results.</summary>
    [Scene("Level05", 12)]
    static void Level05()
    {
        LevelScene s = KitchenLevel();
        GameObject[] intro = IntroAnimators();
        GameObject container = Obj("TargetContainer");
        var lanes = new Level05Control.navLaneList[3];
        for (int i = 0; i < lanes.Length; i++)
        {
            string lane = i < 2 ? "Lane" + i : "ReservedLane";
            lanes[i] = new Level05Control.navLaneList { waypoints = new[] { -6f, -3f, 0f, 3f, 6f }.Select(x => Point(lane + "_" + x, x, 4f + 3f * i).gameObject).ToArray() };
        }
        ExplosiveScript door = Door("Door", -8f, 12f);
        GameObject tom = DoorTom(door, "DoorTom", KitchenRun());
        Add<Level05Control>(Obj("Level05Control"), c =>
        {
            c.maskObj = intro[0];
            c.introObj = intro[1];
            c.pomohObj = intro[2];
            c.mainCanvas = s.levelCanvas;
            c.TargetContainer = container;
            c.targetType = new[]
            {
                new Level05Control.targetTypesList { targetPrefab = PepperPup(typeof(PepperPup_Lvl5)), targetName = "PepperPup", targetCount = 8 },
                new Level05Control.targetTypesList { targetPrefab = LaneWalker<MoveToAlt5>("Pomoh"), targetName = "Pomoh", targetCount = 8 }
            };
            c.waveList = new[]
            {
                new Level05Control.waveData { count = 3, count2 = 2, speed = 2 },
                new Level05Control.waveData { count = 2, count2 = 3, speed = 2 },
                new Level05Control.waveData { count = 3, count2 = 3, speed = 3 }
            };
            c.navLanes = new[] { lanes[0], lanes[1] };
            c.reservedLanes = new[] { lanes[2] };
            c.waveCounter_TMP = Label("WaveCounter", s.levelCanvas);
            c.boomObj = door.gameObject;
            c.tomObj = tom;
        });
        KitchenResults<ScoreTotalingL5>(s, false);
    }

    /// <summary>A pepper pup (script: PepperPup_Lvl5 or PepperPup_Lvl8): the first hit makes it angry
    /// (it jumps lanes and runs faster), the second knocks it out.</summary>
    static GameObject PepperPup(System.Type script)
    {
        GameObject pup = Host.Prefab("PepperPup");
        pup.tag = "PepperPup";
        Add<Animator>(pup);
        Add<AudioSource>(pup);
        Add<NavMeshAgent>(pup);
        Add<Rigidbody>(pup, r => r.isKinematic = true);
        Add<CharacterController>(pup);
        GameObject mesh = Obj("PupMesh", pup);
        Add<Renderer>(mesh, r => r.material = new Material());
        GameObject angry = Obj("AngryIdeogram", pup, false);
        Add<SpriteRenderer>(angry);
        Add<SpriteIdeogram>(angry);
        Component p = pup.AddComponent(script);
        Set(p, "ppMesh", mesh);
        Set(p, "skinA", new Material());
        Set(p, "skinB", new Material());
        Set(p, "soundHit", new[] { Clip("pup_hit") });
        Set(p, "soundBark", new[] { Clip("pup_bark") });
        Set(p, "soundCry", new[] { Clip("pup_cry") });
        Set(p, "onHitIdeogram", angry);
        Set(p, "hitParticleFX1", Obj("KOSmoke", pup, false));
        Set(p, "hitParticleFX2", Host.Prefab("HitBurst"));
        Set(p, "trailSmokeFX", Obj("TrailSmoke", pup));
        return pup;
    }
}
