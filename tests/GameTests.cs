/*
 * Drives the game's scenes through Program.Run with typed lines and checks scene objects, their
 * components and the text written to the console. Each line starts with a count, followed by input
 * tokens such as Horizontal1=1, Joystick1Button4 or mouse=x,z. Tests load a scene, run lines, then
 * assert on positions, HP, text and activity flags. Console output is captured in said, so sound
 * cues ("♪ Name") and scene changes ("scene Name") can be checked in order with EndsWith and
 * Contains. All helpers share the static engine state, which is why parallel runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of the game, run in the example's scenes by typed pad lines.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts with an empty log.
    /// </summary>
    readonly StringWriter said = new StringWriter();

    /// <summary>
    /// Scenes.Register runs once for the class, before the first instance is built, not once per
    /// test.
    /// </summary>
    static GameTests()
    {
        Scenes.Register();
    }

    public GameTests()
    {
        Console.SetOut(said);
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // One engine frame follows every load, so each test starts after that frame rather than
        // straight after LoadScene.
        Engine.Frame();
    }

    static void StartMatch()
    {
        Load("Main");
        // By the countdown test the match starts by count 190, so 200 idle counts leave the match
        // under way.
        Run("200");
    }

    static void Run(string line)
    {
        // Fails the test at once if Program.Run returns false for the line.
        Assert.True(Program.Run(line));
    }

    static GameObject Object(string name)
    {
        // First throws if no object has the name, and takes the first one if several do.
        return Engine.Objects.First(o => o.name == name);
    }

    static T Find<T>(string name)
    {
        return Object(name).GetComponent<T>();
    }

    /// <summary>
    /// Only x and z are compared, each within 0.1; height is ignored.
    /// </summary>
    static void AssertAt(float x, float z, string name)
    {
        Vector3 position = Object(name).transform.position;
        Assert.Equal(x, position.x, 0.1f);
        Assert.Equal(z, position.z, 0.1f);
    }

    [Fact]
    public void TitleButtonZeroPlaysAndTwoOpensTheInstructions()
    {
        Load("Title");
        // Pad 1's button 1 does nothing on the title: only the scene line from loading is in the
        // log.
        Run("1 Joystick1Button1");
        Assert.Equal("scene Title\n", said.ToString());
        Run("1 Joystick2Button2");
        Assert.EndsWith("♪ Decide\nscene Description\n", said.ToString());
        Load("Title");
        Run("1 Joystick2Button0");
        Assert.EndsWith("♪ Decide\nscene Main\n♪ BgmIntro\n", said.ToString());
    }

    [Fact]
    public void InstructionsShowTheirPageAndPadOneGoesBack()
    {
        Load("Description");
        // Pad 2's button 0 neither turns nor leaves the page: Page0 stays the only page shown and
        // no sound plays.
        Run("1 Joystick2Button0");
        Assert.True(Object("Page0").activeSelf);
        Assert.False(Object("Page1").activeSelf || Object("Page2").activeSelf);
        Assert.Equal("scene Description\n", said.ToString());
        Run("5 Joystick1Button0");
        Assert.EndsWith("♪ Decide\nscene Title\n", said.ToString());
    }

    [Fact]
    public void CountDownStartsTheMatchAndHides()
    {
        Load("Main");
        Text count = Find<Text>("CountDown");
        // Counts add up: after 1 the text is 3, after 150 it is 1, and by 190 the match has
        // started; the held input before that leaves the sage at -20.
        Run("1 Horizontal1=1");
        Assert.Equal("3", count.text);
        Run("149 Horizontal1=1");
        Assert.Equal("1", count.text);
        Assert.False(Find<GameMaster>("GameMaster").IsGameStart);
        Run("40");
        Assert.Equal("スタート", count.text);
        Assert.True(Find<GameMaster>("GameMaster").IsGameStart);
        AssertAt(-20, 0, "Wiseman1");
        // By count 251 the countdown is hidden and the same input now moves the sage.
        Run("61 Horizontal1=1");
        Assert.False(Object("CountDown").activeSelf);
        Assert.True(Object("Wiseman1").transform.position.x > -10);
    }

    [Fact]
    public void TimerPlaysTheMusicAndCountsDownOnceTheMatchStarts()
    {
        Load("Main");
        Text time = Find<Text>("Timer");
        // Cumulative counts: 150 gives 60 with intro then main music, 250 gives 59, 2030 gives 30
        // with fast music, and 3860 gives 0 with ending music and EndText.
        Run("150");
        Assert.Equal("60", time.text);
        Assert.Contains("♪ BgmIntro\n♪ BgmMain\n", said.ToString());
        Run("100");
        Assert.Equal("59", time.text);
        Run("1780");
        Assert.Equal("30", time.text);
        Assert.EndsWith("♪ BgmFast\n", said.ToString());
        Run("1830");
        Assert.Equal("0", time.text);
        Assert.EndsWith("♪ BgmEnding\n", said.ToString());
        Assert.True(Object("EndText").activeSelf);
    }

    /// <summary>Team 2 loses a warrior and half its tower's HP, then the clock runs out.</summary>
    static void EndMatch()
    {
        Load("Main");
        // With PassTime set to 1, 250 counts are enough for EndText to show, against 3860 in the
        // timer test.
        Find<Timer>("Timer").PassTime = 1;
        Find<Warrior>("Warrior2Up0").Damage(1000);
        Find<Tower>("Tower2").Damage(500);
        Run("250");
    }

    [Fact]
    public void MatchEndStopsEveryoneCountsJudgesAndShowsTheResult()
    {
        EndMatch();
        GameMaster master = Find<GameMaster>("GameMaster");
        Assert.False(Find<Wiseman>("Wiseman1").enabled || Find<Wiseman>("Wiseman2").enabled);
        Assert.All(UnityEngine.Object.FindObjectsOfType<Warrior>(), warrior => Assert.True(warrior.IsEnd));
        Assert.True(Object("EndText").activeSelf);
        // Team 2 has one warrior fewer and each side keeps one tower, so Tower2's 500 damage
        // decides for team 1 on remaining tower HP.
        Assert.Equal((6, 5, 1, 1, 1), (master.WarriorNum1, master.WarriorNum2, master.TowerNum1, master.TowerNum2, master.Winner));
        Assert.False(Object("Result").activeSelf);
        // After the end, input moves neither the sage nor a warrior, and the mouse click sends no
        // squad.
        Run("30 Horizontal1=1 Mouse0 mouse=0,0");
        AssertAt(-20, 0, "Wiseman1");
        AssertAt(-14, 8, "Warrior1Up0");
        // The result panel comes later than EndText, within 100 more counts.
        Run("100");
        Assert.True(Object("Result").activeSelf);
        string[] shown = { "WarriorNumText1", "WarriorNumText2", "TowerNumText1", "TowerNumText2" };
        Assert.Equal(new[] { "6", "5", "1", "1" }, shown.Select(name => Find<Text>(name).text));
        Assert.Equal("player1Win", Find<Image>("player1Image").sprite.name);
        Assert.Equal("player2Lose", Find<Image>("player2Image").sprite.name);
    }

    [Fact]
    public void AnyKeyOnTheResultGoesBackToTheTitle()
    {
        EndMatch();
        // A key right at the end is ignored; 130 counts later the same key loads the title.
        Run("1 Joystick2Button3");
        Assert.DoesNotContain("scene Title", said.ToString());
        Run("130");
        Run("1 Joystick2Button3");
        Assert.EndsWith("scene Title\n", said.ToString());
    }

    [Fact]
    public void JudgementWeighsTowersThenTowerHpElseDraws()
    {
        Load("Main");
        GameMaster master = Find<GameMaster>("GameMaster");
        master.TowerNum1 = 2;
        master.TowerNum2 = 1;
        master.TowerRestHP1 = 100;
        master.TowerRestHP2 = 900;
        // Trace: 2 towers against 1 wins for team 1 despite 100 HP against 900; with 1 each, team
        // 2's higher HP wins; with HP equal too, 0 means a draw.
        Assert.Equal(1, master.Judgement());
        master.TowerNum1 = 1;
        Assert.Equal(2, master.Judgement());
        master.TowerRestHP1 = 900;
        Assert.Equal(0, master.Judgement());
    }

    [Fact]
    public void SageWalksFacesHisWayAndDashesWhileStaminaLasts()
    {
        StartMatch();
        Transform sage = Object("Wiseman1").transform;
        // 31 counts up move the sage 7.5 along z; 31 counts down with button 4 held move him 12.25
        // back, and stamina falls to 0.85.
        Run("31 Vertical1=1");
        AssertAt(-20, 7.5f, "Wiseman1");
        Assert.Equal(1, sage.forward.z, 2);
        Run("31 Vertical1=-1 Joystick1Button4");
        AssertAt(-20, -4.75f, "Wiseman1");
        Assert.Equal(-1, sage.forward.z, 2);
        Assert.Equal(0.85f, Find<Slider>("StaminaSlider1").value, 2);
    }

    [Fact]
    public void EmptyStaminaLocksDashingUntilItIsBackAboveSixty()
    {
        StartMatch();
        // 240 counts of dashing empty the stamina; afterwards a held dash gives only the walking
        // 7.5 per 31 counts, and after 150 quiet counts it gives 12.5 again.
        Run("240 Horizontal1=1 Joystick1Button4");
        Run("1");
        float x = Object("Wiseman1").transform.position.x;
        Run("31 Horizontal1=-1 Joystick1Button4");
        Assert.Equal(x - 7.5f, Object("Wiseman1").transform.position.x, 0.1f);
        Run("150");
        x = Object("Wiseman1").transform.position.x;
        Run("31 Horizontal1=1 Joystick1Button4");
        Assert.Equal(x + 12.5f, Object("Wiseman1").transform.position.x, 0.1f);
    }

    [Fact]
    public void ReleasedPointerSendsItsSquadThere()
    {
        StartMatch();
        // While button 2 is held the sage stays put and the input moves Pointer1Left; after
        // release the Left squad goes to 0.5 beyond the pointer on z, and the Up squad is
        // untouched.
        Run("21 Joystick1Button2 Vertical1=-1");
        AssertAt(-20, 0, "Wiseman1");
        AssertAt(-14, -10, "Pointer1Left");
        Run("1");
        Run("200");
        AssertAt(-14, -10.5f, "Warrior1Left0");
        AssertAt(-14, -10.5f, "Warrior1Left1");
        AssertAt(-14, 8, "Warrior1Up0");
    }

    [Fact]
    public void HealZoneHealsOwnWoundedWarriorsAndTheOwnTowerHeStandsIn()
    {
        StartMatch();
        Warrior own = Find<Warrior>("Warrior1Left0");
        Warrior enemy = Find<Warrior>("Warrior2Left0");
        // The enemy is placed near the sage too, so its unchanged 50 shows the zone skips the
        // other team.
        enemy.transform.position = new Vector3(-16, 0, -3);
        own.HitPoint = 50;
        enemy.HitPoint = 50;
        Run("30 Joystick1Button5");
        Assert.True(Object("HealZone1").activeInHierarchy);
        Assert.InRange(own.HitPoint, 60, 100);
        Assert.Equal(50, enemy.HitPoint);
        // One count without button 5 closes the zone.
        Run("1");
        Assert.False(Object("HealZone1").activeInHierarchy);
        Tower tower = Find<Tower>("Tower1");
        tower.HitPoint = 50;
        // From here the tower gains about 5 to 15 HP in 30 counts, standing on it gains about 20
        // to 40, and holding the button 120 more counts still closes the zone.
        Object("Wiseman1").transform.position = new Vector3(-4, 0, -16);
        Run("30 Joystick1Button5");
        Assert.InRange(tower.HitPoint, 55, 65);
        tower.HitPoint = 500;
        Object("Wiseman1").transform.position = tower.transform.position;
        Run("30 Joystick1Button5");
        Assert.InRange(tower.HitPoint, 520, 540);
        Run("120 Joystick1Button5");
        Assert.False(Object("HealZone1").activeInHierarchy);
    }

    [Fact]
    public void AttackWindowKnocksTheTouchedRivalBackStunsAndBlinksHim()
    {
        StartMatch();
        Transform rival = Object("Wiseman2").transform;
        CapsuleCollider body = Find<CapsuleCollider>("Wiseman2");
        rival.position = new Vector3(-15, 0, 0);
        // After the first attack and 70 idle counts, 20 counts walking toward the rival without
        // attacking leave his collider enabled.
        Run("1 Joystick1Button0");
        Run("70");
        Run("20 Horizontal1=1");
        Assert.True(body.enabled);
        Run("20 Horizontal1=-1");
        Run("1 Joystick1Button0");
        // Steps one count at a time until the hit disables the rival's collider.
        while (body.enabled)
        {
            Run("1 Horizontal1=1");
        }
        Assert.Equal(-1, rival.forward.x, 2);
        Assert.False(Find<SkinnedMeshRenderer>("Wiseman2").enabled);
        // Over 70 counts the rival ends 6.8 further along x, facing the attacker and hidden.
        Run("70 Joystick2Button3 Vertical2=1");
        Assert.Equal(-15 + 6.8f, rival.position.x, 0);
        AssertAt(14, 8, "Pointer2Up");
        float x = rival.position.x;
        // For the next 40 counts his own input cannot move him; in the 40 after that it can, while
        // his collider stays off until 50 more counts pass.
        Run("40 Horizontal2=1");
        Assert.Equal(x, rival.position.x, 1);
        Run("40 Horizontal2=1");
        Assert.True(rival.position.x > x + 2);
        Assert.False(body.enabled);
        Run("50");
        Assert.True(body.enabled);
        Assert.True(Find<SkinnedMeshRenderer>("Wiseman2").enabled);
    }

    [Fact]
    public void SageRevivesOnlyHisOwnDeadWarrior()
    {
        StartMatch();
        Warrior own = Find<Warrior>("Warrior1Left0");
        Warrior enemy = Find<Warrior>("Warrior2Left0");
        enemy.transform.position = new Vector3(-14, 0, -1);
        // Both die; 21 counts of the sage walking right bring back only the team 1 warrior, at
        // full HP, visible and at (-14, 0), while the enemy one unit away stays dead.
        own.Damage(1000);
        enemy.Damage(1000);
        Run("21 Horizontal1=1");
        Assert.False(own.IsDeath);
        Assert.Equal(100, own.HitPoint);
        Assert.True(Find<MeshRenderer>("Warrior1Left0").enabled);
        AssertAt(-14, 0, "Warrior1Left0");
        Assert.True(enemy.IsDeath);
    }

    [Fact]
    public void TouchingEnemyWarriorsHitEachIntervalUntilOneDies()
    {
        StartMatch();
        Warrior first = Find<Warrior>("Warrior1Up0");
        Warrior second = Find<Warrior>("Warrior2Up0");
        // Half a unit apart: the first count costs each 20 HP, the next 59 cost nothing, and by
        // count 250 the enemy is dead at 0 while the first has 20.
        second.transform.position = new Vector3(-13.5f, 0, 8);
        Run("1");
        Assert.Equal((80, 80), (first.HitPoint, second.HitPoint));
        Run("59");
        Assert.Equal((80, 80), (first.HitPoint, second.HitPoint));
        Run("190");
        Assert.Equal((20, 0), (first.HitPoint, second.HitPoint));
        Assert.True(second.IsDeath);
        Assert.False(Find<MeshRenderer>("Warrior2Up0").enabled);
        // A team 2 click at (5, 5) sends only Warrior2Up1 there; the dead Warrior2Up0 stays where
        // it fell, and the first takes no further hits.
        Run("1 Mouse1 mouse=5,5");
        Run("300");
        AssertAt(-13.5f, 8, "Warrior2Up0");
        AssertAt(5, 5, "Warrior2Up1");
        Assert.Equal(20, first.HitPoint);
    }

    [Fact]
    public void WarriorLosesTheHitLessDefAtLeastOneAndDiesAtZero()
    {
        StartMatch();
        Warrior shield = Find<Warrior>("Warrior1Left0");
        // The figures fit a defence of 20: 15 still costs 1, 60 costs 40, and 79 costs 59,
        // reaching 0 and death; Respawn restores 100.
        shield.Damage(15);
        Assert.Equal(99, shield.HitPoint);
        shield.Damage(60);
        Assert.Equal(59, shield.HitPoint);
        shield.Damage(79);
        Assert.Equal((0, true), (shield.HitPoint, shield.IsDeath));
        shield.Respawn();
        Assert.Equal((100, false), (shield.HitPoint, shield.IsDeath));
    }

    [Fact]
    public void TowerShowsAFlowerPerHundredHpAndChangesTeamWhenItRunsOut()
    {
        StartMatch();
        Tower tower = Find<Tower>("Tower2");
        // What remains after 750 shows three flowers; after 240 more and with a team 1 warrior on
        // it, the tower turns to team 1 at 1000 HP, plays ChangeFlower, and its ten Flower1
        // flowers remain after 120 counts.
        tower.Damage(750);
        Run("1");
        Assert.Equal(3, tower.Flowers.Count(flower => flower.activeSelf));
        tower.Damage(240);
        Object("Warrior1Up0").transform.position = tower.transform.position;
        Run("1");
        Assert.EndsWith("♪ ChangeFlower\n", said.ToString());
        Assert.Equal((1, 1000), (tower.TeamId, tower.HitPoint));
        Assert.All(tower.Flowers, flower => Assert.Equal("Flower1", flower.GetComponent<MeshRenderer>().material.name));
        Run("120");
        Assert.Equal(1000, tower.HitPoint);
        Assert.Equal(10, tower.Flowers.Count(flower => flower.activeSelf));
    }

    [Fact]
    public void MouseButtonsSendEachTeamsSquadToThePointUnderIt()
    {
        Load("Main");
        // Mouse 0 sends team 1 and mouse 1 sends team 2 to the clicked point; a later click at
        // (200, 0) leaves team 1's target at (3, -8).
        Run("1 Mouse0 mouse=3,-8");
        Run("1 Mouse1 mouse=5,5");
        Run("400");
        AssertAt(3, -8, "Warrior1Up0");
        AssertAt(5, 5, "Warrior2Up0");
        Run("1 Mouse0 mouse=200,0");
        Run("400");
        AssertAt(3, -8, "Warrior1Up1");
    }
}
