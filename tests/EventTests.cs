using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>The weekly challenge: the menu's event button and its rules, the event results, and the
/// online part against the server stand-in.</summary>
public class EventTests : GameTest
{
    /// <summary>
    /// The 14-digit form compares correctly as a number, which is why tests turn it into
    /// eventLastAttempt with long.Parse.
    /// </summary>
    static string Stamp(DateTime t) => t.ToString("yyyyMMddHHmmss");

    /// <summary>An event file for the server: the shipped event with this id and date window.</summary>
    string EventFile(int id, DateTime start, DateTime end)
    {
        // CreateDirectory also returns a folder that already exists, so this works before the game
        // has written anything; the id in the name keeps two events' files apart within one test.
        string path = Path.Combine(Directory.CreateDirectory(dataPath).FullName, "server-event" + id + ".xml");
        // The replacements rely on the shipped file holding eventId 1 and exactly these two
        // stamps; string.Replace does nothing when text is absent, so a changed shipped file would
        // leave its own values in place.
        File.WriteAllText(path, Scenes.DataFile("EventList.xml")
            .Replace("<eventId>1<", "<eventId>" + id + "<")
            .Replace("20260101000000", Stamp(start)).Replace("20301231235959", Stamp(end)));
        return path;
    }

    /// <summary>Boots with the server stand-in serving this event, and runs until the menu is up.</summary>
    void BootOnline(int id, DateTime start, DateTime end) => BootOnline(EventFile(id, start, end));
    /// <summary>
    /// Takes a prepared event file, such as the shipped event-online.xml, as it stands.
    /// </summary>
    void BootOnline(string eventFile)
    {
        Scenes.Boot();
        // The order matters: the game boots first and then goes online, and only then does the
        // test wait for the menu, so the tests that check the event right after this see it
        // already read.
        Run("online " + eventFile);
        Actions.WaitForMenu();
    }

    static string Shipped(string name) => Path.Combine(AppContext.BaseDirectory, "actions", name);

