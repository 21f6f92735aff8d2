/*
 * xUnit tests that play the game scene through Host and check it only from the outside. Each test
 * places the player, spawns enemies or projectiles from the scene's prefabs, or presses inputs,
 * then advances simulated time and reads health, UI text, object counts or nav-mesh samples. xUnit
 * makes a new GameTests for every test, so the constructor's register, load and warm-up run before
 * each body. Objects are looked up by type or by name, with copies named "Name(Clone)". A
 * destroyed object is checked with == null, the engine's test for an object that has been
 * destroyed.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using TMPro.Examples;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of the game, through the example's scene as the start builds it, then the rules the
/// jobs rest on. Each test loads the scene anew; the player starts in the first floor's bake trigger.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Set by Load, because a reload replaces the tagged player. After any other reload this
    /// reference is stale, which is why the restart test looks the player up again by tag.
    /// </summary>
    private Transform player;

    public GameTests()
    {
        // Time is static and shared by every test. A scale left at zero by the death case would
        // freeze the frames that the next test runs.
        Time.timeScale = 1f;
        // Build index 0 must be registered before LoadScene(0) can build it.
        SceneManager.Register(0, GameScene.Build);
        Load();
        // Advances 0.1 seconds so the scene's start-up and first trigger contacts are done before
        // a test body acts.
        Host.Run(0.1f);
    }

    private void Load()
    {
        SceneManager.LoadScene(0);
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private static T Find<T>() where T : Object => Object.FindAnyObjectByType<T>();
    /// <summary>
    /// First throws when no text object has that name, so a renamed label fails at this lookup and
    /// not at the assertion.
    /// </summary>
    private static string Text(string name) => Object.FindObjectsByType<TMP_Text>().First(t => t.name == name).text;
    private static int Count(string name) => Object.FindObjectsByType<GameObject>().Count(g => g.name == name);
    /// <summary>
    /// World x and z, at ground height and unrotated, so the enemy faces +z.
    /// </summary>
    private static GameObject Enemy(float x, float z) => Object.Instantiate(GameScene.EnemyPrefab, new Vector3(x, 0f, z), Quaternion.identity);
    private int PlayerHealth => player.GetComponent<PlayerHealth>().CurrentHealth;

    private void MoveTo(float x, float y, float z, float seconds = 0.1f)
    {
        // The player is teleported, not walked. Any triggers between the old and new position are
        // skipped, and only the destination's contacts count after the run.
        player.position = new Vector3(x, y, z);
        Host.Run(seconds);
    }

    [Fact]
    public void HeldFireShootsOncePerDelayAndHurtsTheEnemyAtTheHitPoint()
    {
        // An x offset of 0.2 still lies on the player's line of fire along +z, so the first shot
        // hits this enemy.
        EnemyHealth enemy = Enemy(0.2f, 10f).GetComponent<EnemyHealth>();
        ArmsAttack arms = Find<ArmsAttack>();
        LineRenderer line = arms.GetComponent<LineRenderer>();

        // The action is never released in this test, so firing continues for as long as it stays
        // held.
        GameScene.Fire.Press();
        Host.Frame();

        Assert.Equal(80, enemy.CurrentHealth);
        // The effect is expected just in front of the enemy at z 10, where the ray first enters
        // its box.
        Assert.InRange(Find<ParticleSystem>().transform.position.z, 9.4f, 9.5f);
        Assert.True(arms.GetComponent<Animator>().GetBool("Fire"));
        // Pitch may vary from shot to shot, so only a band around 1 is checked.
        Assert.InRange(arms.GetComponent<AudioSource>().pitch, 0.95f, 1.05f);
        Assert.True(line.enabled);
        Host.Run(0.1f);
        // The drawn ray stays visible for less than 0.1 seconds.
        Assert.False(line.enabled);
        Host.Run(1f);
        // 100 − 3 × 20 = 40: the press and two more shots over the next 1.1 seconds of holding,
        // which bounds the fire delay.
        Assert.Equal(40, enemy.CurrentHealth);
    }

    [Fact]
    public void AMissDrawsTheRayRangeUnitsOut()
    {
        // A yaw of 180 turns the player to face −z, where nothing stands. The ray runs its full 50
        // units, so the line ends 50 below the start in z.
        player.rotation = Quaternion.Euler(0f, 180f, 0f);
        GameScene.Fire.Press();
        Host.Frame();

        LineRenderer line = Find<LineRenderer>();
        Vector3 start = line.GetPosition(0), end = line.GetPosition(1);
        Assert.Equal(50f, Vector3.Distance(start, end), 3);
        Assert.Equal(start.z - 50f, end.z, 3);
    }

    [Fact]
    public void AHitTintsAnEffectThatExpiresAndTheKillCountsOnce()
    {
        EnemyHealth enemy = Enemy(0f, 40f).GetComponent<EnemyHealth>();
        Host.Frame();

        enemy.TakeDamage(20, new Vector3(0f, 1f, 39.5f));
        ParticleSystem effect = Find<ParticleSystem>();
        Assert.Equal(Color.red, effect.main.startColor);
        Assert.Equal(39.5f, effect.transform.position.z);
        // Still alive after 0.6 seconds and gone by 0.8, which brackets the effect's lifetime.
        Host.Run(0.6f);
        Assert.False(effect == null);
        Host.Run(0.2f);
        Assert.True(effect == null);

        // The first 80 takes the remaining 80 health to zero. The second strikes a dead enemy and
        // must not add a kill, so the six-digit counter reads 000001.
        enemy.TakeDamage(80, Vector3.zero);
        enemy.TakeDamage(80, Vector3.zero);
        // Destruction takes effect only on the next frame.
        Host.Frame();
        Assert.True(enemy == null);
        Assert.Equal("000001", Text("KillText"));
    }

    [Fact]
    public void TheHealthReadoutShowsAfterTheFirstHitInColoursByFraction()
    {
        EnemyHealth enemy = Enemy(0f, 40f).GetComponent<EnemyHealth>();
        // Passing true includes inactive children, because the readout starts hidden.
        TextMeshProUGUI readout = enemy.GetComponentInChildren<TextMeshProUGUI>(true);
        Host.Frame();
        Assert.False(readout.gameObject.activeSelf);

        // Fractions 0.8, 0.5 and 0.3 give green, yellow and red, so the yellow band includes 0.5
        // and the red band includes 0.3.
        foreach (var (damage, shown, colour) in new[] { (20, "80/100", Color.green), (30, "50/100", Color.yellow), (20, "30/100", Color.red) })
        {
            enemy.TakeDamage(damage, Vector3.zero);
            Host.Frame();
            Assert.True(readout.gameObject.activeSelf);
            Assert.Equal(shown, readout.text);
            Assert.Equal(colour, readout.color);
        }
    }

    [Fact]
    public void AnEnemyChasesThePlayerWithinDetectionDistanceOnly()
    {
        GameObject enemy = Enemy(0f, 20f);
        Host.Run(0.5f);
        // From z 20, a move of 1 to 3 units in 0.5 seconds toward the player near the origin.
        Assert.InRange(enemy.transform.position.z, 17f, 19f);
        Assert.True(enemy.GetComponent<Animator>().GetBool("IsWalking"));

        // Host.Set writes the field by name. At 5, the enemy's current distance of about 18 is out
        // of reach.
        Host.Set(enemy.GetComponent<EnemyMovement>(), "detectionDistance", 5f);
        // One frame lets the enemy react to the new distance before its standing point is
        // recorded.
        Host.Frame();
        Vector3 stand = enemy.transform.position;
        Host.Run(0.5f);
        Assert.Equal(stand, enemy.transform.position);
        Assert.False(enemy.GetComponent<Animator>().GetBool("IsWalking"));
    }

    [Fact]
    public void AnEnemyInReachStrikesOncePerDelayAndADeadOneNever()
    {
        // The enemy at −1.2 is as close as the live one but is killed first. If it could still
        // strike, the first frame would read 80.
        Enemy(0f, -1.2f).GetComponent<EnemyHealth>().TakeDamage(100, Vector3.zero);
        Enemy(0f, 1.2f);

        Host.Frame();
        Assert.Equal(90, PlayerHealth);
        Host.Run(0.9f);
        Assert.Equal(90, PlayerHealth);
        Host.Run(0.2f);
        // The second 10 lands between 0.9 and 1.1 seconds after the first.
        Assert.Equal(80, PlayerHealth);
    }

    [Fact]
    public void AnAlienInRangeTurnsAndFiresOncePerCooldownPastItself()
    {
        // A short run of 0.02 seconds catches the first shot before it can land.
        MoveTo(20f, 0f, -25f, 0.02f);
        // A yaw of 270 turns the alien's forward from +z toward −x, the side where the player now
        // stands.
        Assert.Equal(270f, Find<AlienAttack>().transform.eulerAngles.y, 1);
        Assert.Equal(1, Count("Projectile(Clone)"));

        Host.Run(1.3f);
        Assert.Equal(90, PlayerHealth);
        // Within 1.3 seconds the projectile has hit and is gone, and no second one has been fired
        // yet.
        Assert.Equal(0, Count("Projectile(Clone)"));
        Host.Run(0.8f);
        // The second hit lands by 2.1 seconds, which bounds the cooldown.
        Assert.Equal(80, PlayerHealth);
    }

    [Fact]
    public void AProjectilePassesTriggersAndEndsOnASolidColliderOrItsLifetime()
    {
        GameObject Shot(Vector3 at, Vector3 direction)
        {
            GameObject shot = Object.Instantiate(GameScene.ProjectilePrefab, at, Quaternion.identity);
            shot.GetComponent<AlienProjectile>().Initialize(direction, null);
            return shot;
        }

        // Starts inside the claim zone at (8, 8), a trigger, and rises. Passing a trigger must not
        // end the projectile.
        GameObject throughZone = Shot(new Vector3(8f, 0.2f, 8f), Vector3.up);
        // Straight down; the stub Vector3 has no unary minus, hence zero minus up. The projectile
        // is over the ground and ends on contact.
        GameObject intoGround = Shot(new Vector3(0f, 0.5f, -40f), Vector3.zero - Vector3.up);
        Host.Run(0.1f);
        Assert.False(throughZone == null);
        Assert.True(intoGround == null);
        Host.Run(5f);
        // Nothing solid lies above it, so only its lifetime can end it within 5.1 seconds.
        Assert.True(throughZone == null);
    }

    [Fact]
    public void ThePlayerIsHurtDiesAndRestartsWithR()
    {
        Image overlay = Find<DamageOverlay>().GetComponent<Image>();
        GameObject deathScreen = overlay.transform.parent.Find("DeathScreen").gameObject;
        Enemy(0f, 1.2f);
        Host.Frame();
        Assert.Equal(90, PlayerHealth);
        // One 10-point hit gives an overlay alpha between 0.4 and 0.5.
        Assert.InRange(overlay.color.a, 0.4f, 0.5f);

        player.GetComponent<PlayerHealth>().TakeDamage(85);
        // 90 − 85 leaves 5, which is still alive.
        Assert.False(deathScreen.activeSelf);
        player.GetComponent<PlayerHealth>().TakeDamage(10);
        // A hit of 10 on 5 health shows 0, not −5.
        Assert.Equal(0, PlayerHealth);
        Assert.True(deathScreen.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Host.Run(2f);
        // With the time scale at zero, two seconds pass without any change to the dead player.
        Assert.Equal(0, PlayerHealth);

        Keyboard.current.rKey.Press();
        Host.Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        // The reload made a new player, so it is found again by tag rather than through the stale
        // field.
        Assert.Equal(100, GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealth>().CurrentHealth);
        Assert.True(deathScreen == null);
        // The death screen is destroyed by the reload, not hidden, and no copy of it survives.
        Assert.Equal(0, Count("DeathScreen"));
    }

    [Fact]
    public void TheDoorPromptShowsInsideAndInteractOpensTheDoorOnce()
    {
        GameObject prompt = player.Find("Interaction").gameObject;
        Animator door = Find<DoorInteraction>().GetComponentInChildren<Animator>();
        // x −24 lies inside the door's interaction zone, and the origin lies outside it.
        MoveTo(-24f, 0f, 0f);
        Assert.True(prompt.activeSelf);
        MoveTo(0f, 0f, 0f);
        Assert.False(prompt.activeSelf);
        GameScene.Interact.Press();
        Host.Frame();
        // Interact outside the zone does nothing.
        Assert.False(door.GetBool("Open"));

        MoveTo(-24f, 0f, 0f);
        GameScene.Interact.Press();
        Host.Frame();
        Assert.True(door.GetBool("Open"));
        Assert.False(prompt.activeSelf);
        MoveTo(0f, 0f, 0f);
        MoveTo(-24f, 0f, 0f);
        // Once opened, the door shows no prompt even when the player walks back in.
        Assert.False(prompt.activeSelf);
    }

    [Fact]
    public void AClaimedZoneCountsOnceAndTakesTheMaterial()
    {
        // Half a second inside the zone at (8, 8) claims it.
        MoveTo(8f, 0f, 8f, 0.5f);

        CopyMaterial zone = Object.FindObjectsByType<CopyMaterial>().First(z => z.transform.position.x == 8f && z.transform.position.z == 8f);
        Assert.Equal("Claimed", zone.GetComponent<Renderer>().material.name);
        Assert.Equal("01/03", Text("ZoneText"));
    }

    [Fact]
    public void EnoughZonesOpenAPortalToTheNextFloor()
    {
        GameObject oldGround = Object.FindObjectsByType<GameObject>().First(g => g.name == "Ground");
        MoveTo(8f, 0f, 8f);
        MoveTo(-8f, 0f, 8f);
        MoveTo(8f, 0f, -8f);
        PortalTeleport portal = Find<PortalTeleport>();
        Assert.Equal(new Vector3(8f, 0f, -3f), portal.transform.position);
        // The portal already stands after the third zone. The fourth leaves the readout at 03/03,
        // so the count does not pass its target.
        MoveTo(-8f, 0f, -8f);
        Assert.Equal("03/03", Text("ZoneText"));

        MoveTo(8f, 0f, -3f);
        // Stepping on the portal moves the player to (0, 60, 0), resets the zone count and
        // destroys the old ground and the portal.
        Assert.Equal(new Vector3(0f, 60f, 0f), player.position);
        Assert.Equal("FLR 02", Text("FloorText"));
        Assert.Equal("00/03", Text("ZoneText"));
        Assert.True(oldGround == null);
        Assert.True(portal == null);
    }

    [Fact]
    public void NoPortalOnceTheFloorsRunOut()
    {
        // After two extra floors are made, completing the target on this floor spawns no portal.
        FloorManager.Instance.CreateNextFloor();
        FloorManager.Instance.CreateNextFloor();

        MoveTo(8f, 0f, 8f);
        MoveTo(-8f, 0f, 8f);
        MoveTo(8f, 0f, -8f);
        Assert.Equal("03/03", Text("ZoneText"));
        Assert.Null(Find<PortalTeleport>());
    }

    [Fact]
    public void EnemiesWaitUnderTheLoadingOverlayForANavMeshAndComeOnce()
    {
        Load();
        Host.Set(Find<SpawnEnemies>(), "minDistanceFromPlayer", 7f);
        // Enemies are not spawned at (0, 25) while that area has no nav mesh, and the loading
        // overlay stays up.
        MoveTo(0f, 0f, 25f, 1f);
        Assert.Equal(1, Count("LoadingOverlay"));
        Assert.Equal(0, Count("Enemy(Clone)"));

        NavMeshSurface surface = Find<NavMeshSurface>();
        // Collecting all objects bakes a mesh that covers the spawn area.
        surface.collectObjects = CollectObjects.All;
        surface.BuildNavMesh();
        // Capped at 50 frames, so a spawner that never reacts fails on the count below instead of
        // looping forever.
        for (int i = 0; i < 50 && Count("Enemy(Clone)") == 0; i++)
        {
            Host.Frame();
        }

        EnemyHealth[] enemies = Object.FindObjectsByType<EnemyHealth>();
        Assert.InRange(enemies.Length, 2, 3);
        foreach (EnemyHealth enemy in enemies)
        {
            Vector3 at = enemy.transform.position;
            Assert.True(NavMesh.SamplePosition(at, out _, 0.01f, NavMesh.AllAreas));
            // Horizontal distance only: each spawn keeps at least the 7 units set above from the
            // player.
            Assert.True(Vector3.Distance(new Vector3(at.x, 0f, at.z), new Vector3(0f, 0f, 25f)) >= 7f);
        }

        Host.Frame();
        Assert.Equal(0, Count("LoadingOverlay"));
        MoveTo(0f, 0f, 0f);
        MoveTo(0f, 0f, 25f);
        // Leaving and re-entering spawns no second wave.
        Assert.Equal(enemies.Length, Count("Enemy(Clone)"));
    }

    [Fact]
    public void ABakeCoversALaterFloorOncePerTrigger()
    {
        // The start-up bake in the player's first trigger already covers (30, 30).
        Assert.True(NavMesh.SamplePosition(new Vector3(30f, 0f, 30f), out _, 0.01f, NavMesh.AllAreas));
        Vector3 exit = FloorManager.Instance.CreateNextFloor().position;
        Assert.False(NavMesh.SamplePosition(exit, out _, 0.01f, NavMesh.AllAreas));

        MoveTo(exit.x, exit.y, exit.z);
        Assert.True(NavMesh.SamplePosition(exit, out _, 0.01f, NavMesh.AllAreas));
        NavMesh.RemoveAllNavMeshData();
        Host.Run(0.2f);
        // After the mesh is cleared, staying in the same trigger for 0.2 seconds brings no second
        // bake.
        Assert.False(NavMesh.SamplePosition(exit, out _, 0.01f, NavMesh.AllAreas));
    }

    [Fact]
    public void RocksScatterOnceInsideTheSquare()
    {
        MoveTo(0f, 0f, -25f);
        Transform[] rocks = Object.FindObjectsByType<Transform>().Where(t => t.name == "Rock(Clone)").ToArray();
        // Three to six rocks, each within x −10 to 10 and z −35 to −15, a square of side 20 around
        // z −25, resting at height 0.1.
        Assert.InRange(rocks.Length, 3, 6);
        foreach (Transform rock in rocks)
        {
            Assert.InRange(rock.position.x, -10f, 10f);
            Assert.InRange(rock.position.z, -35f, -15f);
            Assert.Equal(0.1f, rock.position.y, 3);
        }

        MoveTo(0f, 0f, 0f);
        MoveTo(0f, 0f, -25f);
        // Re-entry adds no rocks.
        Assert.Equal(rocks.Length, Count("Rock(Clone)"));
    }

    [Fact]
    public void RocksWithoutPrefabsSpawnNoneAndSayWhy()
    {
        Host.Set(Find<SpawnRocksOnPlane>(), "rockPrefabs", new GameObject[0]);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // Debug.LogError writes to the console, so redirecting it captures the message. It is
        // restored in finally so a failure here leaves the shared console as it was.
        Console.SetOut(output);
        try
        {
            MoveTo(0f, 0f, -25f, 0.02f);
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Equal(0, Count("Rock(Clone)"));
        // The Error: prefix comes from the stub's LogError.
        Assert.Contains("Error: SpawnRocksOnPlane: на RockField не назначены Rock Prefabs.", output.ToString());
    }

    [Fact]
    public void TheDropdownSampleShowsBothValuesOrAskForASelection()
    {
        TMP_Dropdown[] dropdowns = Object.FindObjectsByType<TMP_Dropdown>();
        dropdowns[0].value = 1;
        dropdowns[1].value = 2;
        Find<DropdownSample>().OnButtonClick();
        // Shows the two dropdowns' values, 1 and 2.
        Assert.Equal("Selected values:\n1 - 2", Text("Result"));

        // −1 means nothing is selected in the second dropdown.
        dropdowns[1].value = -1;
        Find<DropdownSample>().OnButtonClick();
        Assert.Equal("Error: Please make a selection", Text("Result"));
    }
}
