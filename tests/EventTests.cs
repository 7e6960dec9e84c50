using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>The weekly challenge: the menu's event button and its rules, the event results, and the
/// online part against the server stand-in.</summary>
public class EventTests : GameTest
{
    static string Stamp(DateTime t) => t.ToString("yyyyMMddHHmmss");

    /// <summary>An event file for the server: the shipped event with this id and date window.</summary>
    string EventFile(int id, DateTime start, DateTime end)
    {
        string path = Path.Combine(Path.GetTempPath(), "event-" + Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(path, Scenes.DataFile("EventList.xml")
            .Replace("<eventId>1<", "<eventId>" + id + "<")
            .Replace("20260101000000", Stamp(start)).Replace("20301231235959", Stamp(end)));
        return path;
    }

    /// <summary>Boots with the server stand-in serving this event, and runs until the menu is up.</summary>
    void BootOnline(int id, DateTime start, DateTime end)
    {
        Scenes.Boot();
        Run("online " + EventFile(id, start, end));
        Actions.WaitForMenu();
    }

    static GameControl Game => GameControl.control;
    static bool Active(string name) => GameObject.Find(name) != null;
    static string Text(string name) => GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text;

    [Fact]
    public void TiersFollowTheScoreListAndTheRankFollowsTheTiers()
    {
        BootToMenu();
        for (int s = 1; s <= 20; s++) Game.eventHighscores.Add(2100 - s * 100);
        OnlineClass.control.CalculateTiers();
        Assert.Equal(new[] { 1900, 1700, 1500, 1300, 1100, 900, 700, 500, 300 }, Game.eventTiers);

        Game.eventHighscore = 0;
        Assert.Equal("-", OnlineClass.control.getTierRanking());
        Game.eventHighscore = 2000;
        Assert.Equal("Tier 1", OnlineClass.control.getTierRanking());
        Game.eventHighscore = 1200;
        Assert.Equal("Tier 5", OnlineClass.control.getTierRanking());
        Game.eventHighscore = 100;
        Assert.Equal("Tier 10", OnlineClass.control.getTierRanking());
        Assert.Equal(10, Game.eventRank);

        Game.eventHighscores.Clear();
        OnlineClass.control.CalculateTiers();
        Assert.All(Game.eventTiers, t => Assert.Equal(0, t));
    }

    [Fact]
    public void OfflineTheScoresComeFromTheDeviceOnlineFromTheServerWhoseNewEventResetsTheAttempts()
    {
        BootToMenu();
        var file = new HighscoreFile();
        foreach (int score in new[] { 500, 3000, 1200 }) file.HighscoreDataList.Add(new HighscoreData { score = score });
        file.Save();
        OnlineClass.control.StartCoroutine(OnlineClass.control.WWWGetEventHighscores());
        Assert.Equal(new[] { 3000, 1200, 500 }, Game.eventHighscores);
        Assert.Equal(new[] { 3000, 3000, 3000, 3000, 3000, 3000, 1200, 1200, 1200 }, Game.eventTiers);

        SaveFile save = SaveFile.Load(false);
        save.eventAttempts = 2;
        save.eventHighscore = 4000;
        save.Save();
        BootOnline(7, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
        Assert.Equal(0, Game.eventAttempts);
        Assert.Equal(0, Game.eventHighscore);
        Assert.Equal(7, SaveFile.Load(false).eventLastId);
        Assert.Equal(7, global::EventFile.Load().EventDataList[0].eventId);
        Assert.Empty(Game.eventHighscores);

        Game.eventHighscore = 900;
        OnlineClass.control.WWWSendEventForm();
        Game.idDevice = "another device";
        Game.eventHighscore = 2500;
        OnlineClass.control.WWWSendEventForm();
        OnlineClass.control.StartCoroutine(OnlineClass.control.WWWGetEventHighscores());
        Assert.Equal(new[] { 2500, 900 }, Game.eventHighscores);
        Assert.Equal(new[] { 2500, 2500, 2500, 2500, 2500, 900, 900, 900, 900 }, Game.eventTiers);
    }

    [Fact]
    public void OnlineTheEventButtonShowsOnlyWithinTheEventsDates()
    {
        BootOnline(2, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
        Assert.False(Active("ButtonEvent"));
        Host.Run(0.3f);
        Assert.True(Active("ButtonEvent"));

        BootOnline(3, DateTime.Now.AddDays(-8), DateTime.Now.AddDays(-1));
        Host.Run(2f);
        Assert.False(Active("ButtonEvent"));
    }

    [Fact]
    public void OnlineTwoAttemptsWithinEightHoursRefuseEntryAndOneOffersTheVideo()
    {
        BootOnline(2, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
        Host.Run(0.3f);
        Game.eventAttempts = 2;
        Game.eventLastAttempt = long.Parse(Stamp(DateTime.Now.AddHours(-1)));
        Run("press ButtonEvent");
        Assert.Equal("You can try the Weekly Challenge again in 7 hours. ", Text("EventMessage"));
        Assert.True(Active("EventMessageSet1"));
        Assert.False(Active("EventMessageSet2"));
        // Refused entry leaves no event pending for the level select.
        Assert.Equal(-1, Game.eventIndex);
        Assert.False(Game.eventFlag);
        Run("press ButtonEventClose");
        Assert.False(Active("EventMessageCanvas"));

        Game.eventLastAttempt = long.Parse(Stamp(DateTime.Now.AddHours(-7.5)));
        Run("press ButtonEvent");
        Assert.StartsWith("You can try the Weekly Challenge again in 29 minutes. ", Text("EventMessage"));

        Game.eventAttempts = 1;
        Run("press ButtonEvent", "press ButtonEventVideo", "wait 0.5");
        Assert.Equal("Thanks! Press play below to start!", Text("EventMessage"));
        Run("press ButtonEventPlay");
        Assert.Equal(4, Game.eventIndex);
        Assert.True(Game.eventFlag);
    }
}
