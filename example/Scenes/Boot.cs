using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>The title, with the persistent managers: ScreenManager (with its black cover and the
    /// level list), GameControl (with its music, interface and intro sources and their clips),
    /// with OnlineClass (offline unless the host points it at a server) and UnityAds beside it.</summary>
    [Scene("TitleScreen", 0)]
    static void TitleScreen()
    {
        GameObject sm = Obj("ScreenManager");
        GameObject cover = Obj("BlackScreenCover", sm);
        Add<SpriteRenderer>(cover, r => r.color = new Color(0f, 0f, 0f, 0f));
        FadeSprite fade = Add<FadeSprite>(cover);
        Add<ScreenManager>(sm, s =>
        {
            Set(s, "m_blackScreenCover", fade);
            s.sceneAsset = new TextAsset(DataFile("SceneList.xml"));
        });

        GameObject gc = Obj("GameControl");
        Add<AudioSource>(gc, a => a.loop = true);
        Add<AudioSource>(gc, a => a.clip = Clip("button_click", 0.2f));
        Add<AudioSource>(gc);
        Add<GameControl>(gc, g =>
        {
            g.bgm = new[] { Clip("bgm_menu", 60f), Clip("bgm_level", 60f), Clip("bgm_levelselect", 60f),
                Clip("bgm_track3", 60f), Clip("bgm_track4", 60f), Clip("bgm_track5", 60f) };
            g.bgmIntro = new[] { Clip("bgm_intro0", 4f), Clip("bgm_intro1", 4f) };
            g.aclipScreenshot = Clip("shutter", 0.5f);
            g.playerShotType = new int[3];
            g.playerHitType = new int[4];
        });

        Add<OnlineClass>(gc);
        Add<UnityAds>(gc);
        Add<SpriteRenderer>(Obj("TitleArt"), r => r.sprite = Sprite("title"));
    }

    /// <summary>Shown between screens, with a quote.</summary>
    [Scene("LoadingScreen", 2)]
    static void LoadingScreen()
    {
        GameObject canvas = Obj("LoadingCanvas");
        Add<Quotes>(Label("Quote", canvas).gameObject);
    }
}
