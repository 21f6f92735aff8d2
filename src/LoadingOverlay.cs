/*
 * Loading screen reachable through the static Instance; it starts hidden and is shown above its
 * sibling UI elements.
 */
using UnityEngine;

public class LoadingOverlay : MonoBehaviour
{
    public static LoadingOverlay Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Moving to the last sibling draws it after, and so above, the other children of its
        // parent.
        transform.SetAsLastSibling();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
