/*
 * Freezes game time as soon as the object wakes, and restores normal time scale when
 * comicsFinished hides the comics canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicsTest : MonoBehaviour
{
    public Canvas comicsCanvas;

    private Text textComponent;
    private string key;

    // Method is called first
    void Awake()
    {
        stop();
    }


    private void stop()
    {
        Time.timeScale = 0f;
    }


    public void comicsFinished()
    {
        comicsCanvas.gameObject.SetActive(false);
        Time.timeScale = 1f;
    }

    private void getLocalizationFile()
    {
        textComponent.text = Localization.value(key, "RU");
    }

}
