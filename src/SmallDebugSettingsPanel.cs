/*
 * A debug panel that edits three AutoFire tuning values through input fields. When enabled, it
 * polls in real time for the player's AutoFire and fills the fields from it. After that, Update
 * writes the field texts back every frame. A messenger callback shows the panel and freezes game
 * time while the panel is shown.
 */
using System.Collections; 
using UnityEngine;
using UnityEngine.UI;

public class SmallDebugSettingsPanel:MonoBehaviour {
    public InputField threshold;
    public InputField normal;
    public InputField aimed;
    
    public AutoFire autofire;
    
    private void Start() {
      
    }
    
    private void Update () {
        try {
            
        // Any exception is swallowed: a text that doesn't parse, or a missing autofire. The fields
        // after the failing one are then not written that frame.
        autofire.threshold=System.Convert.ToSingle(threshold.text);
        autofire.normalFireDistance=System.Convert.ToSingle(normal.text);
        autofire.aimedFireDistance=System.Convert.ToSingle(aimed.text);
        } catch {}
      
    }
    
    void OnEnable() {
        StartCoroutine(InitDebugPanel());
    }
    
    public void OnMSGStateChange(Messenger _messager) {
         UnityEngine.Debug.Log("switched "+_messager.GetlocalShowFlag());
        if(_messager.GetlocalShowFlag()) {
            // Game time is frozen while the panel is shown and set back to Defaults.TimeScale when
            // it is hidden.
            Time.timeScale=0;
            gameObject.SetActive(_messager.GetlocalShowFlag());
        }else {
            Time.timeScale=Defaults.TimeScale;
            gameObject.SetActive(_messager.GetlocalShowFlag());
        }
        
        
    }
    
    private IEnumerator InitDebugPanel() {
        while(true) {
            if(autofire!=null) {
            threshold.text=autofire.threshold.ToString();
            normal.text=autofire.normalFireDistance.ToString();
            aimed.text=autofire.aimedFireDistance.ToString();
            break;
            }else {
                var player=MainProcessLogic.GetPlayer(false);
                if(player!=null) {
                    autofire=player.GetComponent<AutoFire>();
                }
            }
            // A real-time wait keeps the polling going even while timeScale is 0.
            yield return new WaitForSecondsRealtime(0.3f);
        }
        
        
    }
}
