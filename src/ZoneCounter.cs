/*
 * Singleton that counts opened zones and the current floor, shows them in two text fields, and
 * spawns the exit portal once the zone target is reached. SpawnExit asks FloorManager for the next
 * floor, places the portal ahead of the player and points its PortalTeleport at that floor.
 * ResetForNextFloor clears the count, advances the floor and destroys old objects below the
 * player.
 */
using TMPro;
using UnityEngine;

public class ZoneCounter : MonoBehaviour
{
    public static ZoneCounter Instance { get; private set; }

    [Header("UI")]
    [SerializeField]
    private TMP_Text zoneCounterText;

    [SerializeField]
    private TMP_Text floorCounterText;

    [Header("Zones")]
    [SerializeField]
    private int zonesToComplete = 10;

    [Header("Floor")]
    [SerializeField]
    private int currentFloor = 1;

    [Header("Portal")]
    [SerializeField]
    private GameObject exitPrefab;

    [SerializeField]
    private Transform player;

    [Header("Portal Spawn")]
    [SerializeField]
    private float spawnRadius = 5f;

    [SerializeField]
    private float spawnHeight;

    [SerializeField]
    private float cleanupDistance = 50f;

    [Header("Cleanup")]
    [SerializeField]
    private LayerMask cleanupLayers;

    private int openedZones = 0;

    private bool exitSpawned = false;

    private void Awake()
    {
        // A second instance destroys its own GameObject and keeps the first one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void Start()
    {
        UpdateUI();
    }

    public void AddZone()
    {
        // Once the exit exists, further zones are ignored until ResetForNextFloor.
        if (exitSpawned)
            return;

        openedZones++;

        Debug.Log(
            $"ZoneCounter: " +
            $"{openedZones}/{zonesToComplete}"
        );

        UpdateUI();

        // Uses >= so that the exit spawns even if the count passes the target. SpawnExit may
        // return without spawning, and later calls then try again.
        if (openedZones >= zonesToComplete)
        {
            SpawnExit();
        }
    }

    public void ResetForNextFloor()
    {
        openedZones = 0;

        exitSpawned = false;

        currentFloor++;

        UpdateUI();

        CleanupOldFloor();
    }

    private void CleanupOldFloor()
    {
        if (player == null)
            return;

        // With the player at y = 0 and cleanupDistance 50, only objects below -50 are removed.
        float minY =
            player.position.y - cleanupDistance;

        GameObject[] objects =
            FindObjectsByType<GameObject>();

        foreach (GameObject obj in objects)
        {
            if (obj == null)
                continue;

            // Turns the layer index into a bit, so layer 8 gives 256, for testing against the
            // mask.
            int layerMask =
                1 << obj.layer;

            // удаляем только объекты из LayerMask
            if ((cleanupLayers.value & layerMask) == 0)
                continue;

            // оставляем объекты текущего этажа
            if (obj.transform.position.y >= minY)
                continue;

            Destroy(obj);
        }
    }

    private void UpdateUI()
    {
        if (zoneCounterText != null)
        {
            zoneCounterText.text =
                $"{openedZones:00}/{zonesToComplete:00}";
        }

        if (floorCounterText != null)
        {
            floorCounterText.text =
                $"FLR {currentFloor:00}";
        }
    }

    private void SpawnExit()
    {
        if (exitSpawned)
            return;

        if (exitPrefab == null)
        {
            return;
        }

        if (player == null)
        {
            return;
        }

        if (FloorManager.Instance == null)
        {
            return;
        }

        // The floor is created before the portal. If the portal later lacks PortalTeleport, the
        // floor is kept and exitSpawned stays false.
        Transform nextFloor =
            FloorManager.Instance.CreateNextFloor();

        if (nextFloor == null)
            return;

        Vector3 forward = player.forward;

        Vector3 position =
            player.position +
            forward * spawnRadius;

        // Height comes from the player plus spawnHeight, not from forward, so a tilted player does
        // not raise or lower the portal.
        position.y =
            player.position.y +
            spawnHeight;

        Quaternion rotation = Quaternion.Euler(
            0f,
            player.eulerAngles.y,
            0f
        );

        GameObject exit = Instantiate(
            exitPrefab,
            position,
            rotation
        );

        PortalTeleport teleport =
            exit.GetComponentInChildren<PortalTeleport>(true);

        if (teleport == null)
        {
            Destroy(exit);

            return;
        }

        teleport.SetExitPoint(nextFloor);

        exitSpawned = true;
    }
}
