using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The intro before the tutorial (entry 0 of the level list): its story and a button
    /// on to the tutorial.</summary>
    [Scene("Intro", 6)]
    static void Intro()
    {
        GameObject canvas = Obj("IntroCanvas");
        Label("IntroStory", canvas, "The food has run wild in the kitchen. Time to learn to launch!");
        Caption(Button("ButtonTutorial", canvas, () => ScreenManager.control.toTutorial()), "Start");
    }

    /// <summary>The tutorial: its steps (TutorialScript) and four signs on their bases (base /
    /// Sign), one raised in the second step and three in the third, and the results rated from the
    /// score stage reached.</summary>
    [Scene("Tutorial", 7)]
    static void Tutorial()
    {
        LevelScene scene = Level();
        TutorialScript tutorial = Add<TutorialScript>(Obj("Tutorial"), t => t.tutorialText = Add<Text>(Obj("TutorialText", scene.levelCanvas)));
        var signs = new GameObject[4];
        for (int i = 0; i < signs.Length; i++)
        {
            GameObject stand = Obj("SignBase" + (i + 1));
            stand.transform.position = new Vector3(-6f + 4f * i, 0f, 10f);
            Add<AudioSource>(stand);
            Add<BoxCollider>(stand, c => c.isTrigger = true);
            Add<TargetBase>(stand, b => b.soundFX = Clip("sign_land"));
            signs[i] = Obj("Sign", stand, false);
            signs[i].tag = "InactiveTarget";
            Add<Rigidbody>(signs[i], r => r.constraints = RigidbodyConstraints.FreezeAll);
            Add<BoxCollider>(signs[i]);
            Add<TargetScript>(signs[i], t => { t.tutorial = tutorial; t.soundFX = Clip("sign_hit"); });
        }
        tutorial.sequences = new[]
        {
            Step("Swipe to launch food!"),
            Step("Hit the sign!", signs[0]),
            Step("Now hit all three signs!", signs[1], signs[2], signs[3]),
            Step("Well done!"),
        };

        LevelResults results = ResultsCanvas(scene);
        GameObject screenshot = Find("ButtonScreenshot");
        screenshot.SetActive(false);
        Add<ScoreTotalingLT>(scene.finishCanvas, s =>
        {
            s.countSpeed = s.countStep = 0.01f;
            s.TitleText = results.title;
            s.ScoreText = results.score;
            s.RestartButton = results.restart;
            s.ContinueButton = results.next;
            s.ScreenShotButton = screenshot;
            s.StarEvent = results.baskets;
            s.startSound = Clip("results");
            s.countSoundLoop = Clip("count_loop");
            s.countSoundSingle = Clip("count");
        });
    }

    static TutorialScript.Sequence Step(string message, params GameObject[] signs) =>
        new TutorialScript.Sequence { message = message, signs = signs };
}
