using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// The actions of an actions file, one a line (# starts a comment), each on the active object of
/// that name (NAME@N: the N-th of that name): wait S, press NAME, tap NAME, hit NAME, enter NAME OTHER, type NAME TEXT,
/// slide NAME VALUE, swipe X1 Y1 X2 Y2, state NAME STATE, collide NAME OTHER, show, and
/// online EVENTFILE (the game's server stand-in, started on a free port with that event, and
/// OnlineClass pointed at it).
/// </summary>
public static class Actions
{
    public static GameServer server;

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs frames until the menu is up and its fade is over.</summary>
    public static void WaitForMenu()
    {
        for (int i = 0; i < 1000 && Host.ActiveSceneName != "MenuScreen"; i++) Host.Step();
        Host.Run(1f);
    }

    public static bool Play(string[] lines, TextWriter output)
    {
        bool ok = true;
        for (int n = 0; n < lines.Length; n++)
        {
            string line = lines[n].Split('#')[0].Trim();
            if (line.Length == 0) continue;
            try { Do(line, output); }
            catch (Exception e)
            {
                output.WriteLine("! line " + (n + 1) + " (" + line + "): " + e.Message);
                ok = false;
            }
        }
        return ok;
    }

    public static void Do(string line, TextWriter output)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "wait": Host.Run(F(w[1])); break;
            case "press":
                Button b = Active(w[1]).GetComponent<Button>() ?? throw new Exception(w[1] + " is not a button");
                if (!b.enabled) throw new Exception(w[1] + " is not enabled");
                b.onClick.Invoke();
                Host.Step();
                break;
            case "tap": Host.Click(Active(w[1])); Host.Step(); break;
            case "hit":
                GameObject target = Active(w[1]);
                var shot = new GameObject("Obj_Launcher") { tag = "LauncherObject" };
                shot.AddComponent<Rigidbody>();
                shot.AddComponent<SphereCollider>();
                shot.transform.position = target.transform.position;
                Host.Collide(target, shot, target.transform.position);
                UnityEngine.Object.Destroy(shot);
                Host.Step();
                break;
            case "enter": Host.Trigger(Active(w[1]), Active(w[2])); Host.Step(); break;
            case "collide": Host.Collide(Active(w[1]), Active(w[2]), Active(w[1]).transform.position); Host.Step(); break;
            case "type":
                Active(w[1]).GetComponent<TMPro.TMP_InputField>().text = line.Substring(line.IndexOf(w[1]) + w[1].Length).Trim();
                break;
            case "slide": Active(w[1]).GetComponent<Slider>().value = F(w[2]); Host.Step(); break;
            case "swipe":
                float x1 = F(w[1]), y1 = F(w[2]), x2 = F(w[3]), y2 = F(w[4]);
                for (int i = 0; i <= 5; i++)
                {
                    Host.Pointer(x1 + (x2 - x1) * i / 5f, y1 + (y2 - y1) * i / 5f, true);
                    Host.Step();
                }
                Host.Pointer(x2, y2, false);
                Host.Step();
                break;
            case "state": Active(w[1]).GetComponent<Animator>().Play(w[2]); break;
            case "show": Show(output); break;
            case "online":
                server?.Dispose();
                server = new GameServer(GameServer.FreePort(), w[1], output);
                OnlineClass.control.serverUrl = server.url;
                OnlineClass.control.useOfflineData = false;
                break;
            default: throw new Exception("unknown action " + w[0]);
        }
    }

    /// <summary>The active object of that name; NAME@N is the N-th (from 1) of several. Where none has
    /// the name, the one whose name begins with it (a name with spaces, as "Pomoh(3)(6.0, 0.0, 4.0)").</summary>
    static GameObject Active(string name)
    {
        string[] n = name.Split('@');
        int i = n.Length > 1 ? int.Parse(n[1]) - 1 : 0;
        return Host.Objects.Where(g => g.activeInHierarchy && g.name == n[0]).ElementAtOrDefault(i)
            ?? Host.Objects.Where(g => g.activeInHierarchy && g.name.StartsWith(n[0])).ElementAtOrDefault(i)
            ?? throw new Exception("no active object named " + name);
    }

    /// <summary>Prints the active scene, the music and volume, the texts on screen, GameControl's score and
    /// status, and the saved record of the current level.</summary>
    public static void Show(TextWriter output)
    {
        output.WriteLine("== " + Host.ActiveSceneName + " (t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture) + ")");
        GameControl gc = GameControl.control;
        if (gc == null) return;
        AudioSource music = gc.bgmSource;
        output.WriteLine("music: " + (music.isPlaying ? music.clip?.name : "none") + "  volume: " + AudioListener.volume.ToString(CultureInfo.InvariantCulture));
        foreach (GameObject g in Host.Objects.Where(g => g.activeInHierarchy && g.GetComponentInParent<Canvas>()?.enabled != false))
        {
            string text = g.GetComponent<Text>() is Text t && t.enabled ? t.text
                : g.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text m && m.enabled ? m.text : null;
            if (!string.IsNullOrEmpty(text)) output.WriteLine("  " + g.name + ": " + text.Replace("\n", " / "));
        }
        foreach (string label in Host.Labels) output.WriteLine("  [gui] " + label);
        output.WriteLine("score: " + gc.playerScore + " (KO " + gc.KOScore + ", chaos " + gc.chaosScore + ")  status: " + gc.gameStatus);
        if (gc.currentLevel >= 0 && gc.currentLevel < ScreenManager.control.levelList.Count)
        {
            string scene = ScreenManager.control.levelList[gc.currentLevel].levelSceneName;
            SaveFile save = SaveFile.Load(false);
            int i = save.getSceneIndex(scene);
            if (i >= 0)
            {
                SaveData d = save.SaveDataList[i];
                output.WriteLine("saved " + scene + ": rating " + d.Rating + ", unlocked " + d.Unlocked + ", attempts " + d.levelAttempts
                    + ", finishes " + d.levelFinishes + ", best KO " + d.record_KOScore + ", best chaos " + d.record_ChaosScore
                    + (i + 1 < save.SaveDataList.Count ? ", next unlocked " + save.SaveDataList[i + 1].Unlocked : ""));
            }
        }
    }
}
