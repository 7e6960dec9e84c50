using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>The sign galleries, Levels 7 and 12, and the pieces both hold.</summary>
public static partial class Scenes
{
    /// <summary>Level 7: a row of pop-up signs ahead (stage 0's waves) and one to the left (stage
    /// 1), the Pomohs' spawn points and routes, the swing target spots to the right (stage 2).</summary>
    [Scene("Level07", 14)]
    static void Level07()
    {
        GameObject control = Gallery("Level07Control", out LevelScene scene);
        Add<Level07Control>(control, c =>
        {
            Wire(scene, c.introFx = new[] { Clip("go") }, out c.introCanvas, out c.introText, out c.introAnim,
                out c.CameraControl, out c.mainCanvas, out c.targetCounter_TMP, out c.swingTargetPrefab);
            c.targetObjectSets = new[]
            {
                SignSet("0_", 6, new Vector3(-10, 0, 20), s => Add<TargetScript7>(s, t => t.soundFX = Clip("sign_hit"))),
                SignSet("1_", 6, new Vector3(-20, 0, -10), s => Add<TargetScript7>(s, t => t.soundFX = Clip("sign_hit"))),
            };
            c.targetTypes = new[] { new Level07Control.targetTypesList { targetName = "targetsign", targetSprite = Sprite("sign") } };
            c.tParameter = new[]
            {
                new Level07Control.tParameters { totalTargets = 8, minSimultaneousTargets = 2, maxSimultaneousTargets = 4, maxTargetStayup = 4f },
                new Level07Control.tParameters { totalTargets = 5, minWaitTime = 0.5f, maxWaitTime = 1.5f, maxSimultaneousTargets = 3, maxTargetStayup = 4f },
                new Level07Control.tParameters { totalTargets = 5 },
            };
            GameObject pomoh = Pomoh7(Host.Prefab("Pomoh"));
            pomoh.GetComponent<MoveToAlt7>().wpr2 = 2;
            c.spawnPoints = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                c.spawnPoints[i] = Obj("SpawnPoint" + i);
                c.spawnPoints[i].transform.position = new Vector3(-30, 0, 25 + 5 * (i % 3));
                int id = i;
                Add<SpawnPoint7>(c.spawnPoints[i], s => { s.prefabObject = pomoh; s.spID = id; });
            }
            c.spawnTargets = Spots("SwingSpot", 7, new Vector3(20, 8, 10));
        });
        Routes(3, new Vector3(-30, 0, 25), new Vector3(30, 0, 25));
    }

    /// <summary>What both galleries hold: the level's common objects with the results on its finish
    /// canvas, and the control object (returned) with its AudioSource.</summary>
    static GameObject Gallery(string control, out LevelScene scene)
    {
        scene = Level();
        ResultsL7(scene);
        GameObject go = Obj(control);
        Add<AudioSource>(go);
        return go;
    }

    /// <summary>The intro canvas, the camera's Animator, the HUD's Animator, the target counter and
    /// the swing target prefab, as both gallery controls have them wired.</summary>
    static void Wire(LevelScene scene, AudioClip[] introFx, out Canvas introCanvas, out Text introText, out Animator introAnim,
        out Animator camera, out GameObject mainCanvas, out TMPro.TMP_Text counter, out GameObject swingTarget)
    {
        counter = Label("TargetCounter", scene.levelCanvas);
        GameObject intro = Obj("IntroCanvas");
        introCanvas = Add<Canvas>(intro);
        introText = Add<Text>(Obj("IntroText", intro));
        introAnim = Add<Animator>(introText.gameObject);
        camera = Add<Animator>(scene.camera);
        mainCanvas = scene.levelCanvas;
        Add<Animator>(mainCanvas);
        swingTarget = SwingTargetPrefab();
    }

    /// <summary>A set of pop-up signs: each slot raises and lowers with its Animator and holds the
    /// sign NAME (e.g. "Sign0_3"), tagged InactiveTarget and kinematic until raised, frozen (a hit
    /// blasts it, as Level 1's), whose children 0, 1 and 2 are its post, its face sprite and its
    /// light, as the level controls read them.</summary>
    static GameObject SignSet(string set, int count, Vector3 first, Action<GameObject> script)
    {
        GameObject parent = Obj("Signs" + set);
        for (int i = 0; i < count; i++)
        {
            GameObject slot = Obj("SignSlot" + set + i, parent);
            slot.transform.position = first + new Vector3(4 * i, 0, 0);
            Add<Animator>(slot);
            Add<AudioSource>(slot);
            GameObject sign = Obj("Sign" + set + i, slot);
            sign.tag = "InactiveTarget";
            Add<Rigidbody>(sign, r => { r.isKinematic = true; r.constraints = RigidbodyConstraints.FreezeAll; });
            Add<BoxCollider>(sign);
            Obj("Post", sign);
            Add<SpriteRenderer>(Obj("Face", sign));
            Add<Animator>(Obj("Light", sign));
            script(sign);
        }
        return parent;
    }

    /// <summary>Empty markers in a row, 5 apart.</summary>
    static GameObject[] Spots(string name, int count, Vector3 first)
    {
        var spots = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            spots[i] = Obj(name + i);
            spots[i].transform.position = first + new Vector3(0, 0, 5 * i);
        }
        return spots;
    }

    /// <summary>The Pomohs' routes across the room, "WPR0", "WPR1" ..., 5 apart, each with its two
    /// waypoints.</summary>
    static void Routes(int count, Vector3 from, Vector3 to)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject route = Obj("WPR" + i);
            Obj("Waypoint0", route).transform.position = from + new Vector3(0, 0, 5 * i);
            Obj("Waypoint1", route).transform.position = to + new Vector3(0, 0, 5 * i);
        }
    }

    /// <summary>A Pomoh walker (MoveToAlt7): its agent, body and animation; it walks its route at 4.</summary>
    static GameObject Pomoh7(GameObject go)
    {
        Add<NavMeshAgent>(go);
        Add<Rigidbody>(go, r => r.isKinematic = true);
        Add<CapsuleCollider>(go);
        Add<Animator>(go);
        Add<MoveToAlt7>(go, m => m.agentSpeed = 4f);
        return go;
    }

    /// <summary>The swing target: the rig whose child "Swing" (SwingTarget, swinging with its
    /// Animator) holds the sign "SwingSign" and the balloon "Balloon" (which bursts into chunks); a
    /// hit piece falls free under the rig.</summary>
    static GameObject SwingTargetPrefab()
    {
        GameObject rig = Host.Prefab("SwingTarget");
        GameObject swing = Obj("Swing", rig);
        Add<Animator>(swing);
        Add<AudioSource>(swing);
        foreach (string piece in new[] { "SwingSign", "Balloon" })
        {
            GameObject go = Obj(piece, swing);
            Add<Rigidbody>(go, r => r.isKinematic = true);
            Add<SphereCollider>(go);
            Add<SwingTargetHit>(go, h =>
            {
                if (piece != "Balloon") return;
                h.targetType = 1;
                h.Chunks = new[] { Obj("Chunk0", go, false), Obj("Chunk1", go, false) };
                foreach (GameObject chunk in h.Chunks) Add<Rigidbody>(chunk);
            });
        }
        Add<SwingTarget>(swing, s =>
        {
            s.soundSwing = Clip("swing");
            s.soundHit = new[] { Clip("sign_hit"), Clip("balloon_pop") };
            s.rootFolder = rig.transform;
            s.scoreId = "target03";
        });
        return rig;
    }

    /// <summary>The results on the finish canvas (as Level 1's, with the hits, bonus and time),
    /// counted up by ScoreTotalingL7, which reads no level's control.</summary>
    static void ResultsL7(LevelScene scene)
    {
        LevelResults results = ResultsCanvas(scene);
        GameObject f = scene.finishCanvas;
        Add<ScoreTotalingL7>(f, s =>
        {
            s.TitleText = results.title;
            s.ScoreText = results.score;
            s.restartButton = results.restart;
            s.continueButton = results.next;
            s.StarEvent = results.baskets;
            s.HitText = Add<Text>(Obj("ResultHits", f));
            s.BonusText = Add<Text>(Obj("ResultBonus", f));
            s.TimeText = Add<Text>(Obj("ResultTime", f));
            s.Hitboard = Obj("Hitboard", f);
            Add<RectTransform>(s.Hitboard);
            s.Victorymark = Host.Prefab("Victorymark");
            s.startSound = Clip("results");
            s.countSoundLoop = Clip("count_loop");
            s.countSoundSingle = Clip("count");
            s.countSpeed = 0.05f;
            s.countStep = 0.01f;
        });
    }
}
