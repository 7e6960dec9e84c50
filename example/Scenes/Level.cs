using UnityEngine;
using UnityEngine.UI;

/// <summary>The objects every level scene holds, made by Scenes.Level.</summary>
public class LevelScene
{
    /// <summary>The in-level canvas (the HUD), the finish canvas (inactive until the level ends; the
    /// level's ScoreTotaling goes on it) and the screenshot and pause canvases (inactive).</summary>
    public GameObject levelCanvas, finishCanvas, screenshotCanvas, pauseCanvas;
    public GameObject camera;
}

public static partial class Scenes
{
    /// <summary>The camera (with its shaker), the sound layers, the HUD (score text and bar, border,
    /// chef portraits, weapon slots, iris mask), CanvasDirectory with the finish and screenshot
    /// canvases, the screenshot control, the pause control and SceneManagerButton.</summary>
    public static LevelScene Level()
    {
        var scene = new LevelScene();
        scene.camera = Obj("Main Camera");
        scene.camera.tag = "MainCamera";
        Add<Camera>(scene.camera);
        Add<EZCameraShake.CameraShaker>(scene.camera);

        GameObject sound = Obj("SoundControl");
        for (int i = 0; i < 3; i++) Add<AudioSource>(sound);
        Add<SoundControl>(sound);
        Add<SceneManagerButton>(Obj("SceneManagerButton"));

        GameObject hud = scene.levelCanvas = Obj("LevelCanvas");
        Add<Text>(Obj("ScoreText", hud));
        Add<ScoreTextUpdate>(Obj("ScoreBar", hud), s =>
        {
            s.levelUpFX = Add<ParticleSystem>(Obj("LevelUpFX", hud));
            s.levelUpSound = Clip("level_up");
        });
        Add<Image>(Obj("ScoreBorder", hud));
        Add<ScoreBorder>(Find("ScoreBorder"));
        Add<Animator>(Obj("ChefPortrait", hud));
        Add<ChefPortrait>(Find("ChefPortrait"));
        Add<Animator>(Obj("ChefPortrait2", hud));
        Add<ChefPortrait2>(Find("ChefPortrait2"));
        GameObject weapons = Obj("WeaponSwitch", hud);
        Add<Animator>(weapons);
        Add<WeaponSwitch>(weapons, w =>
        {
            w.weaponLoadout = new WeaponSwitch.LoadoutEntry[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject slot = Obj("WeaponSlot" + i, weapons);
                w.weaponLoadout[i] = new WeaponSwitch.LoadoutEntry { slot = slot, timer = Add<Image>(Obj("Timer" + i, slot)) };
            }
        });
        Add<Canvas_Mask>(Obj("Mask", hud));

        scene.finishCanvas = Obj("FinishCanvas", null, false);
        scene.screenshotCanvas = Obj("ScreenshotCanvas", null, false);
        scene.pauseCanvas = Obj("PauseCanvas", null, false);
        GameObject directory = Obj("CanvasDirectory");
        Add<CanvasDirectory>(directory, c =>
        {
            c.levelCanvas = scene.levelCanvas;
            c.finishCanvas = scene.finishCanvas;
            c.screenshotCanvas = scene.screenshotCanvas;
        });
        ScreenShotShare share = Add<ScreenShotShare>(directory, s =>
        {
            s.image = Add<RawImage>(Obj("Screenshot", scene.screenshotCanvas));
            s.messageText = Label("ShareMessage", scene.screenshotCanvas);
        });
        Button("ButtonScreenshot", scene.finishCanvas, share.buttonScreenshot);
        Button("ButtonTweet", scene.screenshotCanvas, share.buttonShareTweet);
        Add<PauseController>(Obj("PauseController"), p => p.pauseCanvas = scene.pauseCanvas);
        return scene;
    }
}
