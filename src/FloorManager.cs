/*
 * Spawns the next floor prefab from an ordered list on each CreateNextFloor call, and returns the
 * transform named PortalExitPoint inside it. The singleton Instance keeps the first manager and
 * destroys later ones. Floors are used in order. The call returns null when the list is empty or
 * used up, when the next slot is empty, or when the floor has no exit point.
 */
using UnityEngine;

public class FloorManager : MonoBehaviour
{
    [Header("Next Floors")]
    [SerializeField] private GameObject[] floorPrefabs;

    /// <summary>
    /// Index of the next prefab; it only advances after a floor spawns and its exit point is found.
    /// </summary>
    private int nextFloorIndex;

    public static FloorManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Destroys the whole GameObject of the duplicate, not just this component.
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public Transform CreateNextFloor()
    {
        if (floorPrefabs == null || floorPrefabs.Length == 0)
        {
            Debug.LogError("FloorManager: массив Floor Prefabs пуст.");
            return null;
        }

        if (nextFloorIndex >= floorPrefabs.Length)
        {
            Debug.LogWarning("FloorManager: этажи закончились.");
            return null;
        }

        GameObject floorPrefab = floorPrefabs[nextFloorIndex];

        if (floorPrefab == null)
        {
            // An empty slot blocks every later floor, because the index never moves past it.
            Debug.LogError($"FloorManager: Element {nextFloorIndex} пуст.");
            return null;
        }

        Debug.Log("FloorManager: создаю этаж " + floorPrefab.name);

        // The instance takes the prefab's own stored position and rotation, so each floor appears
        // where the prefab places it.
        GameObject floor = Instantiate(
            floorPrefab,
            floorPrefab.transform.position,
            floorPrefab.transform.rotation
        );

        Debug.Log("FloorManager: этаж создан — " + floor.name);

        Transform exitPoint = FindExitPoint(floor);

        if (exitPoint == null)
        {
            Debug.LogError("FloorManager: PortalExitPoint не найден внутри " + floor.name);
            // The index is not advanced on failure, so the next call tries the same floor again;
            // the bad instance is removed so no copy stays in the scene.
            Destroy(floor);
            return null;
        }

        Debug.Log($"FloorManager: PortalExitPoint найден: {exitPoint.position}");

        nextFloorIndex++;
        return exitPoint;
    }

    private Transform FindExitPoint(GameObject floor)
    {
        // The search includes inactive children and returns the first match in hierarchy order.
        Transform[] allChildren = floor.GetComponentsInChildren<Transform>(true);

        foreach (Transform child in allChildren)
        {
            if (child.name == "PortalExitPoint")
            {
                return child;
            }
        }

        return null;
    }
}
