// Stand-in for the "bl_" damage HUD package (outside code, not here): the hero's damage feed and
// the indicators pointing at who hit him. Nothing is drawn; the HUD keeps what it would show.
using System;
using System.Collections.Generic;
using UnityEngine;

public class bl_DamageInfo
{
    public float Damage;
    public GameObject Sender;

    public bl_DamageInfo(float damage)
    {
        Damage = damage;
    }
}

public static class bl_DamageDelegate
{
    public static event Action<bl_DamageInfo> OnDamage = delegate { };

    public static void OnDamageEvent(bl_DamageInfo info)
    {
        OnDamage(info);
    }
}

public static class bl_IndicatorUtils
{
    public static void SetIndicator(GameObject sender)
    {
        bl_IndicatorManager manager = UnityEngine.Object.FindObjectOfType<bl_IndicatorManager>();
        if (manager != null) manager.indicatedSenders.Add(sender);
    }
}

/// <summary>Keeps the senders that hit the hero, for direction indicators.</summary>
public class bl_IndicatorManager : MonoBehaviour
{
    public readonly List<GameObject> indicatedSenders = new List<GameObject>();
    public Transform player;

    public void SetPlayer(Transform target) { player = target; }
}

/// <summary>Counts the hero's health down by the damage it is told about.</summary>
public class bl_HudDamageManager : MonoBehaviour
{
    public float maxHealth;
    public float health;

    public void SetMaxHealth(float value) { maxHealth = value; health = value; }

    void OnEnable() { bl_DamageDelegate.OnDamage += OnDamage; }
    void OnDisable() { bl_DamageDelegate.OnDamage -= OnDamage; }
    void OnDamage(bl_DamageInfo info) { health = Mathf.Max(0f, health - info.Damage); }
}
