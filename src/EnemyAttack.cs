/*
 * Melee attack: while this enemy is alive and within attackDistance of the player-tagged object,
 * it triggers the Attack animation and damages the player's PlayerHealth at most once every
 * attackDelay seconds. The damage is applied at once, not timed to the animation.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    [Header("Attack")]
    [SerializeField] private int damage = 10;
    [SerializeField] private float attackDistance = 1.7f;
    [SerializeField] private float attackDelay = 1f;

    [Header("Animation")]
    [SerializeField] private Animator animator;

    private static readonly int AttackHash = Animator.StringToHash("Attack");

    private Transform player;
    private PlayerHealth playerHealth;
    private EnemyHealth enemyHealth;

    private float nextAttackTime;

    private void Awake()
    {
        enemyHealth = GetComponent<EnemyHealth>();

        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");

        if (playerObject != null)
        {
            player = playerObject.transform;
            // PlayerHealth is only looked for on the tagged object itself. If it sits anywhere
            // else, the animation still plays but no damage is dealt.
            playerHealth = playerObject.GetComponent<PlayerHealth>();
        }
    }

    private void Update()
    {
        if (player == null)
        {
            return;
        }

        if (enemyHealth != null && enemyHealth.IsDead)
        {
            return;
        }

        // Distance is measured between pivots in 3D, so height counts. With the default 1.7, an
        // enemy 1.5 to the side and 1 below is about 1.80 away and does not attack.
        if (Vector3.Distance(transform.position, player.position) > attackDistance)
        {
            return;
        }

        if (Time.time < nextAttackTime)
        {
            return;
        }

        Attack();
    }

    private void Attack()
    {
        nextAttackTime = Time.time + attackDelay;

        if (animator != null)
        {
            animator.SetTrigger(AttackHash);
        }

        if (playerHealth != null)
        {
            playerHealth.TakeDamage(damage);
        }
    }
}
