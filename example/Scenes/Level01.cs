using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>The results on a level's finish canvas: title (shown once the count ends), score, the
/// baskets (one per star), and Restart and Continue (hidden until the count ends).</summary>
public class LevelResults
{
    public Text title, score;
    public GameObject restart, next;
    public GameObject[] baskets = new GameObject[3];
}

public static partial class Scenes
{
    /// <summary>The results objects on the finish canvas, with the sounds the tallies play: Restart
    /// plays this level again, Continue goes on to the next one.</summary>
    static LevelResults ResultsCanvas(LevelScene scene)
    {
        GameObject finish = scene.finishCanvas;
        Add<AudioSource>(finish);
        Add<Animator>(finish);
        // The SceneManagerButton object must already exist when this runs. Its level-change
        // methods are bound to the buttons here, not looked up on click.
        SceneManagerButton change = Find("SceneManagerButton").GetComponent<SceneManagerButton>();
        var r = new LevelResults
        {
            title = Add<Text>(Obj("ResultTitle", finish), t => t.enabled = false),
            score = Add<Text>(Obj("ResultScore", finish)),
            restart = Caption(Button("ButtonRestart", finish, change.toRestartLevel), "Restart"),
            next = Caption(Button("ButtonContinue", finish, change.toNextLevel), "Continue"),
        };
        // Restart and Continue start hidden, like the title text above. Level01 hands them to
        // ScoreTotalingL1.
        r.restart.SetActive(false);
        r.next.SetActive(false);
        // This builds Basket1 to Basket3. The count must equal the array's length of 3, and
        // Level01 passes the array on as the star events.
        for (int i = 0; i < 3; i++) r.baskets[i] = Label("Basket" + (i + 1), finish, "(basket)").gameObject;
        foreach (GameObject b in r.baskets) b.SetActive(false);
        return r;
    }

    /// <summary>The text on a button, as the player reads it.</summary>
    static GameObject Caption(Button button, string text)
    {
        // Returns the object rather than the Button so it can go straight into a GameObject field,
        // as in ResultsCanvas.
        Add<TMPro.TMP_Text>(button.gameObject, t => t.text = text);
        return button.gameObject;
    }

    /// <summary>Level 1, the sign gallery: the start window (power-up or skip, the ad for the
    /// reward), the intro text, three sign slots (slot / sign / board, face, light) raised three at
    /// a time, a stack of plates to break, a spectator who cheers when hit, the Tom run at the end
    /// (with the triggers on its way) and the results.</summary>
    [Scene("Level01", 8)]
    static void Level01()
    {
        LevelScene scene = Level();
        Add<Animator>(scene.levelCanvas);
        Add<TestShake>(scene.camera);

        GameObject intro = Obj("IntroCanvas");
        Text introText = Add<Text>(Obj("IntroText", intro));
        Add<TextAnimation>(introText.gameObject);

        // A prefab in no scene, so its TextShadow and SpriteIdeogram never run on this object
        // itself. TargetScript2 gets it as impactFX.
        GameObject impact = Host.Prefab("ImpactFX");
        Add<TextShadow>(Label("ImpactText", impact).gameObject, t => { t.text = new[] { "Nice!", "Great!", "Bullseye!" }; t.LifeInSeconds = 1f; });
        Add<SpriteIdeogram>(Obj("Ideogram", impact), s => s.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite("pow"));

        var slots = new GameObject[3];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = Obj("TargetSlot" + (i + 1));
            // The slots stand at x = -4, 0 and 4, all at z = 10.
            slots[i].transform.position = new Vector3(-4f + 4f * i, 0f, 10f);
            Add<Animator>(slots[i]);
            Add<AudioSource>(slots[i]);
            GameObject sign = Obj("Target" + (i + 1), slots[i]);
            // Every sign starts tagged InactiveTarget.
            sign.tag = "InactiveTarget";
            // Kinematic with every axis frozen, so no force can move the sign.
            Add<Rigidbody>(sign, r => { r.isKinematic = true; r.constraints = RigidbodyConstraints.FreezeAll; });
            Add<BoxCollider>(sign);
            Add<TargetScript2>(sign, t => { t.soundFX = Clip("sign_hit"); t.impactFX = impact; t.impactFXOffset = new Vector3(0f, 1f, -1f); });
            Obj("Board", sign);
            Add<SpriteRenderer>(Obj("Face", sign));
            Add<Animator>(Obj("Light", sign));
        }

        GameObject plates = Obj("Plates");
        Add<destruction>(plates, d => { d.scoreKey = "plate_stack"; d.breakSound = Clip("plates_break"); });
        for (int i = 1; i <= 3; i++)
        {
            GameObject plate = Obj("Plate" + i, plates);
            // Kinematic and without gravity, so the stack stands as built.
            Add<Rigidbody>(plate, r => { r.isKinematic = true; r.useGravity = false; });
            Add<BoxCollider>(plate);
            Add<Obj_OnHit2>(plate);
            Add<SelfDestruct>(plate);
        }
        GameObject spectator = Obj("Spectator");
        Add<BoxCollider>(spectator);
        Add<Animator>(spectator);
        Add<AudioSource>(spectator);
        Add<Obj_OnHit>(spectator, o => o.hitSound = Clip("cheer"));

