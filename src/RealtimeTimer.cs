using System;
using UnityEngine;

/// <summary>
/// Counts real time, also across runs: regains energy (one unit per energyRegainSeconds since the
/// stored check time) and counts the weapon trial down.
/// </summary>
public class RealtimeTimer : MonoBehaviour
{
    public float energyRegainSeconds = 600f;
    public float weaponDemoSeconds = 300f;
    public MarketView marketView;

    // Seconds since 1970 (UTC) when the run started; the frame clock's real time is added to it.
    static readonly double runStart = (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;

    IMainMenuView view;
    double lastTimeChecked;
    double weaponDemoEnd = -1;
    int weaponDemoShown = -1;

    static double Now
    {
        get { return runStart + Time.realtimeSinceStartup; }
    }

    public void init(IMainMenuView view, double lastTimeChecked)
    {
        this.view = view;
        // A save that never checked starts counting now.
        this.lastTimeChecked = lastTimeChecked > 0 ? lastTimeChecked : Now;
        checkEnergy();
    }

    public void startWeaponDemo()
    {
        weaponDemoEnd = Now + weaponDemoSeconds;
    }

    void Update()
    {
        if (view == null)
            return;
        checkEnergy();
        checkWeaponDemo();
    }

    void checkEnergy()
    {
        int gained = (int)((Now - lastTimeChecked) / energyRegainSeconds);
        if (gained <= 0)
            return;
        lastTimeChecked += gained * energyRegainSeconds;
        view.addEnergy(gained);
        view.saveEnergyTimerLastTimeChecked(lastTimeChecked, DateTime.UnixEpoch.AddSeconds(lastTimeChecked).ToString("u"));
    }

    void checkWeaponDemo()
    {
        if (weaponDemoEnd < 0)
            return;
        int left = Mathf.Max(0, (int)Math.Ceiling(weaponDemoEnd - Now));
        if (left != weaponDemoShown)
        {
            weaponDemoShown = left;
            view.updateWeaponDemoTimer(left, (int)weaponDemoSeconds);
        }
        if (left == 0)
        {
            weaponDemoEnd = -1;
            weaponDemoShown = -1;
            marketView.testModeFinished();
        }
    }
}
