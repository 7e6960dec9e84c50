using UnityEngine;

public static partial class Scenes
{
    /// <summary>Level 12: a row of signs ahead (stage 0), the swing and sliding target spots to the
    /// right (stage 1), the Pomoh that walks off, and to the left the five Pomohs up on their shelf
    /// (shown in stage 2) with their routes down the room.</summary>
    [Scene("Level12", 19)]
    static void Level12()
    {
        GameObject control = Gallery("Level12Control", out LevelScene scene);
        GameObject jumping = Obj("JumpingPomohs", null, false);
        for (int i = 0; i < 5; i++)
        {
            GameObject pomoh = Pomoh7(Obj("JumpingPomoh" + i, jumping));
            pomoh.transform.position = new Vector3(-40, 6, 10 + 5 * i);
            MoveToAlt7 m = pomoh.GetComponent<MoveToAlt7>();
            m.isLaunched = true;
            m.wpr2 = 2;
        }
        Routes(3, new Vector3(-35, 0, 10), new Vector3(-35, 0, -30));
        Add<Level12Control>(control, c =>
        {
            Wire(scene, c.introFx = new[] { Clip("go") }, out c.introCanvas, out c.introText, out c.introAnim,
                out c.CameraControl, out c.mainCanvas, out c.targetCounter_TMP, out c.swingTargetPrefab);
            c.targetObjectSets = new[]
            {
                SignSet("0_", 6, new Vector3(-10, 0, 20), s => Add<TargetScript12>(s, t => { t.soundFX = Clip("sign_hit"); t.levelControl = control; })),
            };
            c.targetTypes = new[] { new Level12Control.targetTypesList { targetName = "targetsign", targetSprite = Sprite("sign") } };
            c.tParameter = new[] { new Level12Control.tParameters { totalTargets = 6, minWaitTime = 0.5f, maxWaitTime = 1.5f, maxSimultaneousTargets = 3, maxTargetStayup = 4f } };
            c.spawnTargets = Spots("SwingSpot", 13, new Vector3(20, 8, -20));
            c.stage1Activate = new[] { Obj("Stage1Props", null, false) };
            c.stage2Activate = new[] { Obj("Stage2Props", null, false) };
            c.stage3Activate = new[] { jumping };
            c.pomohS1 = Obj("PomohS1");
            c.pomohS1.transform.position = new Vector3(141, 0, -30);
            Add<Animator>(Obj("PomohS1Model", c.pomohS1));
            c.jumpingPomohs = jumping;
        });
    }
}
