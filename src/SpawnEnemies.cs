/*
 * Spawns a random number of enemies around this trigger the first time the player stays inside it.
 * OnTriggerStay records the player and starts SpawnRoutine, which shows the loading overlay and
 * polls for a NavMesh near this object every retryDelay seconds. It then runs SpawnEnemiesNow and
 * hides the overlay. hasSpawned blocks new runs after a successful spawn, and isSpawning blocks
 * them while a routine is running.
 */
using System.Collections;
using UnityEngine;

public class SpawnEnemies : MonoBehaviour
{
    [Header("Enemy Prefabs")]
    [SerializeField]
    private GameObject[] enemyPrefabs;
    [Header("Spawn Amount")]
    [SerializeField]
    private int minEnemies = 3;
    [SerializeField]
    private int maxEnemies = 7;
    [Header("Spawn Area")]
    [SerializeField]
    private float areaSizeX = 8f;
    [SerializeField]
    private float areaSizeZ = 8f;
    [SerializeField]
    private float navMeshSearchDistance = 10f;
    [Header("Player")]
    [SerializeField]
    private float minDistanceFromPlayer = 5f;
    [Header("Attempts")]
    [SerializeField]
    private int attemptsPerEnemy = 10;
    [Header("Retry")]
    [SerializeField]
    private float retryDelay = 0.5f;
    /// <summary>
    /// Set only when at least one enemy was created, so a run that creates none lets the trigger
    /// fire again.
    /// </summary>
    private bool hasSpawned;
    /// <summary>
    /// OnTriggerStay fires every physics step, so this flag keeps a second coroutine from starting
    /// while one is waiting.
    /// </summary>
    private bool isSpawning;
    private Transform player;
    private void OnTriggerStay(Collider other)
    {
        if (hasSpawned || isSpawning)
        {
            return;
        }
        if (!other.CompareTag("Player"))
        {
            return;
        }
        player = other.transform;
        StartCoroutine(SpawnRoutine());
    }
    private IEnumerator SpawnRoutine()
    {
        isSpawning = true;
        Debug.Log("SpawnEnemies: начинаем ожидание NavMesh.", gameObject);
        if (LoadingOverlay.Instance != null)
        {
            Debug.Log("SpawnEnemies: показываем LoadingOverlay.", gameObject);
            LoadingOverlay.Instance.Show();
        }
        else
        {
            Debug.LogError("SpawnEnemies: LoadingOverlay.Instance == null!", gameObject);
        }
        // Waits one frame after showing the overlay before the first NavMesh check.
        yield return null;
        // Loops with no limit until HasNavMeshNearby succeeds.
        while (!HasNavMeshNearby())
        {
            Debug.Log("SpawnEnemies: NavMesh ещё не готов...", gameObject);
            yield return new WaitForSeconds(retryDelay);
        }
        Debug.Log("SpawnEnemies: NavMesh найден.", gameObject);
        SpawnEnemiesNow();
        yield return null;
        if (LoadingOverlay.Instance != null)
        {
            LoadingOverlay.Instance.Hide();
            Debug.Log("SpawnEnemies: LoadingOverlay скрыт.", gameObject);
        }
        isSpawning = false;
    }
    private bool HasNavMeshNearby()
    {
        // Probes one unit above this object and succeeds if any NavMesh point lies within
        // navMeshSearchDistance.
        return UnityEngine.AI.NavMesh.SamplePosition(
            transform.position + Vector3.up,
            out _,
            navMeshSearchDistance,
            UnityEngine.AI.NavMesh.AllAreas);
    }
    private void SpawnEnemiesNow()
    {
        if (enemyPrefabs == null || enemyPrefabs.Length == 0)
        {
            Debug.LogError("SpawnEnemies: массив Enemy Prefabs пуст.", gameObject);
            return;
        }
        if (player == null)
        {
            Debug.LogError("SpawnEnemies: Player не найден.", gameObject);
            return;
        }
        // The integer Random.Range excludes its upper bound, so the +1 makes maxEnemies reachable:
        // 3 and 7 give 3 to 7 enemies.
        int amount = Random.Range(minEnemies, maxEnemies + 1);
        int spawnedCount = 0;
        for (int i = 0; i < amount; i++)
        {
            // Each enemy gets up to attemptsPerEnemy tries. If every try fails, that enemy is
            // skipped and the total comes out lower.
            for (int attempt = 0; attempt < attemptsPerEnemy; attempt++)
            {
                // With areaSizeX = 8, the X offset lies between -4 and 4. The point is raised one
                // unit so that sampling can snap down to the NavMesh.
                Vector3 candidate = transform.position + new Vector3(
                    Random.Range(-areaSizeX / 2f, areaSizeX / 2f),
                    1f,
                    Random.Range(-areaSizeZ / 2f, areaSizeZ / 2f));
                if (UnityEngine.AI.NavMesh.SamplePosition(
                    candidate,
                    out UnityEngine.AI.NavMeshHit hit,
                    navMeshSearchDistance,
                    UnityEngine.AI.NavMesh.AllAreas))
                {
                    // Both Y values are zeroed so that the spacing from the player is measured on
                    // the ground plane only.
                    Vector3 playerPosition = player.position;
                    Vector3 spawnPosition = hit.position;
                    playerPosition.y = 0f;
                    spawnPosition.y = 0f;
                    float distance = Vector3.Distance(playerPosition, spawnPosition);
                    if (distance >= minDistanceFromPlayer)
                    {
                        GameObject enemyPrefab = GetRandomEnemyPrefab();
                        if (enemyPrefab != null)
                        {
                            Instantiate(
                                enemyPrefab,
                                hit.position,
                                Quaternion.identity);
                            spawnedCount++;
                            break;
                        }
                    }
                }
            }
        }
        if (spawnedCount > 0)
        {
            hasSpawned = true;
            Debug.Log($"SpawnEnemies: создано врагов — {spawnedCount}", gameObject);
        }
        else
        {
            Debug.LogWarning("SpawnEnemies: враги не были созданы.", gameObject);
        }
    }
    private GameObject GetRandomEnemyPrefab()
    {
        if (enemyPrefabs == null || enemyPrefabs.Length == 0)
        {
            return null;
        }
        // The upper bound is exclusive, so index stays within the array.
        int index = Random.Range(0, enemyPrefabs.Length);
        return enemyPrefabs[index];
    }
}
