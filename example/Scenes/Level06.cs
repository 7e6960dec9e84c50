/*
 * Builds the two table-flip scenes, Level 6 and Level 11, from one shared setup. TableFlip creates
 * the level objects, the table, the launch pad, the cake, the goal, the Pomoh and the results, and
 * returns the TouchTrack so each level can add its own pieces to it. Walker makes an inactive
 * agent plus one marker transform per position and hands the markers back through its out
 * parameter. Food puts a tagged physics ball on a pad. Level06Control is created before the
 * results so that its handlers can be bound to the Continue, Restart and Menu buttons.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>Level 6: the table flip, with the Pomoh and the pepper pup by the table.</summary>
    [Scene("Level06", 13)]
    static void Level06()
    {
        // Everything shared comes from TableFlip; the lines below set only what Level 6 adds.
        TouchTrack track = TableFlip();
        // The pup has no parent and starts inactive; its kinematic body keeps gravity and
        // collisions from moving it.
        track.PepperPup = Obj("PepperPup", null, false);
        Add<Rigidbody>(track.PepperPup, r => r.isKinematic = true);
        // This sits on the launch pad beside the "Tom" that TableFlip already placed there.
        Food(track.launchContainer, "Cauli", "RolliCauli");
    }

    /// <summary>Level 11: the same table, with the cauliflower walking in front of it.</summary>
    [Scene("Level11", 18)]
    static void Level11()
    {
        TouchTrack track = TableFlip();
        track.bonusLevel = 11;
        // Walker places the cauliflower at its first position, (3, 0.5, 2), and returns one marker
        // for each of the two positions; the bonus script receives these markers as its points.
        GameObject rolli = track.RolliCauli = Walker("RolliCauli", 2f, out Transform[] points, new Vector3(3f, 0.5f, 2f), new Vector3(-3f, 0.5f, 2f));
        rolli.tag = "RolliCauli";
        Add<Animator>(rolli);
        Add<RolliCauli_Bonus>(rolli, r =>
        {
            r.points = points;
            // The exit marker is a separate object at x 6, past both walk points.
            r.points2 = Obj("RolliExit").transform;
            r.points2.position = new Vector3(6f, 0.5f, 2f);
            // Both tags are set by TableFlip, "Floor" on the floor and "Table" on the table.
            r.bounceTagList.Add("Floor");
            r.bounceTagList.Add("Table");
            r.soundRolling = Clip("rolling", 1f);
            r.soundBounce = Clip("bounce", 0.3f);
            r.soundHit = Clip("cauli_hit", 0.5f);
        });
    }

    /// <summary>What both table levels hold: the common level objects with an animated HUD,
    /// Level06Control, the intro canvas, the table (TouchTrack above it, the cloth, the touch and edge
    /// colliders), the floor, the surface the finger follows, the launch pad with the Tom, the cake, the goal,
    /// the Pomoh (inactive until the intro brings it on) and the results (ScoreTotalingL6 with
    /// Continue, Restart and Menu).</summary>
    static TouchTrack TableFlip()
    {
        LevelScene scene = Level();
        Add<Animator>(scene.levelCanvas);
        // Created first because its buttonContinue, resetLevel and gotomainmenu handlers are bound
        // to the result buttons below.
        Level06Control control = Add<Level06Control>(Obj("Level06Control"));

        GameObject flip = Obj("TableFlip");
        Add<AudioSource>(flip);
        TouchTrack track = Add<TouchTrack>(flip, t =>
        {
            t.mainCanvas = scene.levelCanvas;
            t.introCanvasAnimator = Add<Animator>(Obj("IntroCanvas"));
            t.SlowSoundFx = Clip("slow_motion", 1.5f);
            t.controlObject = Obj("TouchObject");
            // The touch object is tagged "TouchObject", and TouchTrack holds it as its
            // controlObject.
            t.controlObject.tag = "TouchObject";
        });
        // The table is both a child of TableFlip and the track's flipObject, placed at z 5.
        GameObject table = track.flipObject = Obj("Table", flip);
        table.tag = "Table";
        table.transform.position = new Vector3(0f, 0f, 5f);
        // A kinematic body, so gravity and collisions do not move the table.
        Add<Rigidbody>(table, r => r.isKinematic = true);
        Add<TouchCollider>(Obj("TableTop", table));
        Add<TriggerContact>(Obj("TableEdge", table));
        track.tableCloth = Obj("TableCloth", table);
        Obj("Floor").tag = "Floor";
        GameObject plane = Obj("TouchPlane");
        // The plane sits at z 8, behind the table at z 5, and is scaled 20 by 20 so its box
        // collider covers the view.
        plane.transform.position = new Vector3(0f, 0f, 8f);
        plane.transform.localScale = new Vector3(20f, 20f, 1f);
        Add<BoxCollider>(plane);

        track.launchContainer = Obj("LaunchPad");
        Food(track.launchContainer, "Tom", "Tom");

        GameObject cake = Obj("Cake");
        Add<TheCakeScript>(cake, c =>
        {
            c.aSource = Add<AudioSource>(cake);
            c.soundHit = Clip("cake_hit", 0.5f);
            c.objCake = Obj("CakeBody", cake);
            c.objPlate = Obj("Plate", cake);
            c.objExplosion = Obj("CakeExplosion", cake, false);
        });

        GameObject goal = Obj("Goal");
        // The goal is a trigger, so objects pass into it instead of bouncing off.
        Add<BoxCollider>(goal, b => b.isTrigger = true);
        Add<GravAccel>(goal, g =>
        {
            g.soundFx = Clip("splash", 0.5f);
            g.pointValue = "bonus01";
            g.xForce = new Vector3(300f, 0f, 0f);
            g.splashFx = Host.Prefab("Splash");
        });

        // The Pomoh starts at (-3, 0, 3) with a second point at (3, 0, 3), at speed 1.
        GameObject pomoh = track.Pomoh = Walker("Pomoh", 1f, out Transform[] points, new Vector3(-3f, 0f, 3f), new Vector3(3f, 0f, 3f));
        // The capsule collider starts disabled.
        Add<CapsuleCollider>(pomoh, c => c.enabled = false);
        Add<MoveToAlt6>(pomoh, m => { m.points = points; m.soundHit = Clip("pomoh_hit", 0.5f); });

        GameObject fin = scene.finishCanvas;
        Add<AudioSource>(fin);
        Add<Animator>(fin);
        Add<ScoreTotalingL6>(fin, s =>
        {
            // The title text starts disabled, while the other result texts start enabled.
            s.TitleText = Add<Text>(Obj("TitleText", fin), t => t.enabled = false);
            s.ScoreText = Add<Text>(Obj("FinalScore", fin));
            s.BonusText = Add<Text>(Obj("BonusScore", fin));
            s.TimeText = Add<Text>(Obj("TimeText", fin));
            s.Hitboard = Obj("Hitboard", fin);
            Add<RectTransform>(s.Hitboard, r => r.sizeDelta = new Vector2(400f, 100f));
            s.Victorymark = new GameObject[4];
            for (int i = 0; i < 4; i++) s.Victorymark[i] = Host.Prefab("Victorymark" + i);
            s.StarEvent = new GameObject[3];
            for (int i = 0; i < 3; i++) s.StarEvent[i] = Obj("Star" + (i + 1), fin, false);
            s.countSpeed = 0.02f;
            s.countStep = 0.02f;
            s.startSound = Clip("results");
            s.countSoundLoop = Clip("count_loop");
            s.countSoundSingle = Clip("count", 0.2f);
            s.continueButton = Button("ButtonContinue", fin, control.buttonContinue).gameObject;
            s.restartButton = Button("ButtonRestart", fin, control.resetLevel).gameObject;
            // Continue and Restart start hidden; the Menu button below stays visible.
            s.continueButton.SetActive(false);
            s.restartButton.SetActive(false);
        });
        Button("ButtonMenu", fin, control.gotomainmenu);
        return track;
    }

    /// <summary>A walker of the table levels (agent, controller, kinematic body, sound source), inactive
    /// until the intro brings it on, standing at the first of its points.</summary>
    static GameObject Walker(string name, float speed, out Transform[] points, params Vector3[] at)
    {
        GameObject walker = Obj(name, null, false);
        // at needs at least one element, or this index throws.
        walker.transform.position = at[0];
        Add<NavMeshAgent>(walker, a => a.speed = speed);
        Add<CharacterController>(walker);
        Add<Rigidbody>(walker, r => r.isKinematic = true);
        Add<AudioSource>(walker);
        points = new Transform[at.Length];
        for (int i = 0; i < at.Length; i++)
        {
            // Markers are named after the walker, e.g. "PomohPoint0" and "PomohPoint1".
            points[i] = Obj(name + "Point" + i).transform;
            points[i].position = at[i];
        }
        return walker;
    }

    /// <summary>
    /// The food is a child of the pad with a non-kinematic Rigidbody, so physics moves it, unlike
    /// the kinematic walkers.
    /// </summary>
    static void Food(GameObject pad, string name, string tag)
    {
        GameObject food = Obj(name, pad);
        food.tag = tag;
        Add<Rigidbody>(food);
        Add<SphereCollider>(food);
    }
}
