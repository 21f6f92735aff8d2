/*
 * Rebuilds the scene's navigation mesh the first time the player-tagged object stays inside this
 * trigger. The NavMeshSurface is cached in a static field that all instances share. Each instance
 * starts at most one rebuild, which removes all loaded NavMesh data and then builds again from
 * every object.
 */
using System.Collections;
using Unity.AI.Navigation;
using UnityEngine;

public class BakeNavMesh : MonoBehaviour
{
    private static NavMeshSurface navMeshSurface;

    private bool activated;

    private void Awake()
    {
        if (navMeshSurface == null)
        {
            navMeshSurface = FindAnyObjectByType<NavMeshSurface>();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (activated)
        {
            return;
        }

        if (!other.CompareTag("Player"))
        {
            return;
        }

        activated = true;

        StartCoroutine(RebuildNavMesh());
    }

    private IEnumerator RebuildNavMesh()
    {
        // Waits one frame and then until after the next physics step, so the build runs outside
        // the trigger callback.
        yield return null;

        yield return new WaitForFixedUpdate();

        if (navMeshSurface == null)
        {
            navMeshSurface = FindAnyObjectByType<NavMeshSurface>();
        }

        if (navMeshSurface == null)
        {
            Debug.LogWarning("NavMeshSurface не найден");
            yield break;
        }

        // All loaded NavMesh data is removed first, so the new build is the only navmesh left.
        UnityEngine.AI.NavMesh.RemoveAllNavMeshData();

        navMeshSurface.collectObjects = CollectObjects.All;

        navMeshSurface.BuildNavMesh();

        Debug.Log("Старый NavMesh удалён, новый построен после входа на " + name);
    }
}
