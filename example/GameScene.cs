// The start's scene: what the game's scene file holds, built in code with the engine stand-in of stubs/.
// The art is a blank placeholder: boxes and plain colours.
using TMPro;
using TMPro.Examples;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>The layer of every floor's objects, which ZoneCounter cleans up.</summary>
    public const int FloorLayer = 8;

    public static InputAction Fire, Interact;
    public static GameObject EnemyPrefab, ProjectilePrefab;

    private static readonly Vector3 Here = Vector3.zero;

    public static void Build()
    {
        Fire = new InputAction("Fire");
        Interact = new InputAction("Interact");
        Material claimed = new Material { name = "Claimed", color = Color.green };

        // Prefabs, kept out of the scene.
        GameObject hitEffect = new GameObject("HitEffect").AsPrefab();
        Add<ParticleSystem>(hitEffect, "duration", 0.3f, "startLifetime", (ParticleSystem.MinMaxCurve)0.4f);
        Add<DestroyAfterParticles>(hitEffect);

        EnemyPrefab = Box("Enemy", null, Here, new Vector3(1f, 2f, 1f), false, Color.red).AsPrefab();
        EnemyPrefab.layer = FloorLayer;
        Add<Animator>(EnemyPrefab);
        Add<NavMeshAgent>(EnemyPrefab);
        Add<EnemyHealth>(EnemyPrefab, "hitEffectPrefab", hitEffect);
        Add<EnemyMovement>(EnemyPrefab);
        Add<EnemyAnimation>(EnemyPrefab);
        Add<EnemyAttack>(EnemyPrefab);
        GameObject healthUI = Make("HealthUI", EnemyPrefab, new Vector3(0f, 2.5f, 0f));
        Add<EnemyHealthUI>(healthUI, "healthText", Add<TextMeshProUGUI>(Make("HealthText", healthUI, Here)));

        ProjectilePrefab = Box("Projectile", null, Here, new Vector3(0.3f, 0.3f, 0.3f), true, Color.green).AsPrefab();
        ProjectilePrefab.layer = FloorLayer;
        Add<AlienProjectile>(ProjectilePrefab);

        GameObject rock = Make("Rock", null, Here, FloorLayer).AsPrefab();
        Add<Renderer>(rock, "sharedMaterial", new Material { color = Color.gray });

        GameObject portal = Box("ExitPortal", null, Here, new Vector3(2f, 3f, 2f), true, Color.white).AsPrefab();
        portal.layer = FloorLayer;
        Add<PortalTeleport>(portal);

        GameObject[] nextFloors =
        {
            Floor("Floor2", 60f, claimed, new Vector3(8f, 0f, 8f), new Vector3(-8f, 0f, 8f), new Vector3(8f, 0f, -8f)).AsPrefab(),
            Floor("Floor3", 120f, claimed, new Vector3(8f, 0f, 8f), new Vector3(-8f, 0f, 8f), new Vector3(8f, 0f, -8f)).AsPrefab()
        };

        // HUD.
        GameObject hud = Make("HUD", null, Here, 5);
        TMP_Text zoneText = Add<TextMeshProUGUI>(Make("ZoneText", hud, Here));
        TMP_Text floorText = Add<TextMeshProUGUI>(Make("FloorText", hud, Here));
        TMP_Text killText = Add<TextMeshProUGUI>(Make("KillText", hud, Here));
        GameObject overlay = Make("DamageOverlay", hud, Here);
        Add<Image>(overlay, "color", new Color(1f, 0f, 0f, 0f));
        DamageOverlay damageOverlay = Add<DamageOverlay>(overlay);
        GameObject death = Make("DeathScreen", hud, Here);
        Add<TextMeshProUGUI>(Make("DeathText", death, Here), "text", "YOU DIED - press R");
        DeathScreen deathScreen = Add<DeathScreen>(death);
        death.SetActive(false);
        GameObject loading = Make("LoadingOverlay", hud, Here);
        Add<TextMeshProUGUI>(Make("LoadingText", loading, Here), "text", "LOADING...");
        Add<LoadingOverlay>(loading);

        // The player, with the arms' muzzle inside its own box, which a ray starting there ignores.
        GameObject player = Make("Player", null, Here);
        player.tag = "Player";
        Add<BoxCollider>(player, "center", new Vector3(0f, 1f, 0f), "size", new Vector3(0.8f, 2f, 0.8f));
        Add<PlayerHealth>(player, "damageOverlay", damageOverlay, "deathScreen", deathScreen);
        GameObject view = Make("Main Camera", player, new Vector3(0f, 1.6f, 0f));
        view.tag = "MainCamera";
        Camera playerCamera = Add<Camera>(view);
        GameObject arms = Make("Arms", view, new Vector3(0.2f, -0.2f, 0f));
        Transform muzzle = Make("FingerMuzzle", arms, new Vector3(0f, 0f, 0.3f)).transform;
        ArmsAnimations armsAnimations = Add<ArmsAnimations>(arms, "animator", Add<Animator>(arms));
        Add<ArmsAttack>(arms, "fireAction", InputActionReference.Create(Fire), "armsAnimations", armsAnimations,
            "fingerMuzzle", muzzle, "playerCamera", playerCamera, "lineRenderer", Add<LineRenderer>(arms),
            "audioSource", Add<AudioSource>(arms), "shootSound", new AudioClip());
        GameObject prompt = Make("Interaction", player, new Vector3(0f, 1.6f, 0.5f));
        Add<TextMeshProUGUI>(prompt, "text", "[E] Open the door");
        prompt.SetActive(false);

        GameObject managers = Make("GameManager", null, Here);
        Add<ZoneCounter>(managers, "zoneCounterText", zoneText, "floorCounterText", floorText, "zonesToComplete", 3,
            "exitPrefab", portal, "player", player.transform, "cleanupLayers", new LayerMask { value = 1 << FloorLayer });
        Add<FloorManager>(managers, "floorPrefabs", nextFloors);
        Add<EnemyKillCounter>(managers, "killCounterText", killText);
        Add<NavMeshSurface>(Make("NavMeshSurface", null, Here));

        // The first floor.
        GameObject floor = Floor("Floor1", 0f, claimed, new Vector3(8f, 0f, 8f), new Vector3(-8f, 0f, 8f), new Vector3(8f, 0f, -8f), new Vector3(-8f, 0f, -8f));
        Add<SpawnEnemies>(Box("EnemySpawner", floor, new Vector3(0f, 0f, 25f), new Vector3(4f, 2f, 4f), true),
            "enemyPrefabs", new[] { EnemyPrefab }, "minEnemies", 2, "maxEnemies", 3, "areaSizeX", 16f, "areaSizeZ", 16f);
        Add<SpawnRocksOnPlane>(Box("RockField", floor, new Vector3(0f, 0f, -25f), new Vector3(4f, 2f, 4f), true),
            "rockPrefabs", new[] { rock }, "planeSize", 30f, "minRocks", 3, "maxRocks", 6);
        GameObject door = Box("Door", floor, new Vector3(-25f, 0f, 0f), new Vector3(4f, 2f, 4f), true);
        Add<DoorInteraction>(door, "interactAction", InputActionReference.Create(Interact));
        Add<Animator>(Box("DoorPanel", door, Here, new Vector3(0.2f, 2.5f, 2f), false, Color.yellow));
        GameObject alien = Box("Alien", floor, new Vector3(25f, 0f, -25f), new Vector3(1f, 2f, 1f), false, Color.green);
        Make("FirePoint", alien, new Vector3(0f, 1.5f, 0f));
        Add<AlienAttack>(alien, "projectilePrefab", ProjectilePrefab);

        GameObject sample = Make("DropdownSample", null, Here, 5);
        Add<DropdownSample>(sample, "text", Add<TextMeshProUGUI>(Make("Result", sample, Here)),
            "dropdownWithoutPlaceholder", Add<TMP_Dropdown>(Make("Dropdown", sample, Here)),
            "dropdownWithPlaceholder", Add<TMP_Dropdown>(Make("DropdownWithPlaceholder", sample, Here), "value", -1));
    }

    /// <summary>Ground, exit point, a NavMesh bake trigger at the exit point, and the zones.</summary>
    private static GameObject Floor(string name, float height, Material claimed, params Vector3[] zones)
    {
        GameObject floor = Make(name, null, new Vector3(0f, height, 0f), FloorLayer);
        Box("Ground", floor, new Vector3(0f, -1f, 0f), new Vector3(100f, 1f, 100f), false, Color.gray);
        Make("PortalExitPoint", floor, Here);
        Add<BakeNavMesh>(Box("BakeNavMesh", floor, Here, new Vector3(6f, 2f, 6f), true));
        foreach (Vector3 zone in zones)
        {
            Add<CopyMaterial>(Box("Zone", floor, zone, new Vector3(3f, 2f, 3f), true, Color.white), "materialToApply", claimed);
        }

        return floor;
    }

    /// <summary>A child keeps its parent's layer; the offset is from the parent's position.</summary>
    private static GameObject Make(string name, GameObject parent, Vector3 offset, int layer = 0)
    {
        GameObject g = new GameObject(name) { layer = parent == null ? layer : parent.layer };
        g.transform.SetParent(parent?.transform);
        g.transform.position = parent == null ? offset : parent.transform.position + offset;
        return g;
    }

    /// <summary>A box standing on its position, with a plain-coloured renderer when a colour is given.</summary>
    private static GameObject Box(string name, GameObject parent, Vector3 offset, Vector3 size, bool trigger, Color? color = null)
    {
        GameObject g = Make(name, parent, offset);
        Add<BoxCollider>(g, "center", new Vector3(0f, size.y / 2f, 0f), "size", size, "isTrigger", trigger);
        if (color.HasValue)
        {
            Add<Renderer>(g, "sharedMaterial", new Material { color = color.Value });
        }

        return g;
    }

    /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
    private static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        T component = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Host.Set(component, (string)fields[i], fields[i + 1]);
        }

        return component;
    }
}
