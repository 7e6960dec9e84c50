using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>The pieces that the kitchen levels (2, 3, 5 and 9) share: the Toms, the salad bowl, the
/// doors that blow open, the intro's animated objects and the results.</summary>
public static partial class Scenes
{
    /// <summary>A Tom with its agent and controller off until it lands or is sent running (Camera.main
    /// needs a parent: the camera rig, see KitchenLevel).</summary>
    static T Tom<T>(GameObject tom, params Transform[] wayPoints) where T : TomBaseScript
    {
        tom.tag = "Tom";
        Add<Animator>(tom);
        Add<AudioSource>(tom);
        Add<NavMeshAgent>(tom, a => a.enabled = false);
        Add<CharacterController>(tom, c => c.enabled = false);
        Add<Rigidbody>(tom, r => r.isKinematic = true);
        return Add<T>(tom, t =>
        {
            t.wayPoints = wayPoints;
            t.soundHit = new[] { Clip("tom_hit") };
            t.soundLive = new[] { Clip("tom_live") };
            t.hitParticleFX1 = Obj("HitSmoke", tom, false);
            t.hitParticleFX2 = Host.Prefab("HitBurst");
        });
    }

    static Transform Point(string name, float x, float z)
    {
        GameObject p = Obj(name);
        p.transform.position = new Vector3(x, 0f, z);
        return p.transform;
    }

    /// <summary>The way the Toms run once they are out: back and forth across the kitchen.</summary>
    static Transform[] KitchenRun() => new[] { Point("Kitchen1", -3f, 9f), Point("Kitchen2", 3f, 9f) };

    /// <summary>The common level objects, with the camera on its rig and an Animator on the HUD
    /// (the level plays "Show" on it).</summary>
    static LevelScene KitchenLevel()
    {
        LevelScene s = Level();
        s.camera.transform.SetParent(Obj("CameraRig").transform);
        Add<Animator>(s.levelCanvas);
        return s;
    }

    /// <summary>The intro's animated objects: the iris mask, the intro (the actions take it to
    /// "IntroDone") and the waving Pomoh.</summary>
    static GameObject[] IntroAnimators()
    {
        return new[] { Add<Animator>(Find("Mask")).gameObject, Add<Animator>(Obj("Intro")).gameObject, Add<Animator>(Obj("IntroPomoh")).gameObject };
    }

    /// <summary>The salad bowl on its stand with the salad in it: a tap rattles it and pops runTimes
    /// Toms (the last pop sets gameStatus 1); once active, a hit bursts it.</summary>
    static SaladBowl_Explosion Bowl(LevelScene s, int runTimes)
    {
        GameObject salad = Obj("SaladBowlParent");
        GameObject bowl = Obj("SaladBowl", salad);
        bowl.transform.position = new Vector3(0f, 1f, 6f);
        Add<Rigidbody>(bowl, r => r.isKinematic = true);
        Add<BoxCollider>(bowl);
        Add<SphereCollider>(bowl, c => c.enabled = false);
        Add<AudioSource>(bowl);
        Add<ParticleSystem>(Obj("RattleFX", bowl));
        Add<ParticleSystem>(Obj("PopFX", bowl));
        Add<Rigidbody>(Obj("Lettuce", salad), r => r.isKinematic = true);
        GameObject shot = Host.Prefab("Obj_Launcher");
        shot.tag = "LauncherObject";
        Add<Rigidbody>(shot);
        GameObject launcher = Obj("Launcher");
        launcher.transform.position = new Vector3(0f, 1f, -2f);
        return Add<SaladBowl_Explosion>(bowl, b =>
        {
            b.mainCanvas = s.levelCanvas;
            b.bowlParent = salad;
            b.prefabModel1 = Tom<TomBaseScript>(Host.Prefab("Tom")).gameObject;
            b.runTimes = runTimes;
            b.additionalPop = false;
            b.objectlauncher = launcher.transform;
            b.objectShots = new[] { shot };
            b.soundclip = new[] { Clip("tom_pop") };
            b.soundrattle = Clip("bowl_rattle");
            b.soundhit = Clip("bowl_hit");
            b.delayBetweenRattle = new[] { 0f, 0.2f, 0.2f, 0.2f };
        });
    }

    /// <summary>A door (or cabinet) that blows open, its panel's Animator standing at "Closed".</summary>
    static ExplosiveScript Door(string name, float x, float z)
    {
        GameObject door = Boom(name, new Vector3(x, 0f, z), name + "Panel");
        Add<Animator>(door.transform.GetChild(0).gameObject, a => a.Play("Closed"));
        return door.GetComponent<ExplosiveScript>();
    }

    /// <summary>The Tom behind a door, standing until the level sends it running.</summary>
    static GameObject DoorTom(ExplosiveScript door, string name, Transform[] run)
    {
        GameObject tom = Obj(name);
        tom.transform.position = door.transform.position + new Vector3(0f, 0f, 1f);
        Tom<MoveToAlt>(tom, run);
        return tom;
    }

    /// <summary>The results on the finish canvas, as Level 1's (title, score, baskets, Restart and
    /// Continue), counted up by a ScoreTotaling of type T with its hit board, bonus, time and, when
    /// asked, time bonus.</summary>
    static T KitchenResults<T>(LevelScene s, bool timeBonus) where T : MonoBehaviour
    {
        LevelResults results = ResultsCanvas(s);
        GameObject f = s.finishCanvas;
        T t = Add<T>(f);
        Set(t, "TitleText", results.title);
        Set(t, "ScoreText", results.score);
        Set(t, "restartButton", results.restart);
        Set(t, "continueButton", results.next);
        Set(t, "StarEvent", results.baskets);
        foreach (string text in timeBonus ? new[] { "BonusText", "TimeText", "TimeBonusText" } : new[] { "BonusText", "TimeText" })
            Set(t, text, Add<Text>(Obj("Result" + text.Replace("Text", ""), f)));
        Set(t, "Hitboard", Add<RectTransform>(Obj("Hitboard", f)).gameObject);
        GameObject mark = Host.Prefab("Victorymark");
        Set(t, "Victorymark", typeof(T).GetField("Victorymark").FieldType.IsArray ? new[] { mark, mark, mark, mark } : mark);
        Set(t, "startSound", Clip("results"));
        Set(t, "countSoundLoop", Clip("count_loop"));
        Set(t, "countSoundSingle", Clip("count"));
        Set(t, "countSpeed", 0.05f);
        Set(t, "countStep", 0.01f);
        return t;
    }

    /// <summary>A lane walker prefab (MoveToAlt3 or MoveToAlt5): the level sets its lane, points and
    /// speed when it sends one.</summary>
    static GameObject LaneWalker<T>(string name) where T : MoveToAlt3
    {
        GameObject w = Host.Prefab(name);
        Add<Animator>(w);
        Add<NavMeshAgent>(w);
        Add<CharacterController>(w);
        Add<Rigidbody>(w, r => r.isKinematic = true);
        Add<T>(w);
        return w;
    }
}
