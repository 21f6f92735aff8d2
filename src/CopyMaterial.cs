/*
 * Swaps this object's renderer material the first time the player stands in its trigger, and
 * reports the zone to ZoneCounter if an instance exists.
 */
using UnityEngine;

public class CopyMaterial : MonoBehaviour
{
    [SerializeField] private Material materialToApply;

    private bool changed;

    private void OnTriggerStay(Collider other)
    {
        if (changed)
        {
            return;
        }

        if (!other.CompareTag("Player"))
        {
            return;
        }

        GetComponent<Renderer>().material = materialToApply;
        // Without this flag, OnTriggerStay would run every physics step and add the zone again
        // each time.
        changed = true;

        if (ZoneCounter.Instance != null)
        {
            ZoneCounter.Instance.AddZone();
        }
    }
}
