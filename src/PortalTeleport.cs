using UnityEngine;

/// <summary>
/// Exit portal trigger: moves the Player-tagged object that enters it to the next floor's exit point,
/// then starts the next floor on the ZoneCounter.
/// </summary>
public class PortalTeleport : MonoBehaviour
{
    [Header("Exit")]
    [SerializeField] private Transform exitPoint;

    public void SetExitPoint(Transform newExitPoint)
    {
        exitPoint = newExitPoint;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (exitPoint == null)
        {
            Debug.LogWarning("PortalTeleport: точка выхода не задана.");
            return;
        }

        if (!other.CompareTag("Player"))
        {
            return;
        }

        // The move comes first, since the cleanup keeps only what lies within cleanupDistance below
        // the player.
        other.transform.position = exitPoint.position;

        Debug.Log("PortalTeleport: игрок перемещён на " + exitPoint.position);

        if (ZoneCounter.Instance != null)
        {
            ZoneCounter.Instance.ResetForNextFloor();
        }
    }
}
