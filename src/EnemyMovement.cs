/*
 * Chases the player-tagged object with a NavMeshAgent. While within detectionDistance, it sets a
 * new destination every frame; beyond it, the agent stops and its path is cleared. Awake
 * overwrites the agent's stoppingDistance with this component's value.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class EnemyMovement : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private float detectionDistance = 100f;
    [SerializeField] private float stoppingDistance = 1.5f;

    private NavMeshAgent agent;
    private Transform player;
    private EnemyHealth enemyHealth;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        enemyHealth = GetComponent<EnemyHealth>();

        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");

        if (playerObject != null)
        {
            player = playerObject.transform;
        }

        agent.stoppingDistance = stoppingDistance;
    }

    private void Update()
    {
        if (player == null)
        {
            return;
        }

        // isStopped, SetDestination and ResetPath need an agent placed on a navmesh, so an agent
        // off it simply waits.
        if (!agent.isOnNavMesh)
        {
            return;
        }

        if (Vector3.Distance(transform.position, player.position) > detectionDistance)
        {
            StopMoving();
            return;
        }

        agent.isStopped = false;
        agent.SetDestination(player.position);
    }

    private void MoveToPlayer()
    {
        agent.isStopped = false;
        agent.SetDestination(player.position);
    }

    /// <summary>
    /// ResetPath also drops the current route, so movement only resumes with the next
    /// SetDestination.
    /// </summary>
    public void StopMoving()
    {
        if (!agent.isOnNavMesh)
        {
            return;
        }

        agent.isStopped = true;
        agent.ResetPath();
    }
}
