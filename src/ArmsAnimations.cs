/*
 * Fires the Animator's Fire trigger for the arms, and falls back to an Animator on the same object
 * when none is assigned.
 */
using UnityEngine;

public class ArmsAnimations : MonoBehaviour
{
    [SerializeField] private Animator animator;

    private static readonly int FireHash = Animator.StringToHash("Fire");

    private void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    public void PlayFire()
    {
        animator.SetTrigger(FireHash);
    }
}
