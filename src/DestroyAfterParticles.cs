/*
 * Destroys this object once its particles can have finished, after duration plus the largest start
 * lifetime; for example 1 + 0.5 gives 1.5 seconds. With no ParticleSystem, the object is destroyed
 * at once.
 */
using UnityEngine;

public class DestroyAfterParticles : MonoBehaviour
{
    private ParticleSystem particles;

    private void Awake()
    {
        particles = GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        if (particles == null)
        {
            Destroy(gameObject);
            return;
        }

        Destroy(
            gameObject,
            particles.main.duration + particles.main.startLifetime.constantMax
        );
    }
}
