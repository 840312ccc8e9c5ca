/*
 * Binds the in-level settings sliders to the shared game data. On enable it copies the stored
 * music, sound, volume, difficulty and sensitivity onto the sliders, and each handler writes a
 * slider change back. On disable the game data is saved to file.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


public class InGameSettings : MonoBehaviour
{
    GameData gameData;

    void OnEnable()
    {
        // Cached before the sliders are set, since the handlers below read this field.
        gameData = MainProcessLogic.instance.postBox.gameData;
        LoadSetupGameDataValues();
    }

    void OnDisable()
    {
        new Service.GameDataFileWork().SaveGameData(MainProcessLogic.instance.postBox.gameData);
    }

    void LoadSetupGameDataValues()
    {
        Transform canvas = GameObject.Find("InGameCanvas").transform;
        Transform settingsScrollView = canvas.SearchHierarchyForChild("SettingsScrollView", true);

        var gd = MainProcessLogic.instance.postBox.gameData;
        settingsScrollView.SearchHierarchyForChild("MusicToggleSlider", true)
            .GetComponent<Slider>().value = Convert.ToInt16(gd.getMusicState());

        settingsScrollView.SearchHierarchyForChild("SoundToggle", true)
            .GetComponent<Slider>().value = Convert.ToInt16(gd.getSoundState());

        settingsScrollView.SearchHierarchyForChild("VolumeSlider", true)
            .GetComponent<Slider>().value = gd.getVolumeData();

        settingsScrollView.SearchHierarchyForChild("DifficultySlider", true)
            .GetComponent<Slider>().value = gd.getDifficultyLevel();

        settingsScrollView.SearchHierarchyForChild("SensivitySlider", true)
            .GetComponent<Slider>().value = gd.getSensitivityLevel();

    }


    public void OnMusicTogle(float value)
    {
        // Any non-zero slider value counts as on.
        bool state = Convert.ToBoolean(value);
        gameData.setMusicState(state);
    }

    public void OnSoundToggle(float value)
    {
        bool state = Convert.ToBoolean(value);
        gameData.setSoundState(state);
    }

    public void OnVolumeChange(float value)
    {
        gameData.setVolumeData(value);
        // The volume also applies at once to the global audio listener.
        AudioListener.volume = value;
    }

    public void OnDifficultyChange(float value)
    {

        // Convert rounds to the nearest integer with halves to even: 2.5 becomes 2 and 2.6 becomes
        // 3.
        gameData.setDifficultyLevel(Convert.ToInt16(value));
    }

    public void OnSensivityChange(float value)
    {
        gameData.setSensitivityLevel(value);
    }

}
