using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A button that clicks and changes screen, as the menus' buttons do.</summary>
    static Button ScreenButton(string name, GameObject parent, UnityAction change) =>
        Button(name, parent, () => GameControl.control.buttonClick(), change);

    /// <summary>The main menu: the buttons to the other screens, the settings menu with its volume
    /// and code windows, the chef whose apron a code changes, and the build label.</summary>
    [Scene("MenuScreen", 1)]
    static void MenuScreen()
    {
        GameObject canvas = Obj("MenuCanvas");
        Label("MenuTitle", canvas, "Main Menu");
        ScreenButton("Button_Play", canvas, () => ScreenManager.control.toLevelSelect());
        ScreenButton("Button_Showcase", canvas, () => ScreenManager.control.toShowcase());
        ScreenButton("Button_ComingSoon", canvas, () => ScreenManager.control.toComingSoon());
        Add<GameInfo>(Obj("GameInfo", canvas));

        GameObject chef = Obj("MenuChef");
        Renderer apron = Add<Renderer>(Obj("Apron", chef));
        Menu_Chef menuChef = Add<Menu_Chef>(chef, c =>
        {
            c.apron = apron;
            c.apronLogos = new Material[7];
            for (int i = 0; i < 7; i++) c.apronLogos[i] = new Material { name = "apron_logo" + i };
        });
        apron.material = menuChef.apronLogos[0];

        GameObject settingsMenu = Obj("SettingsMenu", canvas);
        Add<Animator>(settingsMenu);
        GameObject container = Obj("SettingsButtonContainer", settingsMenu, false);
        Settings settings = Add<Settings>(settingsMenu, s => s.SettingsButtonContainer = container);
        Button("Button_Settings", settingsMenu, settings.Button_MainSettings);

        GameObject volumeWindow = Obj("VolumeWindow", canvas, false);
        Button("Button_Volume", container, () => settings.Settings_OpenWindow(volumeWindow));
        Button("Button_CloseVolume", volumeWindow, () => settings.Settings_CloseWindow(volumeWindow));
        TMPro.TMP_Text volumeText = Label("VolumeValue", volumeWindow, "100");
        Slider slider = Add<Slider>(Obj("VolumeSlider", volumeWindow), s => s.value = 10);
        Menu_Slider display = Add<Menu_Slider>(slider.gameObject, m => m.sliderTextDisplay = volumeText);
        slider.onValueChanged.AddListener(settings.Settings_AdjustMasterVolume);
        slider.onValueChanged.AddListener(display.updateSliderTextDisplay);
        Add<Settings_Volume>(slider.gameObject, v => { v.slider = slider; v.sliderTextDisplay = volumeText; });

        GameObject codeWindow = Obj("CodeWindow", canvas, false);
        Button("Button_Codes", container, () => settings.Settings_OpenWindow(codeWindow));
        Button("Button_CloseCode", codeWindow, () => settings.Settings_CloseWindow(codeWindow));
        Menu_CodeInput codes = Add<Menu_CodeInput>(codeWindow, c =>
        {
            c.codeInput_InputField = Add<TMPro.TMP_InputField>(Obj("CodeInput", codeWindow), f => f.text = "Enter Code");
            c.codeInput_ReturnMessage = Label("CodeMessage", codeWindow);
            c.apronObject = chef;
        });
        Button("Button_SubmitCode", codeWindow, codes.CodeInput_SubmitCodeInput);
        Button("Button_ClearCode", codeWindow, codes.CodeInput_ClearInputText);
    }
}
