/*
 * Holds the menu's audio clips as Inspector fields; MainMenuView picks from them for clickSound
 * and playSound.
 */
using UnityEngine;

public class MainMenuSounds : MonoBehaviour
{
    public AudioClip Click;
    public AudioClip EnergyGain;
    public AudioClip LevelUp;
    public AudioClip OpenCase;
    public AudioClip GainReward;
    public AudioClip BackButton;
    public AudioClip RestoreSettings;
    public AudioClip GunBuySecondary;
    public AudioClip GunBuyMain;
    public AudioClip GunBuySpecial;
    public AudioClip BuyAmmo;
    public AudioClip ModalWindow;
    public AudioClip BuyGrenade;


}
