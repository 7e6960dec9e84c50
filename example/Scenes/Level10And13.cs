using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>Level 10: the jar on the shelf with QQKitty inside, the floor it breaks on, the
    /// kitchen walk to the waypoint at x 100 with its trigger volumes (4 the six exploding crates
    /// and their Pomohs, 9 the rattling pot, 11 and 33 the cabinet doors with a Tom behind each,
    /// 99 the end) and the results.</summary>
    [Scene("Level10", 17)]
    static void Level10()
    {
        LevelScene scene = Level();
        // The Toms' hit force is turned by the camera's rig.
        scene.camera.transform.SetParent(Obj("CameraRig").transform);
        Find("ScoreBar").GetComponent<ScoreTextUpdate>().qqKittyMode = true;
        GameObject control = Obj("LevelControl");
        GameObject kitchen = Obj("Kitchen");
        kitchen.transform.localScale = Vector3.one / 80f;
        GameObject floor = Obj("Floor");
        floor.tag = "Floor";
        Add<BoxCollider>(floor);

        GameObject jar = Obj("Jar");
        Add<AudioSource>(jar);
        Add<Rigidbody>(jar);
        Add<CapsuleCollider>(jar);
        GameObject kitty = Walker("QQKitty", jar, Vector3.zero);
        kitty.transform.localScale = Vector3.one * 0.1f;
        Add<Level10Intro_Jar>(jar, j =>
        {
            j.Chunks = new GameObject[3];
            for (int i = 0; i < 3; i++) j.Chunks[i] = Body("JarChunk" + i, jar, false);
            j.HidingObjs = new[] { Obj("JarShell", jar) };
            j.breakFX = Clip("jar_break");
            j.qqSadFX = Clip("qq_sad");
            j.parentTransform = kitchen.transform;
            j.qqKittyObject = kitty;
            j.LevelControl = control;
        });
        jar.transform.position = new Vector3(-20, 10, -20);

        Level10Control level = Add<Level10Control>(control, c =>
        {
            Escort(c, scene, "Level 10");
            c.qqKitty = kitty;
            c.eventMidKitchenObj = new GameObject[6];
            for (int i = 0; i < 6; i++) c.eventMidKitchenObj[i] = Boom("Crate" + i, new Vector3(-6 + 4 * i, i < 4 ? 0 : 8, 0), "CrateLid");
            c.eventMidKitchenObjWPSet = new[] { Route("RouteFront", -10, -20), Route("RouteLeft", -5, -25), Route("RouteRight", 10, -25) };
            c.prefabPomoh = Pomoh();
            c.cookingPotObj = Boom("CookingPot", new Vector3(20, 2, 0), "PotLid");
            Add<PotExplosion>(c.cookingPotObj);
            Add<CookingPot>(c.cookingPotObj);
            Add<ShakeIt>(c.cookingPotObj, s => s.soundrattle = Clip("pot_rattle", 0.5f));
            c.tomObj11 = Tom("Tom11", 42);
            c.tomObj3a = Tom("Tom3a", 62);
        });
        Trigger("Trigger4", 4, 0, level, null);
        Trigger("Trigger9", 9, 20, level, null);
        Trigger("Trigger11", 11, 40, level, null, Cabinet("Cabinet11", 42));
        Trigger("Trigger33", 33, 60, level, null, Cabinet("Cabinet3a", 62));
        Trigger("Trigger99", 99, 130, level, null);
        Results(scene, typeof(ScoreTotalingL10), () => SceneManagerButton.control.toNextLevel());
    }

    /// <summary>Level 13: RolliCauli asleep in view until the first hit, the walk to the waypoint at
    /// x 100 with its trigger volumes (4 the doze and the wall that bursts with six Pomohs, 90 the
    /// rolling lock, 95 the final roll, 99 the end) and the results; Continue after the last level
    /// goes to the coming-soon screen.</summary>
    [Scene("Level13", 20)]
    static void Level13()
    {
        LevelScene scene = Level();
        GameObject control = Obj("LevelControl");
        Add<AudioSource>(control);
        GameObject rolli = Walker("RolliCauli", null, new Vector3(10, 0.5f, -21));
        Add<AudioSource>(rolli);
        Add<Rigidbody>(rolli, r => r.isKinematic = true);
        Level13Control level = Add<Level13Control>(control, c =>
        {
            Escort(c, scene, "Level 13");
            c.rolliCauli = rolli;
            c.rolliCauliSleepFX = Obj("SleepFX", rolli, false);
            c.eventMidKitchenObj = new[] { Obj("WallSpawn0"), Obj("WallSpawn1"), Obj("WallSpawn2") };
            for (int i = 0; i < 3; i++) c.eventMidKitchenObj[i].transform.position = new Vector3(30 + 4 * i, 0, 0);
            c.eventMidKitchenObjWPSet = new[] { Route("RouteWall", 25, -20) };
            c.prefabPomoh = Pomoh();
            c.spawnSoundFx = new[] { Clip("pomoh_spawn0"), Clip("pomoh_spawn1") };
            c.exSource = Obj("WallDust").transform;
            c.exFx = Clip("wall_explosion");
            c.exObject2deactivate = new[] { Obj("Wall") };
            c.exObject2activate = new[] { Obj("WallRubble", null, false) };
        });
        Add<RolliCauli>(rolli, r =>
        {
            r.AnimationOnEnable = "Sleep";
            r.AnimationOnHit = "Emote_Surprised";
            r.onHitSoundFX = Clip("rolli_hit");
            r.bounceSoundFX = Clip("rolli_bounce");
            r.rollSoundFX = Clip("rolli_roll");
            r.pointValue = "target01";
            r.positionTrack = level.cameraObject;
            r.waypoint = level.waypoint;
            r.rangeMinX = -20f;
            r.rangeMaxX = 20f;
            r.speedBase = level.cameraSpeed;
            r.speedRoll = 15f;
        });
        Trigger("Trigger4", 4, 20, null, level);
        Trigger("Trigger90", 90, 80, null, level);
        Trigger("Trigger95", 95, 100, null, level);
        Trigger("Trigger99", 99, 130, null, level);
        Results(scene, typeof(ScoreTotalingL13), () => ScreenManager.control.toComingSoon());
    }

    /// <summary>The scroll-only test scene: the camera and launcher scroll to the waypoint at x 60
    /// while RolliCauli walks.</summary>
    [Scene("LevelControlTest", 21)]
    static void LevelControlTest()
    {
        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        GameObject rolli = Obj("RolliCauli");
        Add<Animator>(rolli);
        GameObject waypoint = Obj("Waypoint");
        waypoint.transform.position = new Vector3(60, 0, 0);
        Add<LevelControlTest>(Obj("LevelControl"), c =>
        {
            c.rolliCauli = rolli;
            c.rolliCauliTransform = rolli.transform;
            c.launcherObject = Obj("Launcher").transform;
            c.cameraObject = camera.transform;
            c.waypoint = waypoint.transform;
            c.cameraSpeed = 5f;
        });
    }

    /// <summary>What both walks wire alike (the same fields on Level10Control and Level13Control):
    /// the HUD that shows when the walk starts, the level title, and the launcher and camera that
    /// scroll at 5 a second to the waypoint at x 100.</summary>
    static void Escort(MonoBehaviour control, LevelScene scene, string title)
    {
        Add<Animator>(scene.levelCanvas);
        Set(control, "mainCanvas", scene.levelCanvas);
        Set(control, "levelCanvas", Label("LevelTitle", Obj("LevelTitleCanvas"), title).transform.parent.gameObject);
        Set(control, "launcherObject", Obj("Launcher").transform);
        Set(control, "cameraObject", scene.camera.transform);
        GameObject waypoint = Obj("Waypoint");
        waypoint.transform.position = new Vector3(100, 0, 0);
        Set(control, "waypoint", waypoint.transform);
        Set(control, "cameraSpeed", 5f);
    }

    /// <summary>A walker the scene's triggers answer to (tag QQKitty), its controller, collider and
    /// agent off until its walk starts.</summary>
    static GameObject Walker(string name, GameObject parent, Vector3 position)
    {
        GameObject w = Obj(name, parent);
        w.tag = "QQKitty";
        w.transform.position = position;
        Add<Animator>(w);
        Add<CharacterController>(w, c => c.enabled = false);
        Add<CapsuleCollider>(w, c => c.enabled = false);
        Add<NavMeshAgent>(w, a => a.enabled = false);
        return w;
    }

    /// <summary>A loose piece with a collider and a kinematic body until something frees it (made
    /// before its parent is moved, so that it sits where its parent goes).</summary>
    static GameObject Body(string name, GameObject parent, bool active = true)
    {
        GameObject b = Obj(name, parent, active);
        Add<BoxCollider>(b);
        Add<Rigidbody>(b, r => r.isKinematic = true);
        return b;
    }

    /// <summary>An object whose ExplosiveScript throws off its one loose piece.</summary>
    static GameObject Boom(string name, Vector3 position, string piece)
    {
        GameObject o = Obj(name);
        Add<AudioSource>(o);
        GameObject p = Body(piece, o);
        o.transform.position = position;
        Add<ExplosiveScript>(o, e =>
        {
            e.exSource = o.transform;
            e.exFx = Clip("explosion");
            e.effectedObjects.Add(p);
        });
        return o;
    }

    /// <summary>Three waypoints from x toward the front at depth z.</summary>
    static GameObject Route(string name, float x, float z)
    {
        GameObject set = Obj(name);
        for (int i = 0; i < 3; i++) Obj(name + "Point" + i, set).transform.position = new Vector3(x + 5 * i, 0, z + 5 * i);
        return set;
    }

    /// <summary>The Pomoh that bursts out of an explosion (a prefab).</summary>
    static GameObject Pomoh()
    {
        GameObject p = Host.Prefab("Pomoh");
        Add<Animator>(p);
        Add<AudioSource>(p);
        Add<Rigidbody>(p);
        Add<CapsuleCollider>(p);
        Add<CharacterController>(p, c => c.enabled = false);
        Add<NavMeshAgent>(p, a => a.enabled = false);
        Add<MoveToAlt10>(p, m => m.soundHit = Clip("pomoh_hit"));
        return p;
    }

    /// <summary>The Tom behind the cabinet at x, still until its door's trigger sends it running to
    /// the front; the kitchen reaches to x 200.</summary>
    static GameObject Tom(string name, float x)
    {
        GameObject tom = Obj(name);
        Add<Animator>(tom);
        Add<AudioSource>(tom);
        Add<Rigidbody>(tom, r => r.isKinematic = true);
        Add<CapsuleCollider>(tom);
        Add<CharacterController>(tom, c => c.enabled = false);
        Add<NavMeshAgent>(tom, a => a.enabled = false);
        Add<MoveToAlt>(tom, m =>
        {
            m.maxBounds.x = 200;
            m.wayPoints = new[] { Obj(name + "Exit").transform };
            m.wayPoints[0].position = new Vector3(x, 0, -10);
            m.soundHit = m.soundLive = new[] { Clip("tom_squeak") };
            m.hitParticleFX1 = Obj(name + "HitFX", tom, false);
            m.hitParticleFX2 = Host.Prefab("TomSplat");
        });
        tom.transform.position = new Vector3(x, 0, 8);
        return tom;
    }

    /// <summary>A cabinet at x (inactive until its trigger turns it on) that bursts its doors open
    /// with a puff of smoke.</summary>
    static GameObject Cabinet(string name, float x)
    {
        GameObject cabinet = Boom(name, new Vector3(x, 3, 5), name + "Door");
        Add<Level10Cabinet>(cabinet, c =>
        {
            c.boomObj = cabinet;
            c.prefab1 = Host.Prefab("DoorSmoke");
        });
        cabinet.SetActive(false);
        return cabinet;
    }

    /// <summary>A trigger volume at x for the walker, reaching its level's control.</summary>
    static void Trigger(string name, int id, float x, Level10Control level10, Level13Control level13, params GameObject[] activate)
    {
        GameObject t = Obj(name);
        t.transform.position = new Vector3(x, 0, -20);
        Add<BoxCollider>(t, c => c.isTrigger = true);
        Add<Level10Trigger>(t, l =>
        {
            l.Level10Control = level10;
            l.Level13Control = level13;
            l.triggerId = id;
            l.obj2Activate = activate;
        });
    }

    /// <summary>The results a ScoreTotaling script of these levels fills: hit counts, title, score,
    /// bonuses, time, stars, and Continue and Restart, shown when the count ends.</summary>
    static void Results(LevelScene scene, Type totaling, UnityAction next)
    {
        GameObject canvas = scene.finishCanvas;
        Add<Animator>(canvas);
        Add<AudioSource>(canvas);
        GameObject normal = Obj("NormalFinish", canvas), buttons = Obj("ButtonSetNormal", normal, false);
        Component t = canvas.AddComponent(totaling);
        Set(t, "normalFinishCanvas", normal);
        Set(t, "eventFinishCanvas", Obj("EventFinish", canvas, false));
        Set(t, "buttonSet_Normal", buttons);
        Set(t, "buttonSet_Alt", Obj("ButtonSetAlt", normal, false));
        Set(t, "continueButton", Button("ButtonContinue", buttons, next).gameObject);
        Set(t, "restartButton", Button("ButtonRestart", normal, () => SceneManagerButton.control.toRestartLevel()).gameObject);
        foreach (string text in new[] { "HitText", "HitText2", "TitleText", "ScoreText", "BonusText", "TimeText", "Bonus2Text" })
            if (totaling.GetField(text) != null) Set(t, text, Add<Text>(Obj("Results" + text, normal), x => x.enabled = text != "TitleText"));
        Set(t, "StarEvent", new[] { Obj("Star1", normal, false), Obj("Star2", normal, false), Obj("Star3", normal, false) });
        Set(t, "startSound", Clip("results_start"));
        Set(t, "countSoundSingle", Clip("count_tick", 0.05f));
        Set(t, "countSpeed", 0.05f);
        Set(t, "countStep", 0.01f);
    }
}
