// the jobs, each played through the host's typed lines on the GameScene it builds
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// These are two lines: Calibrate1 held for 1.1 s, past timeToCalibrate 1, then one frame with
    /// nothing held.
    /// </summary>
    const string PlaceBomb = "1.1 Calibrate1\n0.02"; //P1 calibrates and places a bomb on its cell
    const string Dodge = "0.2 MoveH1=1 MoveV1=1"; //P1 steps off the bomb's lines, still near it
    const string Death = PlaceBomb + "\n0.1 MoveH1=1\n0.02 Prime1\n0.02"; //P1 primes its bomb from the next cell and is blown up

    /// <summary>
    /// Console output is captured while Run plays the lines and is restored afterwards, even if Run
    /// throws. The engine's static state stays as the game left it, and the tests then inspect it.
    /// </summary>
    static string Play(params string[] lines) //the host's output
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Program.Run(new StringReader(string.Join("\n", lines)));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Element 0 holds what was logged before the first screen. Each later element is one screen
    /// followed by whatever the next line's frames logged.
    /// </summary>
    static string[] Screens(params string[] lines) => Play(lines).Split("t="); //one screen a line, after what it logged

    static PlayerControls Player(string tag) => GameObject.Find(tag).GetComponent<PlayerControls>();

    /// <summary>
    /// The text is escaped, so brackets and dots in what match themselves.
    /// </summary>
    static int Count(string text, string what) => Regex.Matches(text, Regex.Escape(what)).Count;

    [Fact]
    public void PlayersMoveByTheirOwnAxes()
    {
        var screen = Play("0.2 MoveH1=1 MoveV1=1");
        // Ten frames at (1, 1) carry P1 2 units along the diagonal, which is 1.41 on each axis.
        // P2, with no input, stays in its corner.
        Assert.Contains("P1 (2.41, 0.50, 2.41)", screen); //diagonal clamped to moveSpeed
        Assert.Contains("P2 (7.00, 0.50, 7.00)", screen);
    }

    [Fact]
    public void HoldingCalibratePlacesABombOnTheRoundedCell()
    {
        // Screen 1 has P1 at x 1.4 after two frames. Screen 2 is halfway through timeToCalibrate
        // 1, and the next line keeps Calibrate1 held. The bomb shows on screen 4 at x 1, the
        // rounded cell.
        var screens = Screens("0.04 MoveH1=1", "0.5 Calibrate1", "0.62 Calibrate1", "0.02");
        Assert.Contains("fill=0.50", screens[2]);
        Assert.Contains("Bomb (1.00, 0.50, 1.00)", screens[4]);
        Assert.Contains("P1: bombs=1", screens[4]);
        var bomb = GameObject.FindGameObjectsWithTag("Bomb").Single().GetComponent<Bomb>();
        Assert.Equal(("P1", 3, "P1Signal"), (bomb.Owner, bomb.Range, bomb.SignalTag));
    }

    [Fact]
    public void CalibrationRules()
    {
        // The lines are a press released after 0.5 s, a bomb at (1, 1), a second try on the same
        // cell, a bomb at (3, 1) after moving 2 units, and a last try with no bombs left.
        var screens = Screens("0.5 Calibrate1", "0.02", PlaceBomb, PlaceBomb, "0.2 MoveH1=1", PlaceBomb, "0.2 MoveH1=1", PlaceBomb);
        Assert.Contains("P1: bombs=2 range=3 calibrate=1 expanse=5 fill=0.00", screens[2]); //released early
        Assert.DoesNotContain("Bomb (", screens[2]);
        Assert.Equal(1, Count(string.Concat(screens), "Invalid placement")); //the cell is taken
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Bomb").Length); //none placed with no bombs left
        Assert.Equal(0, Player("P1").bombCount);
    }

    [Fact]
    public void PickupsBobAndTurn()
    {
        // After 0.3 s the pickup has risen from its built height of 0.75 and has turned about the
        // z axis only.
        Assert.Contains("Pickup_Count (3.00, 0.78, 5.00) (0.00, 0.00, 0.81, 0.59)", Play("0.3"));
    }

    [Fact]
    public void EscapeReloadsTheGameScene()
    {
        var screens = Screens(PlaceBomb, "0.2 MoveH1=1", "0.02 Escape");
        // [^1] is the last screen, and the reload runs at the end of the Escape frame, so that
        // screen already shows the fresh GameScene.
        Assert.Contains("GameScene", screens[^1]);
        Assert.Contains("P1 (1.00, 0.50, 1.00)", screens[^1]);
        Assert.DoesNotContain("Bomb (", screens[^1]);
    }

    [Fact]
    public void PrimerPrimesOwnBombsInsideIt()
    {
        Play(PlaceBomb, "0.2 Prime1");
        var bomb = GameObject.FindGameObjectsWithTag("Bomb").Single().GetComponent<Bomb>();
        Assert.Equal(5, Player("P1").moveSpeed);
        Assert.Equal(2, GameObject.Find("P1Signal").transform.localScale.x, 3); //TransRadius 1 + 0.2 s at ExpanseRate
        Assert.Equal(bomb, Player("P1").PrimedBombs.Single());
        Assert.Equal(1000, bomb.GetComponentInChildren<ParticleSystem>().emission.rateOverTime);

        // Run boots afresh, so this game starts over from the built scene.
        var screen = Play(PlaceBomb, "0.2 Prime1", "0.7 Prime1 MoveH1=1", "0.02"); //the bomb leaves it, then release
        bomb = GameObject.FindGameObjectsWithTag("Bomb").Single().GetComponent<Bomb>();
        Assert.Equal(0, bomb.GetComponentInChildren<ParticleSystem>().emission.rateOverTime);
        Assert.DoesNotContain("Bomb start detonation", screen);
        Assert.Equal(10, Player("P1").moveSpeed);
        Assert.Null(GameObject.Find("P1Signal"));
    }

    [Fact]
    public void ReleasedPrimerBlastsOutwardUntilAWall()
    {
        // [^5] is the screen after 0.2 Prime1, followed by what the 0.02 line with nothing held
        // logged, so the detonation comes on the frame the primer is released.
        var screens = Screens(PlaceBomb, Dodge, "0.2 Prime1", "0.02", "0.1", "0.4", "0.1");
        Assert.Contains("Bomb start detonation", screens[^5]);
        Assert.Contains("P1: bombs=2", screens[^4]); //bomb handed back
        Assert.DoesNotContain("Bomb (", screens[^4]);
        foreach (var cell in new[] { "(1.00, 0.50, 1.00)", "(2.00, 0.50, 1.00)", "(1.00, 0.50, 2.00)" })
        {
            Assert.Contains("Explosion " + cell, screens[^4]);
        }
        Assert.Equal(3, Count(screens[^4], "Explosion")); //the walls at (0, 1) and (1, 0) stop two directions
        // 0.1 s later the blast has spread one cell further along both open lines.
        Assert.Equal(5, Count(screens[^3], "Explosion"));
        Assert.Contains("Explosion (3.00, 0.50, 1.00)", screens[^3]);
        Assert.Contains("Explosion (1.00, 0.50, 3.00)", screens[^3]);
        Assert.Equal(2, Count(screens[^2], "Explosion")); //each lasts 0.5 s
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bomb"));
        Assert.Equal(0, Count(screens[^1], "Explosion"));
    }

    [Fact]
    public void ExplosionSetsOffAnotherBomb()
    {
        //only the bomb under P1 is primed; its blast reaches the first one two cells away
        var output = Play(PlaceBomb, "0.2 MoveH1=1", PlaceBomb, "0.2 Prime1", "0.02", "0.2");
        Assert.Equal(2, Count(output, "Bomb start detonation"));
    }

    [Fact]
    public void ExplosionKillsThePlayerItReaches()
    {
        // P2 still obeys its axis after P1's death: 0.1 s at -1 takes it from x 7 to 6.
        var screens = Screens(Death, "0.1 MoveH2=-1");
        Assert.Contains("P1: bombs=2 range=3 calibrate=1 expanse=5 fill=0.00 control=False", screens[^1]);
        Assert.DoesNotContain("P1 (", screens[^1]);
        Assert.False(GameObject.Find("P1").GetComponent<CharacterController>().enabled);
        Assert.Contains("P2 (6.00, 0.50, 7.00)", screens[^1]);
    }

    [Fact]
    public void PickupsGiveTheirEffectAndRespawn()
    {
        // 0.4 s takes P1 up onto Pickup_Range at (1, 5) and P2 down onto Pickup_Prime at (7, 3).
        // The next line moves them sideways onto Pickup_Count at (3, 5) and Pickup_Calibrate at
        // (5, 3), where they stay while the pickups respawn.
        var screens = Screens("0.4 MoveV1=1 MoveV2=-1", "0.2 MoveH1=1 MoveH2=-1", "10", "31");
        Assert.Contains("P1: bombs=2 range=5", screens[1]);
        Assert.Contains("P2: bombs=2 range=3 calibrate=1 expanse=10", screens[1]);
        Assert.DoesNotContain("Pickup_Range", screens[1]);
        Assert.Contains("P1: bombs=3 range=5", screens[2]);
        Assert.Contains("P2: bombs=2 range=3 calibrate=0.75 expanse=10", screens[2]);
        Assert.Contains("Pickup_Range", screens[3]); //back after RespawnTime
        Assert.Contains("P2: bombs=2 range=3 calibrate=0.25 expanse=10", screens[4]); //picked up 4 times, capped at 0.25
    }

    [Fact]
    public void DeathFadesToTheMenu()
    {
        var screens = Screens(Death, "0.02", "0.22", "0.04");
        // [1..^3] skips element 0 and the last three screens, which are at 1.28, 1.50 and 1.54 s.
        Assert.All(screens[1..^3], s => Assert.Contains("GameScene fade=0.00", s));
        // The Death lines end at 1.26 s with fade 0, and one frame later alpha is already 1, since
        // the stub's CrossFadeAlpha sets it at once.
        Assert.Contains("1.28 GameScene fade=1.00", screens[^3]);
        Assert.Contains("1.50 GameScene fade=1.00", screens[^2]);
        // Between 1.50 and 1.54 s the GameScene gave way to the Menu, which has no fade panel.
        Assert.Contains("1.54 Menu", screens[^1]);
    }

    [Fact]
    public void EscapeInTheMenuQuits()
    {
        var output = Play(Death, "0.3", "0.02 Escape", "1");
        // The Death lines end at 1.26 s, so the Menu is up by 1.56 s. Escape there quits, no
        // screen follows, and the last line "1" is never read.
        Assert.EndsWith("Menu\nGame has quit\n", output);
        Assert.True(Application.hasQuit);
    }
}
