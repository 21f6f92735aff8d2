using UnityEngine;

/// <summary>
/// Player health: every hit flashes the damage overlay; the hit that takes the last of it shows the
/// death screen and stops time.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    [Header("Health")]
    [SerializeField] private int maxHealth = 100;

    [Header("UI")]
    [SerializeField] private DamageOverlay damageOverlay;
    [SerializeField] private DeathScreen deathScreen;

    private bool isDead;

    public int CurrentHealth { get; private set; }

    private void Awake()
    {
        CurrentHealth = maxHealth;
    }

    public void TakeDamage(int damage)
    {
        if (isDead)
        {
            return;
        }

        CurrentHealth = Mathf.Clamp(CurrentHealth - damage, 0, maxHealth);

        if (damageOverlay != null)
        {
            damageOverlay.ShowDamage();
        }

        if (CurrentHealth > 0)
        {
            return;
        }

        Die();
    }

    private void Die()
    {
        isDead = true;

        Debug.Log("PlayerHealth: игрок погиб.");

        if (deathScreen != null)
        {
            deathScreen.Show();
        }

        // DeathScreen sets the time scale back to 1 before it reloads the scene.
        Time.timeScale = 0f;
    }
}
