/*
 * Drives a boss health bar: Init sets the bar's maximum and the title text, and SetHealth moves
 * the bar and shows the damage amount as a HUD message.
 */
using UnityEngine;

using UnityEngine.UI;
public class BossInfoPanel : MonoBehaviour
{
    public HealthChange healthChangeScript;

    float maxHealth = 1000;
    // Use this for initialization
    void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DebugAction()
    {

    }

    public void Init(float _maxHealth, string _title)
    {
        maxHealth = _maxHealth;
        healthChangeScript.Initialize(maxHealth);
        transform.SearchHierarchyForChild("title", false).GetComponent<Text>().text = _title;
    }

    public void SetHealth(float _newHealth, float _delta)
    {
        // A zero or negative health leaves both the bar and the HUD message untouched.
        if (_newHealth <= 0)
        {
            return;
        }

        healthChangeScript.SetHealthValue(Mathf.Clamp(_newHealth, 0, maxHealth));
        OnScreenMessager.MessageToScreen(((int)_delta).ToString(), OnScreenMessager.MesswindowType.fromhud, 1);
    }
}
