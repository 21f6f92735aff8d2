/*
 * Lets the player open a door by pressing the interact action while inside this trigger. Start
 * finds the door Animator among the children, and a child named Interaction anywhere under the
 * player-tagged object, which serves as the prompt. Entering the trigger shows the prompt, and
 * leaving or opening hides it. Opening sets the Animator's Open trigger once, and nothing here
 * closes the door again. A static count shared by all doors decides when the shared input action
 * may be disabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DoorInteraction : MonoBehaviour
{
    [Header("Input")]
    [SerializeField] private InputActionReference interactAction;

    private Animator animator;
    private GameObject interactionText;

    private bool playerInside;
    private bool isOpen;

    // Enabled doors that use an interact action; the shared action is disabled only with the last.
    private static int enabledDoors;

    private void Start()
    {
        // Inactive children are included, so an Animator on a disabled child is still found.
        animator = GetComponentInChildren<Animator>(true);

        if (animator == null)
        {
            Debug.LogError("DoorInteraction: Animator не найден.");
        }

        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");

        if (playerObject == null)
        {
            Debug.LogError("DoorInteraction: Player с тегом Player не найден.");
            return;
        }

        // Inactive children are searched too, since the prompt may be hidden; the first object
        // with that name is used.
        Transform[] allChildren = playerObject.GetComponentsInChildren<Transform>(true);

        foreach (Transform child in allChildren)
        {
            if (child.name == "Interaction")
            {
                interactionText = child.gameObject;
                break;
            }
        }

        if (interactionText == null)
        {
            Debug.LogError("DoorInteraction: InteractionText внутри Player не найден.");
            return;
        }

        interactionText.SetActive(false);
    }

    private void OnEnable()
    {
        if (interactAction != null)
        {
            // The count only rises when an action is assigned, matching the same check in
            // OnDisable, so the count stays balanced.
            enabledDoors++;
            interactAction.action.Enable();
        }
    }

    private void OnDisable()
    {
        // The action asset is shared, so it stays enabled while any other door still uses it.
        if (interactAction != null && --enabledDoors == 0)
        {
            interactAction.action.Disable();
        }
    }

    private void Update()
    {
        // Once the door is open, further input is ignored.
        if (!playerInside || isOpen)
        {
            return;
        }

        if (interactAction == null)
        {
            return;
        }

        if (interactAction.action.WasPressedThisFrame())
        {
            OpenDoor();
        }
    }

    private void OpenDoor()
    {
        // Without an Animator, the door stays closed and the prompt stays visible.
        if (animator == null)
        {
            return;
        }

        isOpen = true;
        animator.SetTrigger("Open");

        if (interactionText != null)
        {
            interactionText.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        playerInside = true;

        // An opened door never shows the prompt again.
        if (!isOpen && interactionText != null)
        {
            interactionText.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        playerInside = false;

        if (interactionText != null)
        {
            interactionText.SetActive(false);
        }
    }
}
