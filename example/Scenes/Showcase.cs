/*
 * Builds the character gallery and the coming-soon screen. The gallery's control is given its
 * animators, texts, background and the Characters transform, which holds six named character
 * objects. Six buttons, numbered 1 to 6, each pass their own number to characterChange.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The character gallery: a button per character, the texts, the tinted background
    /// and a model per character under Characters.</summary>
    [Scene("Showcase", 4)]
    static void Showcase()
    {
        GameObject canvas = Obj("ShowcaseCanvas");
        GameObject characters = Obj("Characters");
        foreach (string name in new[] { "Pomoh", "QQKitty", "PepperPup", "EPPorkins", "RolliCauli", "Chef" })
            Obj(name, characters);
        Showcase_Buttons showcase = Add<Showcase_Buttons>(Obj("ShowcaseControl"), s =>
        {
            s.vegetables = Add<Animator>(Obj("Vegetables"));
            s.animals = Add<Animator>(Obj("Animals"));
            s.menu_name = Add<Text>(Obj("CharacterName", canvas));
            s.menuEmotion = Label("CharacterEmotion", canvas);
            s.menuDescription = Label("CharacterDescription", canvas);
            s.Characters = characters.transform;
            s.bg_color = Add<SpriteRenderer>(Obj("Background"));
        });
        for (int i = 1; i <= 6; i++)
        {
            // The copy gives each closure its own number. Capturing i directly would share one
            // variable, so every button would pass 7, the value i has when the loop ends.
            int character = i;
            Button("Button_Character" + i, canvas, () => showcase.characterChange(character));
        }
        ScreenButton("Button_Back", canvas, () => ScreenManager.control.toMenu());
    }

    /// <summary>
    /// The coming-soon screen has only a title label and a back button to the menu.
    /// </summary>
    [Scene("ComingSoon", 5)]
    static void ComingSoon()
    {
        GameObject canvas = Obj("ComingSoonCanvas");
        Label("ComingSoonText", canvas, "Coming Soon");
        ScreenButton("Button_Back", canvas, () => ScreenManager.control.toMenu());
    }
}
