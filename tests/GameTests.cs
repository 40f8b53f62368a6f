/*
 * Drives the game end to end through xunit facts: each test loads a scene by name, then feeds
 * typed input lines to Host.Play or steps Engine.Frame directly, and asserts on components found
 * with Object.FindObjectsOfType and on the text that Host.Screen returns. The helpers all read the
 * one running scene, so Load must come first in every test. Monster raises the spawner's cap and
 * steps frames until a monster exists, then places it relative to the player's facing. PlayerPrefs
 * writes a file that outlives each test, so tests that read saved kills set them first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps one running scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads a scene as the start builds it and plays typed input through the host.</summary>
public class GameTests
{
    /// <summary>
    /// A static constructor runs once, before the class is first used, so registration is not
    /// repeated for each test.
    /// </summary>
    static GameTests() => Host.Register();

    /// <summary>Loads the scene and plays its first frame; SampleScene's spawner sends no monster unless a test asks.</summary>
    static void Load(string scene)
    {
        // Application is static, so an Exit clicked in an earlier test would otherwise leave the
        // flag set.
        Application.quitRequested = false;
        // Called between frames, so the scene is built at once and the next line can find its
        // spawner.
        SceneManager.LoadScene(scene);
        // Zeroing the cap before the first frame keeps the spawner from sending a monster until a
        // test raises it through Monster.
        if (scene == "SampleScene")
            One<SpawnerWithRange>().maxEnemySpawn = 0;
        Host.Play("");
    }

    /// <summary>
    /// Lines play in order, each seeing the state the last one left: "Tab" opens the shop before
    /// "click BuyAmmo" presses a button in it.
    /// </summary>
    static void Play(params string[] lines)
    {
        foreach (var line in lines)
            Host.Play(line);
    }

    /// <summary>
    /// First throws when nothing of type T is found, so a missing component fails the test at that
    /// line.
    /// </summary>
    static T One<T>() => Object.FindObjectsOfType<T>().First();
    static HpAmmo Stats => One<HpAmmo>();
    static Transform Player => Stats.transform;
    /// <summary>
    /// Matches exact names, so spawned copies must be asked for with their "(Clone)" suffix, as
    /// with BloodEffect(Clone).
    /// </summary>
    static bool Shown(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.name == name);

    /// <summary>Waits for the spawner's first monster and stands it that far in front of the player.</summary>
    static HitManager Monster(float ahead)
    {
        var spawner = One<SpawnerWithRange>();
        // Raises the cap from the 0 that Load set, then steps one frame at a time until
        // spawnedEnemy counts a monster.
        spawner.maxEnemySpawn = 1;
        while (spawner.spawnedEnemy == 0)
            Engine.Frame();
        var monster = One<HitManager>();
        // Player.forward is a unit vector, so ahead is a distance in world units at the player's
        // height: Monster(4) stands it 4 units in front.
        monster.transform.position = Player.position + Player.forward * ahead;
        return monster;
    }

    [Fact]
    public void MainMenuStartsShowsBestKillsAndExits()
    {
        // Saved before the menu loads, so the leaderboard reads 7 as the best score.
        PlayerPrefs.SetFloat("Kills", 7);
        Load("GameMenu");
        // The first click shows the high-score panel and the second hides it again.
        Play("click Leaderboard");
        Assert.Contains("TextHighScore: 7", Host.Screen());
        Play("click Leaderboard");
        Assert.False(Shown("MenuHighScore"));
        Play("click Exit");
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
        Play("click Start");
        Assert.Equal("SampleScene", SceneManager.activeScene);
        Assert.Contains("Ammo : 30", Host.Screen());
    }

    [Fact]
    public void IslandIsRaisedFromNoiseAndDressedOnItsSurface()
    {
        Load("SampleScene");
        var terrain = Terrain.activeTerrain;
        Assert.Equal(64f, terrain.terrainData.size.x);
        // Samples 60 points along z = 30, x from 0 to 59, all inside the 64-unit terrain.
        var heights = Enumerable.Range(0, 60).Select(i => terrain.SampleHeight(new Vector3(i, 0, 30))).ToList();
        Assert.True(heights.Max() - heights.Min() > 1f, "the island has hills");
        Assert.True(heights.Max() <= 10f);
        var placed = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name.EndsWith("(Clone)")).ToList();
        // Expects 40 trees, 60 grass, 20 flowers and 15 stones, counted by clone name.
        Assert.Equal(new[] { 40, 60, 20, 15 }, new[] { "Tree", "Grass", "Flowers", "Stone" }.Select(n => placed.Count(t => t.gameObject.name == n + "(Clone)")));
        // Each placed prop sits half a unit above the sampled ground, checked to three decimals.
        Assert.All(placed, t => Assert.Equal(terrain.SampleHeight(t.position) + 0.5f, t.position.y, 3));
    }

    [Fact]
    public void PlayerWalksRunsJumpsAndStandsStillWhilePaused()
    {
        Load("SampleScene");
        var from = Player.position;
        // One second at Vertical=1 moves 6 units; a second with LeftShift adds 10 more, reaching
        // from.z + 16.
        Play("for 1 Vertical=1");
        Assert.Equal(from.z + 6, Player.position.z, 1);
        Play("for 1 Vertical=1 LeftShift");
        Assert.Equal(from.z + 16, Player.position.z, 1);
        float ground = Terrain.activeTerrain.SampleHeight(Player.position) + 0.5f;
        Play("Jump");
        Assert.True(Player.position.y > ground);
        // A second after the jump the player is back on the ground height.
        Play("wait 1");
        Assert.Equal(ground, Player.position.y, 2);
        Play("for 0.5 MouseX=3");
        Assert.Contains("facing 180°", Host.Screen());
        // Escape pauses, so a further second of walking and turning changes neither position nor
        // facing.
        Play("Escape");
        from = Player.position;
        Play("for 1 Vertical=1 MouseX=3");
        Assert.Equal(from, Player.position);
        Assert.Contains("facing 180°", Host.Screen());
    }

    [Fact]
    public void GunSpendsAmmoOutsideTheShelterAtItsRate()
    {
        Load("SampleScene");
        var gun = One<Gun>();
        // In the shelter firing spends nothing; after walking out for 1.5 seconds, a second of
        // Fire1 spends 2 rounds.
        Play("Fire1");
        Assert.Equal(30, Stats.Ammo);
        Play("for 1.5 Vertical=1", "for 1 Fire1");
        Assert.Equal(28, Stats.Ammo);
        var bullet = One<Bullet>();
        // The bullet flies at 50 along z, the starting facing, and starts within a unit of the
        // muzzle effect.
        Assert.Equal(50, bullet.GetComponent<Rigidbody>().velocity.z, 1);
        Assert.True(Vector3.Distance(bullet.transform.position, One<ParticleBullet>().transform.position) < 1);
        // Without the second gun Q leaves GunType unchanged; after BuyGun2 it swaps which gun
        // object is active.
        Play("Q");
        Assert.True(gun.GunType);
        Stats.BuyGun2(400);
        Play("Q");
        Assert.False(gun.GunObj1.activeSelf);
        Assert.True(gun.GunObj2.activeSelf);
        Play("for 1 Fire1");
        // The second gun spends 10 to 12 rounds in a second; the range leaves room for frame
        // boundaries.
        Assert.InRange(Stats.Ammo, 18, 20);
        // A shot in a longer frame flies just as fast.
        Input.held.Add("Fire1");
        // One 0.2-second frame with Fire1 held; bullet speed must stay 50 whatever the frame
        // length.
        Engine.Frame(1 / 5f);
        Input.held.Clear();
        Assert.All(Object.FindObjectsOfType<Bullet>(), b => Assert.Equal(50, b.GetComponent<Rigidbody>().velocity.z, 1));
        // With no ammo firing spends nothing and the shooting animation flag stays off.
        Stats.Ammo = 0;
        Play("Fire1");
        Assert.Equal(0, Stats.Ammo);
        Assert.False(gun.GunObj2.GetComponent<Animator>().GetBool("isShooting"));
    }

    [Fact]
    public void BulletsKillAMonsterForKillsGoldAndItsDrop()
    {
        Load("SampleScene");
        Play("for 1.5 Vertical=1");
        var monster = Monster(4);
        float hp = monster.Hp, gold = Stats.Gold;
        // Rates of 100 and 0 make the ammo pickup the certain drop.
        monster.dropRates = new float[] { 100, 0 };
        var where = monster.transform;
        Play("Fire1", "wait 0.2");
        // One bullet takes 5 hp, the base bullet damage.
        Assert.Equal(hp - 5, monster.Hp);
        Assert.True(Shown("BloodEffect(Clone)"));
        Play("for 2 Fire1");
        Assert.Empty(Object.FindObjectsOfType<HitManager>());
        Assert.Equal(1, Stats.Kills);
        Assert.InRange(Stats.Gold - gold, 1, 4);
        // The kill lowers the spawner's count back to 0.
        Assert.Equal(0, One<SpawnerWithRange>().spawnedEnemy);
        Assert.Single(Object.FindObjectsOfType<ItemPickup>());
        Assert.Contains("Kills : 1", Host.Screen());
        Assert.Contains("pickup AmmoPickup(Clone)", Host.Screen());
    }

    [Fact]
    public void AKilledMonsterDropsOnlyTheItemOfTheBandItsRollFallsIn()
    {
        Load("SampleScene");
        One<SpawnerWithRange>().spawnRate = 0;
        int heals = 0;
        for (int kill = 0; kill < 100; kill++)
        {
            var monster = Monster(20);
            // Three bands that hold every roll from 1 to 99, the middle one healing.
            monster.drops = new[] { monster.drops[0], monster.drops[1], monster.drops[0] };
            // A roll of 45 passes the first band's 30 and lands under 30 + 30 = 60, so the middle
            // heal drop is made; a roll of 75 falls in the third band.
            monster.dropRates = new float[] { 30, 30, 39 };
            int before = Object.FindObjectsOfType<ItemPickup>().Length;
            monster.TakeDamage(monster.Hp);
            var drops = Object.FindObjectsOfType<ItemPickup>();
            // Exactly one new pickup per kill shows that only one band's item drops.
            Assert.Equal(before + 1, drops.Length);
            heals += drops.Last().GetComponent<Type>().type == "Hp" ? 1 : 0;
            // A frame between kills lets the killed monster leave before the next Monster call.
            Engine.Frame();
        }
        // The heal band holds 30 of 99 rolls, about 30 heals in 100 kills; 10 to 50 allows for
        // chance.
        Assert.InRange(heals, 10, 50);
    }

    [Fact]
    public void MonsterChasesInRangeWandersOutsideItAndHitsAtItsRate()
    {
        Load("SampleScene");
        // At 25 units the monster wanders rather than chases.
        var monster = Monster(25);
        var agent = monster.GetComponent<NavMeshAgent>();
        var anim = monster.GetComponent<Animator>();
        Play("wait 0.5");
        // A wandering monster keeps its target until it gets there.
        var target = agent.destination;
        // Steps up to 30 frames or until it is within half a unit of its target.
        for (int frame = 0; frame < 30 && agent.remainingDistance >= 0.5f; frame++)
            Engine.Frame();
        Assert.Equal(target, agent.destination);
        // At 10 units it chases; after a second it walks and is 6 to 8 units away.
        monster.transform.position = Player.position + Player.forward * 10;
        Play("wait 1");
        Assert.True(anim.GetBool("IsWalking"));
        Assert.InRange(Vector3.Distance(monster.transform.position, Player.position), 6, 8);
        // Steps up to 600 frames until the first hit lands; then the agent stops and the attack
        // flag is on.
        for (int frame = 0; frame < 600 && Stats.CurrentHp == 10; frame++)
            Engine.Frame();
        Assert.True(anim.GetBool("IsAttacking"));
        Assert.True(agent.isStopped);
        float hit = 10 - Stats.CurrentHp;
        // No second hit 0.9 seconds later but one after 0.2 more, so hits come between 0.9 and 1.1
        // seconds apart.
        Play("wait 0.9");
        Assert.Equal(10 - hit, Stats.CurrentHp);
        Play("wait 0.2");
        Assert.Equal(10 - 2 * hit, Stats.CurrentHp);
    }

    [Fact]
    public void AMonsterHitTakesItsDamage()
    {
        Load("SampleScene");
        var spawner = One<SpawnerWithRange>();
        var brute = spawner.enemy.First(e => e.name == "Brute");
        // Two brutes make the spawned monster a brute whichever entry is picked.
        spawner.enemy = new[] { brute, brute };
        Assert.Equal(2, Monster(1.5f).GetComponent<EnemyDetector>().Damage);
        // Standing 1.5 units ahead, the brute's 2 damage takes hp from 10 to 8 in one frame.
        Play("");
        Assert.Equal(8, Stats.CurrentHp);
    }

    [Fact]
    public void SpawnerSendsAMonsterEachSpawnRateUpToItsMaximum()
    {
        Load("SampleScene");
        var spawner = One<SpawnerWithRange>();
        spawner.maxEnemySpawn = 2;
        while (spawner.spawnedEnemy == 0)
            Engine.Frame();
        var first = One<HitManager>().transform.position;
        // The first monster spawns on the island, x from 0 to 59, standing on the terrain with no
        // half-unit lift.
        Assert.InRange(first.x, 0, 59);
        Assert.Equal(Terrain.activeTerrain.SampleHeight(first), first.y, 3);
        // No second monster 4.9 seconds after the first; 0.2 seconds more brings it, and 10 more
        // seconds add none past the cap of 2.
        Play("wait 4.9");
        Assert.Equal(1, spawner.spawnedEnemy);
        Play("wait 0.2", "wait 10");
        Assert.Equal(2, spawner.spawnedEnemy);
        Assert.Equal(2, Object.FindObjectsOfType<EnemyDetector>().Length);
    }

    [Fact]
    public void ShopButtonsSellWhatTheySay()
    {
        Load("SampleScene");
        // From 550 gold: 10 ammo for 20, a speed flask for 75 and gun two for 400; the bought
        // gun's button then shows off.
        Play("Tab", "click BuyAmmo", "click Flasks", "click BuySpeedFlask", "click Guns", "click BuyGun2");
        Assert.Equal(40, Stats.Ammo);
        Assert.Equal(2, Stats.flasksQuant[1]);
        Assert.True(One<Gun>().Gun2Buyied);
        Assert.Equal(550 - 20 - 75 - 400, Stats.Gold);
        Assert.Contains("[BuyGun2] Gun 2 400$ (off)", Host.Screen());
    }

    [Fact]
    public void PurchasesNeedTheGoldAndHealthOnlyWhatIsMissing()
    {
        Load("SampleScene");
        // At full hp BuyHp charges nothing; otherwise it charges 15 per point healed: 5 to 7 costs
        // 30, 9 to 10 costs 15.
        Play("Tab", "click BuyHp");
        Assert.Equal(550, Stats.Gold);
        Stats.CurrentHp = 5;
        Play("click BuyHp");
        Assert.Equal(7, Stats.CurrentHp);
        Stats.CurrentHp = 9;
        Play("click BuyHp");
        Assert.Equal(10, Stats.CurrentHp);
        Play("click BuyMaxHp");
        Assert.Equal(12, Stats.MaxHp);
        Assert.Equal(550 - 30 - 15 - 100, Stats.Gold);
        // The first purchase leaves 5 gold; the second and the 20-gold ammo are refused, keeping 5
        // gold and 30 ammo.
        Stats.BuyGun2(400);
        Stats.BuyGun2(400);
        Play("click BuyAmmo");
        Assert.Equal(5, Stats.Gold);
        Assert.Equal(30, Stats.Ammo);
    }

    [Fact]
    public void ShopOpensOnlyInTheShelterAndPausesTheGame()
    {
        Load("SampleScene");
        // The player starts in the shelter; Tab pauses and frees the cursor, and outside the
        // shelter Tab opens no shop.
        Assert.True(One<UI>().InBase);
        Play("Tab");
        Assert.StartsWith("SampleScene, paused, cursor free", Host.Screen());
        Assert.True(Shown("MenuUtilities"));
        Play("click Guns");
        Assert.True(Shown("BuyGun2"));
        Assert.False(Shown("MenuUtilities"));
        Play("Tab");
        Assert.StartsWith("SampleScene, playing, cursor locked", Host.Screen());
        Play("for 1.5 Vertical=1");
        Assert.False(One<UI>().InBase);
        Play("Tab");
        Assert.False(Shown("Shop"));
    }

    [Fact]
    public void FlasksHealAndBoostUntilTheirTimersRunOut()
    {
        Load("SampleScene");
        // From 3 hp the heal flask gives 5; speed is 1.5 times, damage doubles from 5 to 10 and
        // gold doubles.
        Stats.CurrentHp = 3;
        Play("Alpha1", "Alpha2", "Alpha3", "Alpha4");
        Assert.Equal(8, Stats.CurrentHp);
        Assert.Equal(1.5f, One<Movement>().MovementMulti);
        Assert.Equal(10, One<UI>().Bullet.GetComponent<Bullet>().damage);
        Assert.Equal(2, Stats.GoldMulti);
        Assert.False(Shown("HealFlask"));
        Assert.Contains("SpeedFlask: 0x", Host.Screen());
        Assert.Contains("SpeedTimer: 0.99", Host.Screen());
        // A second Alpha1 with no heal flask left changes nothing; after 5.1 seconds every boost
        // reverts and its timer hides.
        Play("Alpha1");
        Assert.Equal(8, Stats.CurrentHp);
        Play("wait 5.1");
        Assert.Equal(1, One<Movement>().MovementMulti);
        Assert.Equal(5, One<UI>().Bullet.GetComponent<Bullet>().damage);
        Assert.Equal(1, Stats.GoldMulti);
        Assert.False(Shown("SpeedTimer") || Shown("SpeedFlask"));
    }

    [Fact]
    public void EscapeMenuPausesResumesAndLeavesForTheMainMenu()
    {
        Load("SampleScene");
        Play("Escape");
        Assert.StartsWith("SampleScene, paused, cursor free", Host.Screen());
        // While paused Alpha1 uses no flask.
        Play("Alpha1");
        Assert.Equal(1, Stats.flasksQuant[0]);
        Play("Escape");
        Assert.False(Shown("EscapeMenu"));
        Play("Escape", "click Resume");
        Assert.StartsWith("SampleScene, playing, cursor locked", Host.Screen());
        Play("Escape", "click MainMenu");
        Assert.StartsWith("GameMenu, playing, cursor free", Host.Screen());
    }

    [Fact]
    public void DeathShowsKillsKeepsTheBestScoreAndRespawns()
    {
        // A saved best of 2; dying with 3 kills raises it to 3, and a later lower count of 1
        // leaves it.
        PlayerPrefs.SetFloat("Kills", 2);
        Load("SampleScene");
        Stats.Kills = 3;
        Stats.CurrentHp = 1;
        Monster(1.5f);
        Play("", "");
        Assert.StartsWith("SampleScene, paused, cursor free", Host.Screen());
        Assert.Contains("KillsText: 3", Host.Screen());
        Assert.Equal(3, PlayerPrefs.GetFloat("Kills"));
        Stats.Kills = 1;
        Play("");
        Assert.Equal(3, PlayerPrefs.GetFloat("Kills"));
        // Respawn restores full hp and unpauses.
        Play("click Respawn");
        Assert.Equal(10, Stats.CurrentHp);
        Assert.StartsWith("SampleScene, playing", Host.Screen());
    }

    [Fact]
    public void PickupsGiveAmmoAndHealthToThePlayerOnly()
    {
        Load("SampleScene");
        var drops = One<SpawnerWithRange>().enemy[0].GetComponent<HitManager>().drops;
        foreach (var (drop, ahead) in new[] { (drops[0], 2), (drops[1], 4) })
        {
            // The ammo pickup lies 2 units ahead and the heal 4; walking 0.4 seconds at 6 per
            // second covers 2.4 units, reaching only the first.
            var at = Player.position + Player.forward * ahead;
            Object.Instantiate(drop, new Vector3(at.x, Terrain.activeTerrain.SampleHeight(at) + 0.5f, at.z), Quaternion.identity);
        }
        // From 9 hp the heal adds only the 1 point missing.
        Stats.CurrentHp = 9;
        Play("for 0.4 Vertical=1");
        Assert.Equal(35, Stats.Ammo);
        Assert.Single(Object.FindObjectsOfType<ItemPickup>());
        Play("for 0.4 Vertical=1");
        Assert.Equal(10, Stats.CurrentHp);
        Assert.Empty(Object.FindObjectsOfType<ItemPickup>());
    }
}
