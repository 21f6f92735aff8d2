/*
 * Keeps a global kill count, reachable through the static Instance, which is whichever counter
 * woke last. The count is shown as six zero-padded digits, so 42 becomes 000042.
 */
using UnityEngine;
using TMPro;

public class EnemyKillCounter : MonoBehaviour
{
    [SerializeField] private TMP_Text killCounterText;

    private int killedEnemies;

    public static EnemyKillCounter Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        UpdateUI();
    }

    public void AddKill()
    {
        killedEnemies++;
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (killCounterText == null)
        {
            return;
        }

        killCounterText.text = killedEnemies.ToString("D6");
    }
}
