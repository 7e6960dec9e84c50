using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>A level button prefab laid out as LevelSelect reads it: a frame (tint) holding the
    /// number and the lock, and the baskets' background holding their fill and icons. Disabled
    /// until LevelSelect unlocks it.</summary>
    static Button LevelButtonPrefab()
    {
        GameObject button = Host.Prefab("LevelButton");
        GameObject frame = Obj("Frame", button);
        Add<Image>(frame);
        Label("Number", Obj("NumberBox", frame));
        Add<Image>(Obj("Lock", frame));
        GameObject baskets = Obj("Baskets", button);
        Add<Image>(baskets);
        Add<Image>(Obj("BasketFill", baskets));
        Obj("BasketIcons", baskets, false);
        return Add<Button>(button, b => b.enabled = false);
    }

    /// <summary>The level select: a button per level, made by LevelSelect from a prefab per level
    /// type (normal, bonus, tutorial), and the way back to the menu.</summary>
    [Scene("LevelSelect", 3)]
    static void LevelSelect()
    {
        GameObject canvas = Obj("LevelSelectCanvas");
        Add<LevelSelect>(Obj("LevelGrid", canvas), l => l.levelButtonPrefab = new[] { LevelButtonPrefab(), LevelButtonPrefab(), LevelButtonPrefab() });
        ScreenButton("Button_Back", canvas, () => ScreenManager.control.toMenu());
    }
}
