/*
 * Init must run before StartFly: it captures the anchored start that every flight is reset to and
 * hides the object. Update runs only while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD text that flies up, drifting to one side, and goes after flyTime seconds.
/// </summary>
public class FlyMessage : MonoBehaviour
{
    public Text messageText;
    public float flyTime = 1f;
    public float flySpeed = 100f;

    float side;
    float timeLeft;
    Vector2 startPosition;

    public void Init(bool leftSide)
    {
        side = leftSide ? -1f : 1f;
        startPosition = ((RectTransform)transform).anchoredPosition;
        gameObject.SetActive(false);
    }

    public void StartFly(string message)
    {
        messageText.text = message;
        ((RectTransform)transform).anchoredPosition = startPosition;
        timeLeft = flyTime;
        gameObject.SetActive(true);
    }

    void Update()
    {
        // Unscaled time keeps the message moving and expiring even with timeScale at zero. Each
        // second it drifts flySpeed/2 to its side and flySpeed up.
        timeLeft -= Time.unscaledDeltaTime;
        ((RectTransform)transform).anchoredPosition += new Vector2(side * 0.5f, 1f) * flySpeed * Time.unscaledDeltaTime;
        if (timeLeft <= 0f)
            gameObject.SetActive(false);
    }
}
