// The game's start, doing the host's part that Unity does: it builds the two scenes that the game
// loads by name from the game's own components, plays typed input a frame at a time and prints
// what the screen shows. Art is a blank placeholder: objects with no mesh.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// The player's layer. Monsters build their playerMask from it as 1 &lt;&lt; 8 = 256, so their
    /// sphere checks match colliders on this layer, and only the player is put on it here.
    /// </summary>
    const int PlayerLayer = 8;
    // The ground where the player starts and the shelter stands.
    static readonly Vector3 start = new Vector3(32, 3.2f, 20);
    /// <summary>
    /// Keys held during the previous Play line. Play compares the new line with them so that it can
    /// put a release frame between two lines that hold the same key.
    /// </summary>
    static string[] lastHeld = new string[0];

    /// <summary>
    /// Loads the menu and runs a first frame before the first screen is printed. After that it
    /// plays each input line and prints the screen, and it stops at the end of input or once the
    /// game asks to quit.
    /// </summary>
    static void Main()
    {
        Register();
        SceneManager.LoadScene("GameMenu");
        Engine.Frame();
        Console.WriteLine(Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Play(line);
            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// Ties each scene name to the method that builds that scene's objects. Main loads GameMenu
    /// through this name.
    /// </summary>
    public static void Register()
    {
        SceneManager.Add("GameMenu", GameMenu);
        SceneManager.Add("SampleScene", SampleScene);
    }

    /// <summary>
    /// A prefab is not added to the running scene, so it neither updates nor shows up in searches.
    /// A hidden object also hides all its children, since activeInHierarchy checks every parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool shown = true, bool prefab = false)
    {
        var o = new GameObject(name, prefab);
        o.transform.parent = parent?.transform;
        o.SetActive(shown);
        return o;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The button shares its object with a Text label, which Screen relies on when it prints a
    /// button's text. The given actions go into its onClick in the order passed.
    /// </summary>
    static Button MakeButton(string name, GameObject parent, string text, params Action[] calls)
    {
        var button = Label(name, parent, text).gameObject.AddComponent<Button>();
        button.onClick.AddRange(calls);
        return button;
    }

    static void GameMenu()
    {
        // Menu objects hang under an object named Canvas, which is what Screen looks for when it
        // lists what is shown.
        var canvas = Make("Canvas");
        var manager = canvas.AddComponent<Manager>();
        MakeButton("Start", canvas, "Start", manager.StartGame);
        MakeButton("Leaderboard", canvas, "Leaderboard", manager.OpenLeaderBoard);
        MakeButton("Exit", canvas, "Exit", manager.Exit);
        // The high score panel starts hidden, so neither it nor its labels are printed until
        // something shows it.
        manager.MenuHighScore = Make("MenuHighScore", canvas, shown: false);
        Label("Title", manager.MenuHighScore, "Best kills");
        manager.TextHighScore = Label("TextHighScore", manager.MenuHighScore);
    }

    static void SampleScene()
    {
        // The terrain comes first, so that its heights exist before anything else starts.
        var land = Make("Terrain");
        land.tag = "Terrain";
        var terrain = land.AddComponent<Terrain>();
        var map = land.AddComponent<MapGeneretor>();
        map.trees = new[] { Make("Tree", prefab: true) };
        map.Tree = 40;
        map.Grasses = new[] { Make("Grass", prefab: true), Make("Flowers", prefab: true) };
        map.Grass = new[] { 60, 20 };
        map.Stones = new[] { Make("Stone", prefab: true) };
        map.Stone = 15;

        // Trail and bullet are prefabs, kept out of the scene, so only their clones fly and
        // collide.
        var trail = Make("BulletTrail", prefab: true);
        trail.AddComponent<ParticleBullet>();
        var bullet = Make("Bullet", prefab: true);
        bullet.AddComponent<Bullet>().BloodEffect = Make("BloodEffect", prefab: true);
        // With a Rigidbody and a solid 0.1 m sphere, a bullet that touches a solid collider such
        // as a monster's brings OnCollisionEnter to both sides rather than a trigger message.
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<Collider>().radius = 0.1f;

        var player = Make("Player");
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.transform.position = start;
        // The controller is also the player's collider, a sphere with the default 0.5 m radius.
        player.AddComponent<CharacterController>();
        var movement = player.AddComponent<Movement>();
        var eye = Make("Camera", player);
        // The camera is a child of the player, 0.3 above its centre, so it moves and turns with
        // it.
        eye.transform.localPosition = new Vector3(0, 0.3f, 0);
        movement.playerCamera = eye.AddComponent<Camera>();
        var gun = player.AddComponent<Gun>();
        gun.bulletSpeed = 50;
        gun.bullet = bullet;
        gun.BulletEffect = trail;
        gun.GunObj1 = Make("Pistol", eye);
        gun.GunObj1.AddComponent<Animator>();
        gun.GunObj2 = Make("Rifle", eye, shown: false);
        gun.GunObj2.AddComponent<Animator>();
        // In front of the player's body, so that bullets leave it without touching it.
        gun.GunPoint = Make("GunPoint", eye).transform;
        // Worked example with no rotation: the point is 0.2 up and 1 forward of the player's
        // centre, about 1.02 away. That is more than the 0.6 (0.5 + 0.1) at which the player's and
        // a bullet's spheres would overlap.
        gun.GunPoint.localPosition = new Vector3(0, -0.1f, 1);
        var stats = player.AddComponent<HpAmmo>();

        var canvas = Make("Canvas");
        canvas.tag = "UI";
        var ui = canvas.AddComponent<UI>();
        ui.Bullet = bullet;
        stats.ammoText = Label("Ammo", canvas);
        stats.lifeText = Label("Hp", canvas);
        stats.killsText = Label("Kills", canvas);
        stats.goldText = Label("Gold", canvas);
        // The four flask names share their index with flasksQuant, flasksPrice, flaskQuantText and
        // FlasksBtn, so index 2 is the Damage flask in each of them.
        string[] flasks = { "Heal", "Speed", "Damage", "Gold" };
        stats.flasksQuant = new float[] { 1, 1, 1, 1 };
        stats.flasksPrice = new float[] { 50, 75, 100, 150 };
        stats.flaskQuantText = flasks.Select(f => Label(f + "Flask", canvas)).ToArray();
        // Each flask's button object is its count label's object, not a separate one.
        stats.FlasksBtn = stats.flaskQuantText.Select(t => t.gameObject).ToArray();
        // Heal gets no timer, so ui.Flasks[0] is the Speed timer, one index below that flask's
        // index in the other arrays.
        ui.Flasks = flasks.Skip(1).Select(f => Make(f + "Timer", canvas, shown: false)).ToArray();
        foreach (var timer in ui.Flasks)
            timer.AddComponent<Slider>();

        ui.Shop = Make("Shop", canvas, shown: false);
        MakeButton("Utilities", ui.Shop, "Utilities", ui.OpenMenuUtility);
        MakeButton("Flasks", ui.Shop, "Flasks", ui.OpenMenuFlasks);
        MakeButton("Guns", ui.Shop, "Guns", ui.OpenMenuGuns);
        ui.MenuUtilities = Make("MenuUtilities", ui.Shop);
        MakeButton("BuyAmmo", ui.MenuUtilities, "10 ammo 20$", () => stats.BuyAmmo(20));
        MakeButton("BuyHp", ui.MenuUtilities, "2 hp 30$", () => stats.BuyHp(30));
        MakeButton("BuyMaxHp", ui.MenuUtilities, "2 max hp 100$", () => stats.BuyMaxHp(100));
        ui.MenuFlasks = Make("MenuFlasks", ui.Shop, shown: false);
        for (int i = 0; i < 4; i++)
        {
            // A copy for each pass, so each button's lambda keeps its own index. Capturing i
            // itself would leave every button with 4, past the end of the arrays.
            int flask = i;
            // The price prints as a float without decimals when whole, so 50 shows as "50$".
            MakeButton("Buy" + flasks[i] + "Flask", ui.MenuFlasks, $"{flasks[i]} flask {stats.flasksPrice[i]}$", () => stats.BuyFlask(flask));
        }
        ui.MenuGuns = Make("MenuGuns", ui.Shop, shown: false);
        var gun2 = MakeButton("BuyGun2", ui.MenuGuns, "Gun 2 400$", () => stats.BuyGun2(400));
        // Added after the purchase action on the same button.
        gun2.onClick.Add(() => ui.Disable(gun2));

        ui.EscapeMenu = Make("EscapeMenu", canvas, shown: false);
        MakeButton("Resume", ui.EscapeMenu, "Resume", ui.OpenEscapeMenu);
        MakeButton("MainMenu", ui.EscapeMenu, "Main menu", ui.GoToMainMenu);
        MakeButton("Exit", ui.EscapeMenu, "Exit", ui.Exit);
        ui.DieScreenMenu = Make("DieScreen", canvas, shown: false);
        ui.KillsText = Label("KillsText", ui.DieScreenMenu);
        MakeButton("Respawn", ui.DieScreenMenu, "Respawn", ui.ReSpawn);
        MakeButton("MainMenu", ui.DieScreenMenu, "Main menu", ui.GoToMainMenu);

        var shelter = Make("Shelter");
        shelter.transform.position = start;
        var walls = shelter.AddComponent<Collider>();
        // A trigger sphere of 6 m around the start point. The player, 0.5 m in radius, overlaps it
        // while within 6.5 m of its centre, so it starts inside.
        walls.isTrigger = true;
        walls.radius = 6;
        shelter.AddComponent<ShlterCheck>().UI = canvas;

        var ammo = Pickup("AmmoPickup", "Ammo");
        var heal = Pickup("HpPickup", "Hp");
        var spawner = Make("Spawner");
        spawner.tag = "Respawn";
        var spawning = spawner.AddComponent<SpawnerWithRange>();
        spawning.terrain = terrain;
        spawning.enemy = new[] { Monster("Zombie", 10, 1, 3.5f, ammo, heal), Monster("Brute", 20, 2, 2.5f, ammo, heal) };
        spawning.maxEnemySpawn = 6;
        spawning.spawnRate = 5;
        spawning.minDistanceToSpawn = 10;
        spawning.maxDistanceToSpawn = 40;
    }

    static GameObject Monster(string name, float hp, float damage, float speed, GameObject ammo, GameObject heal)
    {
        var monster = Make(name, prefab: true);
        var hits = monster.AddComponent<HitManager>();
        hits.Hp = hp;
        // drops and dropRates pair by index: ammo goes with 30 and heal with 20.
        hits.drops = new[] { ammo, heal };
        hits.dropRates = new float[] { 30, 20 };
        var brain = monster.AddComponent<EnemyDetector>();
        brain.anim = monster.AddComponent<Animator>();
        brain.playerMask = 1 << PlayerLayer;
        brain.Damage = damage;
        monster.AddComponent<NavMeshAgent>().speed = speed;
        // A solid 1 m sphere. Bullets that reach it bring collision messages, while pickups, being
        // triggers, bring trigger messages.
        monster.AddComponent<Collider>().radius = 1;
        return monster;
    }

    static GameObject Pickup(string name, string type)
    {
        var pickup = Make(name, prefab: true);
        pickup.AddComponent<ItemPickup>();
        pickup.AddComponent<Type>().type = type;
        // A trigger, so an overlap sends OnTriggerEnter to the behaviours on both sides instead of
        // a collision message.
        pickup.AddComponent<Collider>().isTrigger = true;
        return pickup;
    }

    /// <summary>
    /// One line of input: words held for a frame, "for SECONDS words..." held that long, "wait
    /// SECONDS", or "click NAME" followed by a frame.
    /// </summary>
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        float seconds = 1 / 60f;
        // For example, "click Start" presses the first active button named Start. Hidden buttons
        // are not found, and where names repeat, such as MainMenu, the first active one wins.
        // Clearing the words means one frame follows with nothing held.
        if (words.Count > 1 && words[0] == "click")
        {
            Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == words[1])?.Click();
            words.Clear();
        }
        else if (words.Count > 1 && (words[0] == "for" || words[0] == "wait"))
        {
            // For example, "for 0.5 w" holds w for 30 frames, and "wait 2" runs 120 frames holding
            // nothing. A number that does not parse throws.
            seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
            words = words[0] == "for" ? words.Skip(2).ToList() : new List<string>();
        }
        // A key held on the line before is let go for a frame, so that it counts as a new press.
        if (words.Intersect(lastHeld).Any())
            Engine.Frame();
        foreach (var word in words)
        {
            // A word like MouseX=2.5 sets the axis "Mouse X" to 2.5. Any other word is a key held
            // for every frame of this line.
            var axis = word.Split('=');
            if (axis.Length == 2)
                Input.axes[axis[0].Replace("Mouse", "Mouse ")] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            else
                Input.held.Add(word);
        }
        // Runs at least one frame even when seconds rounds to 0, and stops early once the game
        // asks to quit.
        for (int i = Math.Max(1, (int)MathF.Round(seconds * 60)); i > 0 && !Application.quitRequested; i--)
            Engine.Frame();
        // Held keys and axes last only for this line. The keys are saved to spot a repeated press,
        // then both are cleared.
        lastHeld = Input.held.ToArray();
        Input.held.Clear();
        Input.axes.Clear();
    }

    /// <summary>
    /// The scene, whether it is paused and the cursor locked, each shown panel, text and button,
    /// then where the player stands and looks, and where each monster and pickup lies from there.
    /// </summary>
    public static string Screen()
    {
        var lines = new List<string>
        {
            $"{SceneManager.activeScene}, {(Time.timeScale == 0 ? "paused" : "playing")}, cursor {(Cursor.lockState == CursorLockMode.Locked ? "locked" : "free")}"
        };
        // Only live transforms are listed, so hidden panels and their children are skipped.
        foreach (var t in Object.FindObjectsOfType<Transform>())
        {
            int depth = 1;
            var p = t.parent;
            // Climbs to the nearest ancestor named Canvas, counting levels. A child of the Canvas
            // gets depth 1 and two spaces of indent, and a grandchild gets depth 2 and four.
            for (; p != null && p.gameObject.name != "Canvas"; p = p.parent)
                depth++;
            // Objects with no Canvas above them are left out, including the Canvas itself.
            if (p == null)
                continue;
            var o = t.gameObject;
            var text = o.GetComponent<Text>();
            var button = o.GetComponent<Button>();
            var slider = o.GetComponent<Slider>();
            // A button prints as [name] text, with (off) when it is not interactable. A label
            // prints as name: text, a slider as its value to two decimals, and anything else as
            // just its name.
            lines.Add(new string(' ', 2 * depth) + (button != null ? $"[{o.name}] {text.text}{(button.interactable ? "" : " (off)")}"
                : text != null ? $"{o.name}: {text.text}"
                : slider != null ? $"{o.name}: {slider.value:F2}" : o.name));
        }
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            var eye = player.GetComponent<Movement>().playerCamera.transform;
            var look = eye.forward;
            lines.Add($"player at {player.transform.position}, facing {Yaw(look):F0}°, looking {MathF.Abs(Pitch(look)):F0}° {(look.y < 0 ? "down" : "up")}");
            foreach (var m in Object.FindObjectsOfType<HitManager>())
                lines.Add(From("monster", m, eye));
            foreach (var p in Object.FindObjectsOfType<ItemPickup>())
                lines.Add(From("pickup", p, eye));
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Heading in degrees from +z, turning toward +x. For example, (1, 0, 0) gives 90 and (0, 0,
    /// -1) gives 180.
    /// </summary>
    static float Yaw(Vector3 v) => MathF.Atan2(v.x, v.z) / Mathf.Deg2Rad;
    /// <summary>
    /// Angle above the horizontal, from -90 to 90, positive when y is positive.
    /// </summary>
    static float Pitch(Vector3 v) => MathF.Asin(v.y / v.magnitude) / Mathf.Deg2Rad;

    static string From(string what, Component thing, Transform eye)
    {
        var way = thing.transform.position - eye.position;
        // The turn from the view to the object, brought into -180 to 180. Adding 540 keeps the
        // left side of % non-negative, since each yaw lies within -180 to 180. Worked example: way
        // yaw -170 and view yaw 170 give (-340 + 540) % 360 - 180 = 20, which prints as 20° right.
        float bearing = (Yaw(way) - Yaw(eye.forward) + 540) % 360 - 180;
        // Not wrapped, since both pitches lie between -90 and 90.
        float rise = Pitch(way) - Pitch(eye.forward);
        return $"{what} {thing.gameObject.name}: {way.magnitude:F1} m, {MathF.Abs(bearing):F0}° {(bearing < 0 ? "left" : "right")}, {MathF.Abs(rise):F0}° {(rise < 0 ? "down" : "up")}";
    }
}
