using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using EntityId = System.String;

public class RestartController : Controller
{
    bool restarting = false;
    public RestartController()
    { }
    void Start ()
    {
    }
	

	void Update ()
    {
	}


    public override void OnPointerDown(PointerEventData data)
    {
        // The player is killed first, then the scene is reloaded after 2 seconds; a tap while
        // that runs does nothing.
        if (restarting) return;
        restarting = true;
        MainController.instance.GetPlayer().GetComponent<PlayerCharacterController>().Die();
        StartCoroutine(RestartLevel());
    }

    IEnumerator RestartLevel()
    {
        // The restart is reported with the level name.
        AppMetrica.Instance.ReportEvent("level_restart_"+Extensions.GetLevelName());
        Debug.Log("restarting.......");
        yield return new WaitForSeconds(2);
        // The game is closed before the active scene reloads through the loading scene, which
        // also reloads a downloaded level.
        MainProcessLogic.instance.CloseGame();
        MainProcessLogic.instance.postBox.sceneToLoad = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene("loadingscene");
    }
}
