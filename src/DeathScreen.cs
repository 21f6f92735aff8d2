/*
 * Shows a death panel and, once it is shown, reloads the current scene when R is pressed.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class DeathScreen : MonoBehaviour
{
    private bool isShown;

    private void Update()
    {
        if (!isShown)
        {
            return;
        }

        if (Keyboard.current != null &&
            Keyboard.current.rKey.wasPressedThisFrame)
        {
            RestartScene();
        }
    }

    public void Show()
    {
        isShown = true;
        gameObject.SetActive(true);
    }

    private void RestartScene()
    {
        // Time scale is reset first, because it persists across scene loads, and a paused value
        // would leave the reloaded scene frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
