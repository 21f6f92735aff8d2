/*
 * Moves a projectile in a straight line at a fixed speed and damages the first PlayerHealth it
 * touches. It removes itself on hitting any non-trigger collider, or after lifetime seconds.
 * Initialize must be called after Instantiate, because the direction stays zero until then.
 */
using UnityEngine;

public class AlienProjectile : MonoBehaviour
{
    [Header("Projectile")]
    [SerializeField] private float speed = 10f;
    [SerializeField] private float lifetime = 5f;

    [Header("Damage")]
    [SerializeField] private int damage = 10;

    private Vector3 direction;
    private GameObject shooter;

    public void Initialize(Vector3 newDirection, GameObject newShooter)
    {
        direction = newDirection.normalized;
        shooter = newShooter;
    }

    private void Start()
    {
        Destroy(gameObject, lifetime);
    }

    private void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (shooter != null)
        {
            // Contacts with the shooter or any of its children are ignored, so the projectile
            // never hits the object that fired it.
            if (other.gameObject == shooter || other.transform.IsChildOf(shooter.transform))
            {
                return;
            }
        }

        PlayerHealth playerHealth = other.GetComponentInParent<PlayerHealth>();

        if (playerHealth != null)
        {
            playerHealth.TakeDamage(damage);
            Destroy(gameObject);
            return;
        }

        // Other trigger volumes are passed through; only solid colliders destroy the projectile.
        if (other.isTrigger)
        {
            return;
        }

        Destroy(gameObject);
    }
}