    static GameControl Game => GameControl.control;
    static SaveFile Saved => SaveFile.Load(false);
    static bool Active(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// Text throws when no object has the name, so use it only where the object must exist.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text;

    [Fact]
    public void TiersFollowTheScoreListAndTheRankFollowsTheTiers()
    {
        BootToMenu();
        // Twenty scores from 2000 down to 100 in steps of 100; the nine expected tiers are every
        // second score, from the second (1900) to the eighteenth (300).
        for (int s = 1; s <= 20; s++) Game.eventHighscores.Add(2100 - s * 100);
        OnlineClass.control.CalculateTiers();
        Assert.Equal(new[] { 1900, 1700, 1500, 1300, 1100, 900, 700, 500, 300 }, Game.eventTiers);

        // 1200 is below the four tiers 1900 to 1300 and not below 1100, so it ranks Tier 5; 100,
        // below all nine, ranks Tier 10 and leaves eventRank at 10.
        Game.eventHighscore = 0;
        Assert.Equal("-", OnlineClass.control.getTierRanking());
        Game.eventHighscore = 2000;
        Assert.Equal("Tier 1", OnlineClass.control.getTierRanking());
        Game.eventHighscore = 1200;
        Assert.Equal("Tier 5", OnlineClass.control.getTierRanking());
        Game.eventHighscore = 100;
        Assert.Equal("Tier 10", OnlineClass.control.getTierRanking());
        Assert.Equal(10, Game.eventRank);

        // With no scores, every tier falls to 0.
        Game.eventHighscores.Clear();
        OnlineClass.control.CalculateTiers();
        Assert.All(Game.eventTiers, t => Assert.Equal(0, t));
    }

    [Fact]
    public void OfflineTheScoresComeFromTheDeviceOnlineFromTheServerWhoseNewEventResetsTheAttempts()
    {
        BootToMenu();
        var file = new HighscoreFile();
        // Offline, the list comes from the HighscoreFile on the device, sorted from high to low.
        foreach (int score in new[] { 500, 3000, 1200 }) file.HighscoreDataList.Add(new HighscoreData { score = score });
        file.Save();
        // The assertions read the results straight after StartCoroutine, with no frames run, so
        // the fetch has finished by the time the call returns.
        OnlineClass.control.StartCoroutine(OnlineClass.control.WWWGetEventHighscores());
        Assert.Equal(new[] { 3000, 1200, 500 }, Game.eventHighscores);
        // With three scores each fills three of the nine tiers; with the two online scores below,
        // 2500 fills five and 900 four.
        Assert.Equal(new[] { 3000, 3000, 3000, 1200, 1200, 1200, 500, 500, 500 }, Game.eventTiers);

        SaveFile save = SaveFile.Load(false);
        save.eventAttempts = 2;
        save.eventHighscore = 4000;
        save.Save();
        // Event 7 differs from the save's last event, so attempts and best score are cleared, 7
        // becomes the last id and the event is stored on the device; the server holds no scores
        // yet.
        BootOnline(7, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
        Assert.Equal(0, Game.eventAttempts);
        Assert.Equal(0, Game.eventHighscore);
        Assert.Equal(7, SaveFile.Load(false).eventLastId);
        // global:: is needed because this class's own EventFile method would otherwise hide the
        // game's type of that name.
        Assert.Equal(7, global::EventFile.Load().EventDataList[0].eventId);
        Assert.Empty(Game.eventHighscores);

        Game.eventHighscore = 900;
        OnlineClass.control.WWWSendEventForm();
        // With a second device id the server gets a second entry, and the list read back holds
        // both scores, best first.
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
        // Right after the menu is up the button is still hidden; 0.3 s later it shows, because the
        // window runs from a day ago to a day ahead.
        Assert.False(Active("ButtonEvent"));
        Host.Run(0.3f);
        Assert.True(Active("ButtonEvent"));

        // A window that closed a day ago keeps the button hidden even after 2 s.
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
        // With two attempts used, the last one an hour ago, the message gives 7 hours to wait.
        Game.eventLastAttempt = long.Parse(Stamp(DateTime.Now.AddHours(-1)));
        Run("press ButtonEvent");
        Assert.Equal("You can try the Weekly Challenge again in 7 hours. ", Text("EventMessage"));
        // Set1 shows and Set2 does not.
        Assert.True(Active("EventMessageSet1"));
        Assert.False(Active("EventMessageSet2"));
        // Refused entry leaves no event pending for the level select.
        Assert.Equal(-1, Game.eventIndex);
        Assert.False(Game.eventFlag);
        Run("press ButtonEventClose");
        Assert.False(Active("EventMessageCanvas"));

        // Half an hour before the wait ends, the message counts minutes instead of hours.
        Game.eventLastAttempt = long.Parse(Stamp(DateTime.Now.AddHours(-7.5)));
        Run("press ButtonEvent");
        Assert.StartsWith("You can try the Weekly Challenge again in 29 minutes. ", Text("EventMessage"));

        // With one attempt used, the video is offered; after it, ButtonEventPlay sets eventIndex
        // to 4 and eventFlag for the level select.
        Game.eventAttempts = 1;
        Run("press ButtonEvent", "press ButtonEventVideo", "wait 0.5");
        Assert.Equal("Thanks! Press play below to start!", Text("EventMessage"));
        Run("press ButtonEventPlay");
        Assert.Equal(4, Game.eventIndex);
        Assert.True(Game.eventFlag);
    }

    [Fact]
    public void OfflineTheEventButtonShowsAfterTheMenuLoadsAndATapEntersTheEventLevel()
    {
        BootToMenu();
        Assert.False(Active("ButtonEvent"));
        Run("wait 0.3", "press ButtonEvent", "wait 8");
        Assert.Equal("Level04", Host.ActiveSceneName);
        Assert.True(Level04Control.control.eventFlag);
        // The tap itself counts as the first attempt in the save.
        Assert.Equal(1, Saved.eventAttempts);
    }

    [Fact]
    public void OfflineTheEventResultsCountUpKeepTheScoreOnTheDeviceAndTheVideoRestartsTheEvent()
    {
        BootToMenu();
        // Going by the checks below, the actions file plays the event to its results and comes
        // back into Level04 through the video, which counts a second attempt.
        string shown = Run(ActionsFile("event-offline.txt"));
        // Offline, no server tiers exist, so every listed score is 0.
        foreach (string text in new[] { "playerScore: 3000", "playerHits: 3", "playerTime: 00:29", "playerRank: Tier 1", "EventHighscores: 0 / 0 / 0 / 0 / 0 /" })
            Assert.Contains(text, shown);
        Assert.Equal(3000, HighscoreFile.Load().HighscoreDataList[0].score);
        Assert.Equal(3000, Saved.eventHighscore);
        Assert.Equal("Level04", Host.ActiveSceneName);
        Assert.True(Level04Control.control.eventFlag);
        Assert.Equal(2, Saved.eventAttempts);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("ERROR"));
        // A lower second run keeps the best score.
        Run("wait 45");
        Assert.Equal(2, HighscoreFile.Load().HighscoreDataList.Count);
        Assert.Equal(3000, Saved.eventHighscore);
    }

    [Fact]
    public void OnlineTheMenuReadsTheEventAndTheScoresALevelPostsItsSessionAndAnEventRunItsScore()
    {
        BootOnline(Shipped("event-online.xml"));
        // Skips the actions file's first line; the boot and online setup here come from
        // BootOnline.
        string shown = Run(ActionsFile("event-online.txt")[1..]);
        Assert.Contains("GET /event ", Actions.server.requests);
        // Exactly one score post is made for the whole run, and it carries event id 2 and the 3000
        // scored.
        Assert.Contains(Actions.server.requests, r => r.StartsWith("POST /eventscore ") && r.EndsWith("&eventId=2&score=3000"));
        Assert.Single(Actions.server.requests, r => r.StartsWith("POST /eventscore "));
        Assert.Contains(Actions.server.requests, r => r.StartsWith("POST /session ") && r.Contains("&levelSceneName=Level04&rating=0&KOScore=1000&"));
        // The menu's last visit read the posted score back, and the server's tiers with it.
        Assert.Equal(new[] { 3000 }, Game.eventHighscores);
        // With a single score, the last of the nine tiers is that score.
        Assert.Equal(3000, Game.eventTiers[8]);
        // The attempt was just made, so the full 8-hour wait is shown.
        Assert.Contains("EventMessage: You can try the Weekly Challenge again in 8 hours. \n", shown);
        Assert.Equal(2, Saved.eventAttempts);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("ERROR"));
    }

