using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>Level 4: Pomohs walk from the spawn points 0, 1, 2 and 4 and drop from the sky at 3,
    /// 5 and 6 (sky drops are "SkyPomoh(Clone)"; they walk once they land on the "Floor").</summary>
    [Scene("Level04", 11)]
    static void Level04()
    {
        LevelScene scene = Level();
        GameObject pomoh = PomohPrefab<MoveToAlt4>("Pomoh"), skyPomoh = PomohPrefab<MoveToAlt4>("SkyPomoh");
        Survival(scene, Add<Level04Control>(Obj("Level04Control")), new[]
        {
            Spawner<SpawnPoint>(0, pomoh), Spawner<SpawnPoint>(1, pomoh), Spawner<SpawnPoint>(2, pomoh),
            SkyLauncher(3, skyPomoh), Spawner<SpawnPoint>(1, pomoh), SkyLauncher(5, skyPomoh), SkyLauncher(6, skyPomoh),
        });
        SurvivalResults<ScoreTotal4Event>(scene, typeof(ScoreTotalingL4));
    }

    /// <summary>Level 8: Pomohs walk from the spawn points 0, 2 and 4 (SpawnPoint8a) and drop from
    /// the sky at 3 and 6; pepper pups (at 10 units a second) run down one of the lanes
    /// "WPA".."WPE" (seven waypoints each) from 1 and 5 (SpawnPoint8b).</summary>
    [Scene("Level08", 15)]
    static void Level08()
    {
        LevelScene scene = Level();
        GameObject pomoh = PomohPrefab<MoveToAlt8>("Pomoh"), skyPomoh = PomohPrefab<MoveToAlt8>("SkyPomoh"), pup = PepperPup(typeof(PepperPup_Lvl8));
        PepperPup_Lvl8 pepper = pup.GetComponent<PepperPup_Lvl8>();
        pepper.agentSpeed = 10f;
        pepper.soundLand = new[] { Clip("pup_land") };
        Survival(scene, Add<Level08Control>(Obj("Level08Control")), new[]
        {
            Spawner<SpawnPoint8a>(0, pomoh), Spawner<SpawnPoint8b>(1, pup), Spawner<SpawnPoint8a>(3, pomoh),
            SkyLauncher(3, skyPomoh), Spawner<SpawnPoint8a>(2, pomoh), Spawner<SpawnPoint8b>(5, pup), SkyLauncher(6, skyPomoh),
        });
        for (int lane = 0; lane < 5; lane++)
            for (int i = 1; i <= 7; i++)
                Obj("WP" + "ABCDE"[lane] + i).transform.position = new Vector3(lane * 5 - 10, 0, 35 - 5 * i);
        SurvivalResults<ScoreTotal8Event>(scene, typeof(ScoreTotalingL8));
    }

    /// <summary>What Level04Control and Level08Control have wired: the HUD with the lives left and
    /// the health icons, the intro canvas, the pause menu's buttons, the spawn points, the floor and
    /// the routes "WPR0".."WPR7" (two waypoints each) the Pomohs walk.</summary>
    static void Survival(LevelScene scene, MonoBehaviour control, GameObject[] spawnPoints)
    {
        Add<Animator>(scene.levelCanvas);
        var health = new Image[5];
        for (int i = 0; i < health.Length; i++) health[i] = Add<Image>(Obj("Health" + i, scene.levelCanvas), h => h.enabled = false);
        GameObject intro = Obj("IntroCanvas");
        Set(control, "mainCanvas", scene.levelCanvas);
        Set(control, "introCanvas", Add<Canvas>(intro));
        Set(control, "introText", Add<Text>(Obj("IntroText", intro)));
        Set(control, "textTargetMissed_TMP", Label("MissText", scene.levelCanvas));
        Set(control, "healthPomoh", health);
        Set(control, "spawnPoints", spawnPoints);
        Set(control, "endPowerUpFX", Clip("powerup_end"));
        foreach (string button in new[] { "pauseRestartButton", "pauseRestartButtonEvent", "pauseHomeButton", "pauseNextButton", "pausePrevioustButton" })
            Set(control, button, Obj(button, scene.pauseCanvas));
        Set(control, "pauseDisplay", Label("PauseDisplay", scene.pauseCanvas));

        Obj("Floor").tag = "Floor";
        for (int r = 0; r < 8; r++)
        {
            GameObject route = Obj("WPR" + r);
            Obj("WP1", route).transform.position = new Vector3(r * 5 - 20, 0, 15);
            Obj("WP2", route).transform.position = new Vector3(r * 5 - 20, 0, 0);
        }
    }

    /// <summary>A Pomoh prefab: it walks at 10 units a second over its routes 0 to 5.</summary>
    static GameObject PomohPrefab<T>(string name) where T : MoveToAlt4
    {
        GameObject pomoh = Host.Prefab(name);
        pomoh.AddComponent<NavMeshAgent>();
        pomoh.AddComponent<Rigidbody>();
        pomoh.AddComponent<Animator>();
        pomoh.AddComponent<CapsuleCollider>();
        pomoh.AddComponent<T>().wpr2 = 5;
        return pomoh;
    }

    /// <summary>A spawn point (SpawnPoint, SpawnPoint8a or SpawnPoint8b) 30 units out.</summary>
    static GameObject Spawner<T>(int spID, GameObject prefab) where T : MonoBehaviour, spawnPoint
    {
        GameObject point = Obj("SpawnPoint");
        point.transform.position = new Vector3(spID * 5 - 10, 0, 30);
        T spawner = Add<T>(point);
        Set(spawner, "prefabObject", prefab);
        Set(spawner, "spID", spID);
        return point;
    }

    static GameObject SkyLauncher(int index, GameObject prefab)
    {
        GameObject launcher = Obj("SkyLauncher" + index);
        launcher.transform.position = new Vector3(0, 30, 20);
        Add<AudioSource>(launcher);
        Add<AudioSource>(launcher);
        Add<Sky_Launcher>(launcher, s =>
        {
            s.prefabObject = prefab;
            s.prefabParticleFx = Host.Prefab("FallFX");
            s.soundFx = new[] { Clip("whistle") };
        });
        return launcher;
    }

    /// <summary>A button's listener: the public method of that name on the script.</summary>
    static UnityAction Call(MonoBehaviour script, string method) =>
        (UnityAction)script.GetType().GetMethod(method).CreateDelegate(typeof(UnityAction), script);

    /// <summary>The object a script has wired in that field.</summary>
    static GameObject Wired(object script, string field) => (GameObject)script.GetType().GetField(field).GetValue(script);

    /// <summary>The finish canvas of a survival level: the results (totaling: ScoreTotalingL4 or
    /// ScoreTotalingL8) with the hit board, the rewarded video and the power-up it opens, and the
    /// event results (TEvent: ScoreTotal4Event or ScoreTotal8Event) that the results switch to
    /// after an event run.</summary>
    static void SurvivalResults<TEvent>(LevelScene scene, Type totaling) where TEvent : MonoBehaviour
    {
        Results(scene, totaling, () => SceneManagerButton.control.toNextLevel());
        var results = (MonoBehaviour)scene.finishCanvas.GetComponent(totaling);
        GameObject normal = Wired(results, "normalFinishCanvas");
        Set(results, "Hitboard", Add<RectTransform>(Obj("Hitboard", normal)).gameObject);
        Set(results, "powerupFinishCanvas", Obj("PowerupFinish", scene.finishCanvas, false));
        Button("ButtonVideo", Wired(results, "buttonSet_Alt"), Call(results, "ShowRewardedVideo"));
        Set(results, "countSoundLoop", Clip("count_loop"));

        GameObject eventFinish = Wired(results, "eventFinishCanvas");
        Add<AudioSource>(eventFinish);
        TEvent ev = Add<TEvent>(eventFinish);
        foreach (string set in new[] { "finishSet1", "finishSet2", "playerHighScoreLabel", "playerHighScoreText" })
            Set(ev, set, Obj(set, eventFinish));
        foreach (string text in new[] { "playerScore", "playerHighScore", "playerHits", "playerAttacks", "playerTime", "playerRank" })
            Set(ev, text, Add<Text>(Obj(text, eventFinish)));
        Set(ev, "eventHighscores", Label("EventHighscores", eventFinish));
        Set(ev, "eventAvgscore", Label("EventAvgscore", eventFinish));
        GameObject message = Obj("MessageCanvas", eventFinish, false);
        Set(ev, "messageCanvas", message);
        Set(ev, "messageText", Label("MessageText", message));
        var sets = new GameObject[3];
        for (int i = 0; i < 3; i++) Set(ev, "messageSet" + (i + 1), sets[i] = Obj("MessageSet" + (i + 1), message, false));
        Set(ev, "aClipCountSingle", Clip("count"));
        Set(ev, "aClipCountLoop", Clip("count_loop"));
        Button("ButtonRetry", eventFinish, Call(ev, "buttonRetry"));
        Button("ButtonCloseMessage", message, Call(ev, "buttonCloseMessage"));
        Button("ButtonEventVideo", sets[1], Call(ev, "ShowRewardedVideo"));
        Button("ButtonEventHome", eventFinish, () => ScreenManager.control.toMenu());
    }
}
