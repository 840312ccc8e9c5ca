using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A health bar: its fill shows the health left out of the maximum it was initialized with.
/// </summary>
public class HealthChange : MonoBehaviour
{
    public Image healthFill;
    float maxHealth = 1f;

    public void Initialize(float max)
    {
        maxHealth = max;
        SetHealthValue(max);
    }

    public void SetHealthValue(float health)
    {
        healthFill.fillAmount = maxHealth > 0 ? health / maxHealth : 0f;
    }
}
