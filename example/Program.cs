// the host: does the engine's part that Unity would. It builds the scenes from code, holds the typed input,
// steps frames and prints what a screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Only these names may stand alone on an input line; each is held for that whole line and
    /// released by the next line that leaves it out.
    /// </summary>
    static readonly string[] Buttons = { "Calibrate1", "Prime1", "Calibrate2", "Prime2", "Escape" };
    /// <summary>
    /// Axes are set as NAME=VALUE with the value from -1 to 1; an axis left off a line reads 0.
    /// </summary>
    static readonly string[] Axes = { "MoveH1", "MoveV1", "MoveH2", "MoveV2" };
    /// <summary>
    /// Walls go on this layer, and the bombs' levelMask is built from the same constant.
    /// </summary>
    const int WallLayer = 8;
    static string scene; //the scene on screen

    public static void Main() => Run(Console.In);

    public static void Run(TextReader input) //lines of "SECONDS [NAME[=VALUE] ...]" until the input ends or the game quits
    {
        // Invariant culture makes "0.5" parse with a dot and F2 print one, whatever the machine's
        // locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Boot(Build, "GameScene");
        for (string line; !Application.hasQuit && (line = input.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A line with any unreadable word is skipped whole: no frames run, and the input from
            // the line before stays held.
            if (words.Length == 0 || !float.TryParse(words[0], out float seconds) || seconds < 0 || !Hold(words.Skip(1)))
            {
                Console.WriteLine("cannot read: " + line);
                continue;
            }
            // Frames are the seconds over the 0.02 s step, rounded: "1.1" runs 55 frames, and "0"
            // runs none, though its screen is still printed. A Quit partway through stops the
            // count.
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !Application.hasQuit; i--)
            {
                Engine.Step();
            }
            // Once the game has quit no screen is printed, so the output ends with what the last
            // frames logged.
            if (!Application.hasQuit)
            {
                Print();
            }
        }
    }

    static bool Hold(IEnumerable<string> names) //named buttons held and axes set; all else released
    {
        var held = new HashSet<string>();
        var axes = new Dictionary<string, float>();
        foreach (var parts in names.Select(n => n.Split('=')))
        {
            if (parts.Length == 1 && Buttons.Contains(parts[0]))
            {
                held.Add(parts[0]);
            }
            else if (parts.Length == 2 && Axes.Contains(parts[0]) && float.TryParse(parts[1], out float value) && Math.Abs(value) <= 1)
            {
                // A repeated axis keeps its last value: "MoveH1=0.5 MoveH1=1" sets 1.
                axes[parts[0]] = value;
            }
            else
            {
                return false;
            }
        }
        // The sets are replaced only after every word has passed, so a rejected line changes
        // nothing.
        Input.held = held;
        Input.axes = axes;
        return true;
    }

    static void Print()
    {
        // Only GameScene builds a FadePanel, so the Menu's screens show no fade.
        var fade = GameObject.Find("FadePanel");
        Console.WriteLine($"t={Time.time:F2} {scene}" + (fade ? $" fade={fade.GetComponent<Image>().alpha:F2}" : ""));
        // Active scene objects with an enabled MeshRenderer are listed as name, world position and
        // rotation. Prefabs are never in Engine.objects, so they never show.
        foreach (var obj in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<MeshRenderer>() is { enabled: true }))
        {
            Console.WriteLine($"  {obj.name} {obj.transform.position} {obj.transform.rotation}");
        }
        // Players are listed whether or not their own object is still shown.
        foreach (var p in Engine.objects.Select(o => o.GetComponent<PlayerControls>()).Where(p => p))
        {
            Console.WriteLine($"  {p.tag}: bombs={p.bombCount} range={p.Range} calibrate={p.timeToCalibrate} expanse={p.ExpanseRate} "
                + $"fill={p.CalibrationVis.fillAmount:F2} control={p.ctrlEnabledGlobal}");
        }
    }

    static void Build(string name) //the scenes as they would hold them
    {
        scene = name;
        if (name == "Menu")
        {
            new GameObject("Menu").AddComponent<EscapeToQuit>();
            return;
        }
        for (int x = 0; x <= 8; x++) //a 7 x 7 grid inside walls, with walls on the inner even cells
        {
            for (int z = 0; z <= 8; z++)
            {
                // x % 8 == 0 and z % 8 == 0 put walls on the border rows 0 and 8. Both coordinates
                // even puts a wall on inner cells such as (2, 2), which leaves open every cell
                // with an odd coordinate, such as (1, 1) or (2, 1).
                if (x % 8 == 0 || z % 8 == 0 || x % 2 == 0 && z % 2 == 0)
                {
                    var wall = new GameObject("Wall") { layer = WallLayer };
                    wall.transform.position = new Vector3(x, 0.5f, z);
                    wall.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
                }
            }
        }
        // The second argument makes these prefabs. They stay outside the scene, with no updates or
        // contacts, until Instantiate copies them in.
        var explosion = new GameObject("Explosion", true) { tag = "Explosion" };
        explosion.AddComponent<BoxCollider>().isTrigger = true;
        explosion.AddComponent<MeshRenderer>();
        explosion.AddComponent<DestroySelf>();
        var bomb = new GameObject("Bomb", true);
        bomb.AddComponent<SphereCollider>();
        bomb.AddComponent<MeshRenderer>();
        var bombScript = bomb.AddComponent<Bomb>();
        bombScript.explosionPrefab = explosion;
        // 1 << 8 is 256, so the bombs' raycasts see walls only.
        bombScript.levelMask = 1 << WallLayer;
        bombScript.ExplosionDelay = 0.1f;
        // The particle object is a child of the bomb prefab, so every copied bomb gets its own.
        new GameObject("Primer", true).AddComponent<ParticleSystem>().transform.parent = bomb.transform;
        var gameOver = new GameObject("GameOver").AddComponent<GameOver>();
        gameOver.P1 = Player("P1", 1, bomb);
        gameOver.P2 = Player("P2", 7, bomb);
        // Alpha starts at 0, so GameScene screens begin with fade=0.00.
        new GameObject("FadePanel").AddComponent<Image>().alpha = 0;
        Pickup<Pickup_Range>(1, 5);
        Pickup<Pickup_Count>(3, 5);
        Pickup<Pickup_Calibrate>(5, 3);
        Pickup<Pickup_Prime>(7, 3);
        new GameObject("GameManager").AddComponent<GameManager>();
    }

    static PlayerControls Player(string tag, float corner, GameObject bomb)
    {
        var player = new GameObject(tag) { tag = tag };
        player.transform.position = new Vector3(corner, 0.5f, corner);
        player.AddComponent<CharacterController>();
        player.AddComponent<MeshRenderer>();
        var signal = new GameObject(tag + "Signal") { tag = tag + "Signal" }; //the transition (primer) object
        signal.transform.parent = player.transform;
        // Placing it on the player makes its offset zero, so it stays centred on the player as the
        // player moves.
        signal.transform.position = player.transform.position;
        signal.AddComponent<SphereCollider>().isTrigger = true;
        signal.AddComponent<MeshRenderer>();
        // It starts inactive, so GameObject.Find cannot see it until play turns it on.
        signal.SetActive(false);
        var controls = player.AddComponent<PlayerControls>();
        controls.bombPrefab = bomb;
        controls.bombCount = 2;
        controls.Range = 3;
        controls.timeToCalibrate = 1;
        controls.ExpanseRate = 5;
        controls.MaxTransRadius = 5;
        // The calibration image has its own object with no renderer, so it appears on screen only
        // as the fill value.
        controls.CalibrationVis = new GameObject(tag + "Calibration").AddComponent<Image>();
        return controls;
    }

    static void Pickup<T>(float x, float z) where T : Component, new()
    {
        // The pickup is named after its type, such as Pickup_Range, and that name is what the
        // screen shows.
        var pickup = new GameObject(typeof(T).Name);
        pickup.transform.position = new Vector3(x, 0.75f, z);
        pickup.AddComponent<BoxCollider>().isTrigger = true;
        pickup.AddComponent<MeshRenderer>();
        pickup.AddComponent<Hover>();
        pickup.AddComponent<Spin>();
        pickup.AddComponent<T>();
    }
}
