/*
 * Scatters a random number of rocks over a square area centred on this object, once, when the
 * player enters or stays in its trigger. Each rock gets a random prefab, position, Y rotation and
 * scale factor. The spawned flag is set only after the prefab array passes its check, so an empty
 * array logs an error on every trigger event.
 */
using UnityEngine;

public class SpawnRocksOnPlane : MonoBehaviour
{
    [Header("Камни")]
    [SerializeField]
    private GameObject[] rockPrefabs;

    [Header("Количество")]
    [SerializeField]
    private int minRocks = 5;
    [SerializeField]
    private int maxRocks = 15;

    [Header("Размер Plane")]
    [SerializeField]
    private float planeSize = 100f;

    [Header("Отступ от края")]
    [SerializeField]
    private float edgeOffset = 5f;

    [Header("Высота над Plane")]
    [SerializeField]
    private float spawnHeight = 0.1f;

    [Header("Масштаб")]
    [SerializeField]
    private float minScale = 0.8f;
    [SerializeField]
    private float maxScale = 1.5f;

    private bool spawned = false;

    private void OnTriggerEnter(Collider other)
    {
        if (spawned)
            return;

        if (!other.CompareTag("Player"))
            return;

        SpawnRocks();
    }

    /// <summary>
    /// Does the same as OnTriggerEnter, so a player already inside the trigger still causes the
    /// spawn.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (spawned)
            return;

        if (!other.CompareTag("Player"))
            return;

        SpawnRocks();
    }

    private void SpawnRocks()
    {
        if (rockPrefabs == null || rockPrefabs.Length == 0)
        {
            Debug.LogError("SpawnRocksOnPlane: на " + name + " не назначены Rock Prefabs.");
            return;
        }

        spawned = true;

        int amount = Random.Range(minRocks, maxRocks + 1);

        // With planeSize 100 and edgeOffset 5 this gives 45, so rocks land within ±45 of the
        // centre on X and Z. An offset above half the size flips the range.
        float halfSize = planeSize * 0.5f - edgeOffset;

        for (int i = 0; i < amount; i++)
        {
            GameObject prefab = rockPrefabs[Random.Range(0, rockPrefabs.Length)];

            Vector3 pos = new Vector3(
                transform.position.x + Random.Range(-halfSize, halfSize),
                transform.position.y + spawnHeight,
                transform.position.z + Random.Range(-halfSize, halfSize)
            );

            Quaternion rot = Quaternion.Euler(
                0f,
                Random.Range(0f, 360f),
                0f
            );

            GameObject rock = Instantiate(
                prefab,
                pos,
                rot
            );

            float scale = Random.Range(
                minScale,
                maxScale
            );

            // Multiplies the prefab's existing scale rather than replacing it, so a prefab scaled
            // 2 with factor 1.5 ends at 3.
            rock.transform.localScale *= scale;
        }

        Debug.Log(
            "SpawnRocksOnPlane: " +
            name + " | " +
            $"Plane Y = {transform.position.y} | " +
            $"Создано камней = {amount}"
        );
    }
}
