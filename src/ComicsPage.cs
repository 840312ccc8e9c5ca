/*
 * Steps one comic page through localized dialog lines and switches its animated layers on and off.
 * The controller calls notifyPageAppear, animate and disable as the page scrolls in and out. The
 * show methods move currentLine through keys and hand off to the controller to turn the page when
 * they run past either end.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicsPage : MonoBehaviour
{

    private string language;
    
    public GameObject[] animatedLayers;
    public string[] keys;
    public Text dialogLabel;
    /// <summary>
    /// Index into keys of the line on the label; notifyPageAppear resets it to 0 each time the page
    /// appears.
    /// </summary>
    private int currentLine;

    private bool bClickLayersPressed;
    public bool bResetClickLayersOnAppear;
    public GameObject[] clickAnimatedObjects;

    public PageAnimationController controller;

    public void notifyPageAppear()
    {
        showFirstLine();
    }
    
    // Use this for initialization
    public void Start ()
    {
        language = Localization.language;
    }
    
    public void animate()
    {
        for (int qq = 0; qq < animatedLayers.Length; ++qq)
        {
            // When bResetClickLayersOnAppear is set, a layer listed in clickAnimatedObjects stays
            // hidden until the page has been clicked once; after that the flag below turns every
            // layer on, and it stays set.
            if (!contains(clickAnimatedObjects,animatedLayers[qq]) || !bResetClickLayersOnAppear)
                animatedLayers[qq].SetActive(true);
            if (bClickLayersPressed)
            {
                animatedLayers[qq].SetActive(true);
            }
        }
    }
    
    public void disable()
    {
        for (int b = 0; b < animatedLayers.Length; ++b)
        {
            animatedLayers[b].SetActive(false);
        }
    }
    
    public void pageClicked()
    {
        // Click layers are switched on only on the first click, but every click also advances the
        // dialog.
        if (!bClickLayersPressed)
        {
            for (int qq = 0; qq < clickAnimatedObjects.Length; ++qq)
            {
                clickAnimatedObjects[qq].SetActive(true);
            }
            bClickLayersPressed = true;
        }
        
        if (!showNextLine())
        {
        }
    }

    public int getCurrentLine()
    {
        return currentLine;
    }

    public int getLinesAmount() { return keys.Length; }

    public void showCurrentLine()
    {
        setLabelText( currentLine );
    }

    public void showFirstLine()
    {
        currentLine = 0;
        setLabelText(currentLine);
    }

    public bool showPrevLine()
    {
        if (currentLine > 0 )
        {
            --currentLine;
            setLabelText(currentLine);
            showCurrentLine();
            return true;
        }
        
        controller.previousPage();
        return true;
    }

    public bool showNextLine()
    {
        // Example: with 3 keys and currentLine 2, the test 3 <= 2 fails and the controller turns
        // the page; with no keys the page turns at once. Both branches return true.
        if (currentLine + 1 <= keys.Length-1)
        {
            ++currentLine;
            
            setLabelText(currentLine);
            showCurrentLine();
            return true;
        }
        
        controller.nextPage();
        return true;
    }

    void clearLabelText()
    {
        dialogLabel.text = string.Empty;
    }
    
    void setLabelText(int index)
    {
        if (index >= 0 && index <= keys.Length-1)
        {
            dialogLabel.text = Localization.value(keys[index], language);
        }
        
        // Turning the label object off and on again makes Unity run its disable and enable
        // callbacks, even when the index is out of range and the text is left unchanged.
        dialogLabel.gameObject.SetActive(false);
        dialogLabel.gameObject.SetActive(true);
    }
    
    private bool contains(GameObject[] array, GameObject containedObject)
    {
       for(int q = 0; q < array.Length; ++q)
       {
           if (array[q] == containedObject)
               return true;
       }

       return false;
    }
}
