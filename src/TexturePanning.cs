/*
 * Scrolls the main texture of the attached UI Image's material horizontally, using unscaled time
 * so it keeps moving when the time scale is zero.
 */
using UnityEngine;

public class TexturePanning : MonoBehaviour {

    float offset;
    float rotate = 0;
    float scrollSpeed = 0.5f;
    Renderer renderer;
    Vector2 offsetVector;


    void Awake() 
    {
        renderer = GetComponent<Renderer>();
    }

    void Update()
    {
        // The offset grows by 0.5 / 10 = 0.05 UV units each second.
        offset += Time.unscaledDeltaTime * scrollSpeed / 10;
        offsetVector = new Vector2(offset, 0);
        GetComponent<UnityEngine.UI.Image>().material.SetTextureOffset("_MainTex", offsetVector);
    }

  
}
