/*
 * Tracks an enemy's hit points and reacts to each hit. Health is clamped to 0..maxHealth, a tinted
 * particle effect spawns at the hit point, and the first child renderer's material flashes
 * briefly. At zero the enemy adds a kill to EnemyKillCounter and is destroyed. Other enemy
 * components read CurrentHealth and IsDead, and damage after death is ignored.
 */
using System.Collections;
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    [SerializeField] private int maxHealth = 100;
    [SerializeField] private Color hitEffectColor = Color.red;

    [Header("Damage Color")]
    [SerializeField] private Color damageColor = Color.gray;
    [SerializeField] private float flashDuration = 0.1f;

    [Header("Hit Effect")]
    [SerializeField] private GameObject hitEffectPrefab;

    private Material material;
    private Color originalColor;

    public int CurrentHealth { get; private set; }
    public int MaxHealth => maxHealth;
    public bool IsDead { get; private set; }

    private void Awake()
    {
        CurrentHealth = maxHealth;

        Renderer renderer = GetComponentInChildren<Renderer>();

        if (renderer != null)
        {
            // Renderer.material returns a copy for this renderer, so the flash recolours only this
            // enemy and not others sharing the material.
            material = renderer.material;
            originalColor = material.color;
        }
    }

    public void TakeDamage(int damage, Vector3 hitPoint)
    {
        if (IsDead)
        {
            return;
        }

        CurrentHealth -= damage;
        // Clamping keeps health from going below zero; negative damage heals, but never past
        // maxHealth. For example, 30 health hit for 50 gives 0.
        CurrentHealth = Mathf.Clamp(CurrentHealth, 0, maxHealth);

        SpawnHitEffect(hitPoint);
        // The flash starts even when the enemy then dies; the coroutine ends when the object is
        // destroyed.
        StartCoroutine(Flash());

        if (CurrentHealth <= 0)
        {
            Die();
        }
    }

    private void SpawnHitEffect(Vector3 hitPoint)
    {
        if (hitEffectPrefab == null)
        {
            return;
        }

        GameObject effect = Instantiate(
            hitEffectPrefab,
            hitPoint,
            Quaternion.identity
        );

        ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem particle in particles)
        {
            ParticleSystem.MainModule main = particle.main;
            // main is a struct, but writes through it change the particle system itself.
            main.startColor = hitEffectColor;
        }
    }

    private IEnumerator Flash()
    {
        if (material == null)
        {
            yield break;
        }

        material.color = damageColor;

        yield return new WaitForSeconds(flashDuration);

        material.color = originalColor;
    }

    private void Die()
    {
        if (IsDead)
        {
            return;
        }

        IsDead = true;

        if (EnemyKillCounter.Instance != null)
        {
            EnemyKillCounter.Instance.AddKill();
        }

        Destroy(gameObject);
    }
}
