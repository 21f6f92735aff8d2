/*
 * Shows an enemy's health as current/max text. The text stays hidden until the first damage, then
 * turns green, yellow or red by the fraction left. LateUpdate turns this object to face away from
 * the camera, so the world-space text reads the right way round.
 */
using UnityEngine;
using TMPro;

public class EnemyHealthUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI healthText;

    private EnemyHealth enemyHealth;
    private Camera playerCamera;
    private bool isVisible;

    private void Awake()
    {
        enemyHealth = GetComponentInParent<EnemyHealth>();

        if (healthText == null)
        {
            healthText = GetComponentInChildren<TextMeshProUGUI>(true);
        }
    }

    private void Start()
    {
        playerCamera = Camera.main;

        if (healthText != null)
        {
            healthText.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (enemyHealth == null || healthText == null)
        {
            return;
        }

        int currentHealth = enemyHealth.CurrentHealth;
        int maxHealth = enemyHealth.MaxHealth;

        // Once shown, the text is never hidden again by this code.
        if (!isVisible && currentHealth < maxHealth)
        {
            healthText.gameObject.SetActive(true);
            isVisible = true;
        }

        if (!isVisible)
        {
            return;
        }

        healthText.text = $"{currentHealth}/{maxHealth}";

        // The cast avoids integer division. For example, 65/100 gives 0.65, which is yellow
        // because it is not above 0.7; exactly 0.7 is yellow and exactly 0.3 is red.
        float percent = (float)currentHealth / maxHealth;

        if (percent > 0.7f)
        {
            healthText.color = Color.green;
        }
        else if (percent > 0.3f)
        {
            healthText.color = Color.yellow;
        }
        else
        {
            healthText.color = Color.red;
        }
    }

    private void LateUpdate()
    {
        if (playerCamera == null)
        {
            playerCamera = Camera.main;
        }

        if (playerCamera == null)
        {
            return;
        }

        // Points the object's forward axis from the camera towards the text, so UI text faces the
        // camera. Running in LateUpdate uses positions after this frame's movement.
        transform.rotation = Quaternion.LookRotation(
            transform.position - playerCamera.transform.position,
            Vector3.up
        );
    }
}
