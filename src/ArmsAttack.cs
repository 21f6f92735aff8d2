/*
 * Handles the player's hold-to-fire attack: while the fire action is held, it attacks at most once
 * every attackDelay seconds. Each attack plays the arms animation and a pitch-varied shot sound.
 * It then casts a ray from the finger muzzle along the camera's forward direction and damages any
 * EnemyHealth on the hit collider or its parents. The ray is drawn briefly with a LineRenderer.
 * The input action is enabled and disabled along with this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class ArmsAttack : MonoBehaviour
{
    [SerializeField] private InputActionReference fireAction;
    [SerializeField] private ArmsAnimations armsAnimations;

    [Header("Attack")]
    [SerializeField] private float attackDelay = 0.5f;
    [SerializeField] private float range = 50f;
    [SerializeField] private int damage = 20;
    [SerializeField] private float rayDuration = 0.08f;

    [Header("Ray")]
    [SerializeField] private Transform fingerMuzzle;
    [SerializeField] private Camera playerCamera;
    [SerializeField] private LineRenderer lineRenderer;

    [Header("Sound")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip shootSound;

    private float nextAttackTime;

    private void Awake()
    {
        if (armsAnimations == null)
        {
            armsAnimations = GetComponent<ArmsAnimations>();
        }

        if (playerCamera == null)
        {
            playerCamera = Camera.main;
        }

        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        if (lineRenderer != null)
        {
            // Hidden at the start so the beam only shows while ShowRay runs.
            lineRenderer.enabled = false;
        }
    }

    private void OnEnable()
    {
        if (fireAction != null)
        {
            fireAction.action.Enable();
        }
    }

    private void OnDisable()
    {
        if (fireAction != null)
        {
            fireAction.action.Disable();
        }
    }

    private void Update()
    {
        if (fireAction == null)
        {
            return;
        }

        // IsPressed is checked instead of a press event, so holding the button keeps firing at the
        // attackDelay rate.
        if (!fireAction.action.IsPressed())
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
        // The cooldown is set before any early return, so a missing camera or muzzle still uses up
        // the shot timing.
        nextAttackTime = Time.time + attackDelay;

        if (armsAnimations != null)
        {
            armsAnimations.PlayFire();
        }

        if (audioSource != null && shootSound != null)
        {
            // A random pitch between 0.95 and 1.05 varies repeated shots; the pitch stays on the
            // AudioSource afterwards.
            audioSource.pitch = Random.Range(0.95f, 1.05f);
            audioSource.PlayOneShot(shootSound);
        }

        if (playerCamera == null || fingerMuzzle == null)
        {
            return;
        }

        Vector3 rayStart = fingerMuzzle.position;
        // The ray starts at the muzzle but follows the camera's forward vector, so it runs
        // parallel to the view centre rather than meeting it.
        Vector3 rayDirection = playerCamera.transform.forward;
        // End point used on a miss: a muzzle at the origin with forward (0,0,1) and range 50 gives
        // (0,0,50).
        Vector3 endPoint = rayStart + rayDirection * range;

        if (Physics.Raycast(rayStart, rayDirection, out RaycastHit hit, range))
        {
            endPoint = hit.point;

            EnemyHealth enemyHealth = hit.collider.GetComponentInParent<EnemyHealth>();

            if (enemyHealth != null)
            {
                enemyHealth.TakeDamage(damage, hit.point);
            }
        }

        if (lineRenderer != null)
        {
            StartCoroutine(ShowRay(endPoint));
        }
    }

    private IEnumerator ShowRay(Vector3 hitPoint)
    {
        lineRenderer.enabled = true;

        float timer = 0f;

        while (timer < rayDuration)
        {
            timer += Time.deltaTime;

            // The start is reset every frame so the line follows the moving muzzle, while the end
            // stays where the ray stopped.
            lineRenderer.SetPosition(0, fingerMuzzle.position);
            lineRenderer.SetPosition(1, hitPoint);

            yield return null;
        }

        lineRenderer.enabled = false;
    }
}
