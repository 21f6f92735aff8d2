/*
 * Makes an enemy face the player-tagged object on the horizontal plane once it is within
 * attackDistance, and fire the projectile prefab from a child named FirePoint at most once per
 * attackCooldown seconds. Awake looks up the fire point and the player a single time, and Update
 * does nothing while either is missing. Each shot passes the aim direction and this object to
 * AlienProjectile.Initialize, so the projectile knows how to move and which object fired it.
 */
using UnityEngine;

public class AlienAttack : MonoBehaviour
{
    [Header("Attack")]
    [SerializeField] private float attackDistance = 12f;
    [SerializeField] private float attackCooldown = 1.5f;

    [Header("Projectile")]
    [SerializeField] private GameObject projectilePrefab;

    private Transform player;
    private Transform firePoint;
    /// <summary>
    /// Time.time at which the next shot is allowed. It starts at 0, so the first shot fires on the
    /// first frame the player is in range.
    /// </summary>
    private float nextAttackTime;

    private void Awake()
    {
        firePoint = transform.Find("FirePoint");

        if (firePoint == null)
        {
            Debug.LogError("AlienAttack: FirePoint не найден.");
        }

        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");

        if (playerObject != null)
        {
            player = playerObject.transform;
        }
        else
        {
            Debug.LogError("AlienAttack: Player не найден.");
        }
    }

    private void Update()
    {
        if (player == null || firePoint == null)
        {
            return;
        }

        if (Vector3.Distance(transform.position, player.position) > attackDistance)
        {
            return;
        }

        LookAtPlayer();

        if (Time.time >= nextAttackTime)
        {
            Shoot();
            nextAttackTime = Time.time + attackCooldown;
        }
    }

    private void LookAtPlayer()
    {
        Vector3 direction = player.position - transform.position;
        // Zeroing y keeps the alien upright; without it, a player above or below would tilt it.
        direction.y = 0f;

        // Skips turning when the flattened direction is about zero, such as a player straight
        // above, where LookRotation has no direction to use.
        if (direction.sqrMagnitude < 0.001f)
        {
            return;
        }

        transform.rotation = Quaternion.LookRotation(direction);
    }

    private void Shoot()
    {
        if (projectilePrefab == null)
        {
            return;
        }

        // Aims one unit above the player's transform position rather than at it; a player at
        // (0,0,10) is aimed at (0,1,10).
        Vector3 targetPosition = player.position + Vector3.up;
        Vector3 direction = (targetPosition - firePoint.position).normalized;

        GameObject projectileObject = Instantiate(
            projectilePrefab,
            firePoint.position,
            Quaternion.LookRotation(direction)
        );

        AlienProjectile projectile = projectileObject.GetComponent<AlienProjectile>();

        if (projectile != null)
        {
            // A prefab without AlienProjectile still spawns, but it never gets a direction or a
            // shooter.
            projectile.Initialize(direction, gameObject);
        }
    }
}