        var toms = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Both runs start inactive, at x = 0 and 6, z = 20, turned 180° about y.
            // Level01Control gets them as TomRun1 and TomRun2.
            toms[i] = Obj("TomRun" + (i + 1), null, false);
            toms[i].transform.position = new Vector3(6f * i, 0f, 20f);
            toms[i].transform.eulerAngles = new Vector3(0f, 180f, 0f);
            Add<Rigidbody>(toms[i], r => r.useGravity = false);
            // TomAlt starts inactive beside the active TomMain, and Lvl1Finish holds both.
            GameObject main = Obj("TomMain", toms[i]), alt = Obj("TomAlt", toms[i], false);
            Add<Animator>(main);
            Add<Animator>(alt);
            Add<Lvl1Finish>(toms[i], l => { l.TomMain = main; l.TomAlt = alt; l.speed = 8f; });
        }
        // Names Trigger01 to Trigger05. The fixed 0 would give Trigger010 past nine.
        for (int i = 1; i <= 5; i++) Add<BoxCollider>(Obj("Trigger0" + i), c => c.isTrigger = true);

        Add<Level01Control>(Obj("Level01Control"), c =>
        {
            c.gameObject.AddComponent<AudioSource>();
            c.targetList = slots;
            // Both bounds are 3, the number of slots built above.
            c.minActiveTargets = c.maxActiveTargets = 3;
            c.mainCanvas = scene.levelCanvas;
            c.introCanvas = Add<Canvas>(intro);
            c.introText = introText;
            // The intro text's object carries both TextAnimation and this Animator.
            c.introAnim = Add<Animator>(introText.gameObject);
            c.introFx = new[] { Clip("ready"), Clip("go") };
            // Four kinds, 6 + 3 + 2 + 1 = 12 targets in all.
            c.targetType = new[] { Target("targetsign", 6), Target("target03", 3), Target("target04", 2), Target("target05", 1) };
            c.targetCounter_TMP = Label("TargetCounter", scene.levelCanvas);
            c.TomRun1 = toms[0];
            c.TomRun2 = toms[1];
        });

        GameObject start = Obj("StartCanvas");
        // SetReward starts inactive and SetInitial active. The window gets both below.
        GameObject initial = Obj("SetInitial", start), reward = Obj("SetReward", start, false);
        Button ad = Button("ButtonAd", start);
        Caption(ad, "Watch video");
        // The StartCanvas script sits on the ad button's object, and the ad click calls its
        // closeInitial.
        StartCanvas window = Add<StartCanvas>(ad.gameObject);
        ad.onClick.AddListener(window.closeInitial);
        Caption(Button("ButtonSkip", initial, window.buttonSkip_NoBonus), "Skip");
        Button powerup = Button("ButtonPowerup", reward, window.buttonContinue);
        Caption(powerup, "POWER UP");
        window.canvas = start;
        window.powerupObj = powerup.gameObject;
        window.powerSound = Clip("power_up");
        window.objectsToFade = new[] { Add<Image>(Obj("StartWindow", start)), ad.GetComponent<Image>(), powerup.GetComponent<Image>() };
        window.objectsToDisable = new[] { initial };
        window.textMessage = Label("StartMessage", start, "Watch a video for a POWER UP, or skip.");
        window.setInitial = initial;
        window.setReward = reward;

        // The finish canvas gets its AudioSource and Animator from ResultsCanvas, so they are not
        // added again here.
        LevelResults results = ResultsCanvas(scene);
        GameObject hitboard = Obj("Hitboard", scene.finishCanvas);
        GameObject mark = Host.Prefab("Victorymark");
        Add<Animator>(mark);
        Add<SpriteRenderer>(Obj("MarkSprite", mark));
        Add<ScoreTotalingL1>(scene.finishCanvas, s =>
        {
            s.startScore = 0.5f;
            s.TitleText = results.title;
            s.ScoreText = results.score;
            s.BonusText = Add<Text>(Obj("ResultBonus", scene.finishCanvas));
            s.TimeText = Add<Text>(Obj("ResultTime", scene.finishCanvas));
            s.restartButton = results.restart;
            s.continueButton = results.next;
            s.Hitboard = hitboard;
            s.Victorymark = mark;
            // Three star events, one per basket.
            s.StarEvent = results.baskets;
            s.startSound = Clip("results");
            s.countSoundLoop = Clip("count_loop");
            s.countSoundSingle = Clip("count");
        });
    }

    /// <summary>
    /// One target type: the key serves as both its name and its sprite, with how many of it there
    /// are.
    /// </summary>
    static Level01Control.targetTypesList Target(string key, int count) =>
        new Level01Control.targetTypesList { targetName = key, targetSprite = Sprite(key), targetCount = count };
}
