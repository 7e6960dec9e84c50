/*
 * Drives the escort levels 10 and 13, and a scroll-only test scene, through script commands given
 * to Run: press, wait for a number of seconds, collide two objects, enter a trigger with an
 * object, and hit. Most tests go through EnterLevel, which boots to the menu, unlocks the level
 * and presses its button. They then check score, gameStatus, object states and the saved rating. A
 * name followed by @ and a number picks one of several same-named clones.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class EscortTests : GameTest
{
    /// <summary>From the menu through the level select into the level at that index.</summary>
    void EnterLevel(int index, params string[] then)
    {
        BootToMenu();
        GameControl.control.CurrentSessionData[index].Unlocked = true;
        // The level button is chosen by index + 1 after the @, so level 10 passes @11.
        Run("press Button_Play", "wait 5", "press LevelButton(Clone)@" + (index + 1), "wait 5");
        Run(then);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static string Text(string name) => Find(name).GetComponent<Text>().text;

    [Fact]
    public void Level10TheJarBreaksQQKittyWalksThroughHerEventsAndTheResultsRateTheRound()
    {
        // Breaking the jar on the floor and waiting 7 seconds brings gameStatus to 5, the state
        // from which the level-10 tests begin their walk checks.
        EnterLevel(10, "collide Jar Floor", "wait 7");
        Assert.Equal(5, GameControl.control.gameStatus);
        float start = Find("QQKitty").transform.position.x;
        Run("wait 4.5", "enter Trigger4 QQKitty", "wait 13");
        Assert.Equal(6, Host.Objects.Count(g => g.name == "Pomoh(Clone)"));
        Run("hit Pomoh(Clone)@1", "hit Pomoh(Clone)@2", "wait 8", "enter Trigger11 QQKitty", "wait 1", "hit Tom11", "wait 3");
        Assert.True(Find("QQKitty").transform.position.x > start + 40);
        Run("enter Trigger99 QQKitty", "wait 8");
        Assert.Equal("GOOD JOB!", Text("ResultsTitleText"));
        Assert.Equal(18000, GameControl.control.playerScore);
        Assert.Equal(1, SaveFile.Load(false).SaveDataList[10].Rating);
    }

    [Fact]
    public void Level13TheFirstHitStartsTheWalkHitsPauseItTheTriggersRunTheirEventsAndTheLastLevelRates()
    {
        EnterLevel(13, "hit RolliCauli", "wait 2.1");
        RolliCauli rolli = Find("RolliCauli").GetComponent<RolliCauli>();
        Assert.Equal(5.5f, Find("Mask").transform.localScale.x);
        Run("wait 5");
        Assert.Equal(5, GameControl.control.gameStatus);
        Run("hit RolliCauli", "wait 1");
        // A hit while RolliCauli walks sets rolliGo to 0 and pauses it.
        Assert.Equal(0, rolli.rolliGo);
        Run("wait 3", "enter Trigger4 RolliCauli", "wait 3");
        Assert.Equal("Doze", rolli.GetComponent<Animator>().state);
        Assert.Null(Find("Wall"));
        Run("wait 3", "hit Pomoh(Clone)@1", "wait 12", "enter Trigger90 RolliCauli", "hit RolliCauli");
        Assert.NotEqual(0, rolli.rolliGo);
        Assert.Equal(5000, GameControl.control.playerScore);
        Run("enter Trigger95 RolliCauli", "wait 1");
        Assert.Equal(5, rolli.rolliGo);
        Run("enter Trigger99 RolliCauli", "wait 8");
        Assert.Equal("GOOD JOB!", Text("ResultsTitleText"));
        Assert.Equal(1, SaveFile.Load(false).SaveDataList[13].Rating);
    }

    [Fact]
    public void TheScrollOnlyTestSceneScrollsToItsWaypointWhileRolliCauliWalks()
    {
        BootToMenu();
        Host.LoadScene("LevelControlTest");
        Host.Run(13f);
        // After 13 seconds both the camera and the launcher have scrolled to x 60.
        Assert.Equal(60f, Find("Main Camera").transform.position.x);
        Assert.Equal(60f, Find("Launcher").transform.position.x);
        Assert.Equal("Walk", Find("RolliCauli").GetComponent<Animator>().state);
    }

    [Fact]
    public void ATriggerFiresOnceForTheWalkerOnlyAndADoorTriggerBurstsTheCabinetThenSendsTheTom()
    {
        EnterLevel(10, "collide Jar Floor", "wait 7", "enter Trigger99 Jar");
        // Trigger99 entered by the jar rather than by QQKitty leaves gameStatus at 5, so the level
        // does not end.
        Assert.Equal(5, GameControl.control.gameStatus);
        Run("enter Trigger11 QQKitty", "enter Trigger11 QQKitty", "wait 0.5");
        // Entering Trigger11 twice logs its activation only once.
        Assert.Single(Host.Log, m => m == "Trigger 11 Activated");
        Assert.False(Find("Cabinet11Door").GetComponent<Rigidbody>().isKinematic);
        Assert.False(Find("Tom11").GetComponent<NavMeshAgent>().enabled);
        Run("wait 0.2");
        // Tom11's NavMeshAgent turns on between 0.5 and 0.7 seconds after the trigger, after the
        // cabinet door has already been freed.
        Assert.True(Find("Tom11").GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void ThePotRattlesUntilTrigger9PopsItsLid()
    {
        EnterLevel(10, "collide Jar Floor", "wait 7");
        GameObject pot = Find("CookingPot");
        float tilt = pot.transform.eulerAngles.y;
        Run("wait 2.1");
        Assert.NotEqual(tilt, pot.transform.eulerAngles.y);
        Run("enter Trigger9 QQKitty", "wait 0.1");
        Assert.False(Find("PotLid").GetComponent<Rigidbody>().isKinematic);
        tilt = pot.transform.eulerAngles.y;
        Run("wait 4");
        // Once the lid pops, the pot's y angle holds still and its sound stops.
        Assert.Equal(tilt, pot.transform.eulerAngles.y);
        Assert.False(pot.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void APomohWalksTheRouteOfItsSetAndAHitKnocksItOutOnce()
    {
        EnterLevel(10, "collide Jar Floor", "wait 7", "enter Trigger4 QQKitty", "wait 2.2");
        MoveToAlt10 pomoh = Find("Pomoh(Clone)").GetComponent<MoveToAlt10>();
        Transform route = Find("RouteFront").transform;
        Assert.Equal(Enumerable.Range(0, 3).Select(route.GetChild), pomoh.points);
        Run("wait 12");
        Assert.Equal(route.GetChild(2).position, pomoh.transform.position);
        // Hitting the same clone twice scores 1000 and counts one hit of type 0, so the second hit
        // on a knocked-out Pomoh adds nothing.
        Run("hit Pomoh(Clone)@1", "hit Pomoh(Clone)@1");
        Assert.Equal(1000, GameControl.control.playerScore);
        Assert.Equal(1, GameControl.control.playerHitType[0]);
    }

    [Theory]
    [InlineData(2, 9000)]
    [InlineData(6, 0)]
    public void TheNoHitBonusLoses3000ForEachHitOfType3DownTo0(int hits, int bonus)
    {
        EnterLevel(10);
        GameControl.control.playerHitType[3] = hits;
        Run("enter Trigger99 QQKitty", "wait 2");
        Assert.Equal(bonus, GameControl.control.playerScore);
    }
}
