/*
 * Flashes the attached Image to maxAlpha and fades it back to transparent over fadeDuration
 * whenever ShowDamage is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DamageOverlay : MonoBehaviour
{
    [SerializeField] private float maxAlpha = 0.5f;
    [SerializeField] private float fadeDuration = 0.4f;

    private Image overlayImage;
    private Coroutine fadeCoroutine;

    private void Awake()
    {
        overlayImage = GetComponent<Image>();
        SetAlpha(0f);
    }

    public void ShowDamage()
    {
        // A new hit restarts the fade from maxAlpha, so two fades never change the alpha at the
        // same time.
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }

        fadeCoroutine = StartCoroutine(FadeOverlay());
    }

    private IEnumerator FadeOverlay()
    {
        SetAlpha(maxAlpha);

        float timer = 0f;

        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;

            // With maxAlpha 0.5 and fadeDuration 0.4, a timer of 0.2 gives alpha 0.25. Lerp clamps
            // its factor, so a timer past the duration gives 0.
            float alpha = Mathf.Lerp(maxAlpha, 0f, timer / fadeDuration);
            SetAlpha(alpha);

            yield return null;
        }

        SetAlpha(0f);
        fadeCoroutine = null;
    }

    private void SetAlpha(float alpha)
    {
        Color color = overlayImage.color;
        color.a = alpha;
        overlayImage.color = color;
    }
}