    [Fact]
    public void TheResultsRetryEntersTheEventLevelOnceTheCooldownIsOverAndLeavesNoEventPendingWhenRefused()
    {
        BootToMenu();
        // The 40 s take the event run through to its results, where ButtonRetry is offered.
        Run("wait 0.3", "press ButtonEvent", "wait 40");
        Game.eventAttempts = 2;
        // With both attempts used and the last one just now, the retry is refused and eventIndex
        // stays -1.
        Run("press ButtonRetry");
        Assert.True(Active("MessageSet1"));
        Assert.Equal(-1, Game.eventIndex);
        // Nine hours is past the 8-hour wait, so the same retry now enters the event level.
        Game.eventLastAttempt = long.Parse(Stamp(DateTime.Now.AddHours(-9)));
        Run("press ButtonRetry", "wait 8");
        Assert.Equal("Level04", Host.ActiveSceneName);
        Assert.True(Level04Control.control.eventFlag);
    }

    [Fact]
    public void Level8sEventResultsListTheHighScoreOnceOverTwoRunsAndRetryEntersLevel8OnceTheCooldownIsOver()
    {
        BootOnline(Shipped("event-level8.xml"));
        string shown = Run(ActionsFile("event-level8.txt")[1..]);
        // The same 3000 from two runs appears once in the list and is posted once, for event id 3.
        Assert.Contains("EventHighscores: 3000 / 0 / 0 / 0 / 0 /", shown);
        Assert.Single(Actions.server.requests, r => r.StartsWith("POST /eventscore ") && r.EndsWith("&eventId=3&score=3000"));
        Assert.True(Active("MessageSet1"));
        Game.eventLastAttempt = long.Parse(Stamp(DateTime.Now.AddHours(-9)));
        Run("press ButtonRetry", "wait 8");
        Assert.Equal("Level08", Host.ActiveSceneName);
        Assert.True(Level08Control.control.eventFlag);
    }
}
