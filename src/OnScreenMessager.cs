/*
 * Routes screen messages by window type through one static instance. Info messages show at once in
 * every box of that type, and popups wait in a queue that releases one at most every 0.8 s.
 * Fromhud text goes to the flying HUD dispatcher found under the in-game canvas. Each shown box
 * subscribes itself to the instance's per-frame update, counts down on unscaled time so it runs
 * while paused, and unsubscribes once hidden.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;

public class OnScreenMessager : MonoBehaviour
{
    public enum MesswindowType
    {
        none, popup, info, fromhud
    }

    [Serializable]
    public class MessageBoxItem
    {
        public Text txtComp;
        public GameObject infoBox;
        public Color TextColor;
        /// <summary>
        /// Visibility left: 1 when shown, counting down toward 0; HideMessBox sets it to -1.
        /// </summary>
        float _alphaK = 0;

        public MesswindowType mwindowType;
        float duration = 1;
        public void OnUpdate(float _deltaTime)
        {
            // Only popups fade their text; other types stay opaque and simply hide once the
            // duration has passed.
            if (mwindowType == MesswindowType.popup)
            {
                if (_alphaK > 0)
                {
                    if (txtComp != null && !txtComp.enabled)
                    {
                        txtComp.enabled = true;
                    }

                    // With a 2 s duration the alpha drops 0.5 per unscaled second, so the text is
                    // gone after about 2 s.
                    _alphaK -= (_deltaTime / duration);
                    if (txtComp != null)
                        txtComp.color = new Color(TextColor.r, TextColor.g, TextColor.b, _alphaK);
                }
                else
                {
                    if (txtComp != null)
                    {
                        if (txtComp.enabled)
                        {
                            txtComp.enabled = false;
                        }
                    }
                    if (infoBox != null)
                    {
                        infoBox.SetActive(false);
                    }

                    // Removing the handler during the onUpdate call does not stop that call, since
                    // delegates are immutable; it takes effect next frame.
                    instance.onUpdate -= this.OnUpdate;
                }
            }
            else
            {
                // infoBox
                if (_alphaK > 0)
                {
                    _alphaK -= (_deltaTime / duration);
                }
                else
                {
                    HideMessBox();
                }
            }
        }

        public void HideMessBox()
        {
            _alphaK = -1;
            if (txtComp != null)
            {
                if (txtComp.enabled)
                {
                    txtComp.enabled = false;
                }
            }
            if (infoBox != null)
            {
                infoBox.SetActive(false);
            }

            instance.onUpdate -= this.OnUpdate;
        }

        public void ShowMessBox(string _message, float _duration)
        {
            // Removing first keeps a box that is shown again while still visible from being
            // subscribed twice; the new text and a reset alpha replace the old ones.
            instance.onUpdate -= this.OnUpdate;
            instance.onUpdate += this.OnUpdate;
            if (txtComp != null)
            {
                txtComp.enabled = true;
                txtComp.text = _message;
            }
            if (infoBox != null)
            {
                infoBox.SetActive(true);
                Text boxText = infoBox.GetComponentInChildren<Text>();
                boxText.text = _message;
                Debug.Log(infoBox.GetComponentInChildren<Text>().font.ToString(), false, null);
            }

            duration = _duration;
            _alphaK = 1;
        }


    }

    class PopUpMessQueue
    {
        System.Action<string, MesswindowType, float> instantmessageToScreen;
        const float TIME_THRESHOLD_TO_NEW = 0.8f;

        public List<string> msgs = new List<string>();
        public List<float> durations = new List<float>();
        /// <summary>
        /// Starting at -10 lets the first queued popup show on the first update.
        /// </summary>
        float timer = -10f;

        public PopUpMessQueue(System.Action<string, MesswindowType, float> _instantmessageToScreen)
        {
            instantmessageToScreen = _instantmessageToScreen;
        }

        public void Add(string str, float value)
        {
            msgs.Add(str);
            durations.Add(value);
        }

        public void UpDate()
        {
            // After 0.8 s the next popup replaces the current one, even if the current one's
            // duration is longer.
            if (msgs.Count > 0 && Time.unscaledTime - timer > TIME_THRESHOLD_TO_NEW)
            {
                instantmessageToScreen(msgs[0], MesswindowType.popup, durations[0]);
                msgs.RemoveAt(0);
                durations.RemoveAt(0);
                timer = Time.unscaledTime;
            }
        }
    }

    static OnScreenMessager instance = null;

    Color TextColor;
    public float minAlpha;
    public float maxAlpha = 1f;

    /// <summary>
    /// Starts as an empty lambda so it can be invoked with no subscribers.
    /// </summary>
    System.Action<float> onUpdate = (float deltaTime) => { };

    private Text txtComp;

    FlyHUDMessageDispatcher _flyHUDMessage;
    private FlyHUDMessageDispatcher flyHUDMessage
    {
        get
        {
            // Looked up lazily, and again on each access while still null, so a dispatcher that
            // appears later is still found.
            if (_flyHUDMessage == null)
            {
                _flyHUDMessage = GetFlyHUDMessageScriptFromCanvasObject();
            }
            return _flyHUDMessage;
        }
    }

    public MessageBoxItem[] mboxItems;
    PopUpMessQueue popUpMessQueue;
    private void Awake()
    {
        // Only the first messager becomes the static instance that every static call uses; every
        // messager still builds its own queue.
        if (instance == null)
        {
            instance = this;
            
        }
        popUpMessQueue = new PopUpMessQueue(
            _instantmessageToScreen:this.InstantMessageToScreen
            );
    }

    FlyHUDMessageDispatcher GetFlyHUDMessageScriptFromCanvasObject()
    {
        FlyHUDMessageDispatcher flyComp = null;
        try
        {
            flyComp =  MainProcessLogic.GetMainInGameCanvas().SearchHierarchyForChild("FromHUDMessage", false).GetComponent<FlyHUDMessageDispatcher>();
        }
        catch
        {
            // Any failure along the lookup chain, such as a missing child, gives null.
            Debug.Log("Can't find HUDMessage canvas", true, null);
            return null;
        }

        return flyComp;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        onUpdate(Time.unscaledDeltaTime);
        popUpMessQueue.UpDate();
    }

    public static void HideMessageBox(MesswindowType messType)
    {
        foreach (MessageBoxItem mboxItem in instance.mboxItems)
        {
            if (messType == mboxItem.mwindowType)
            {
                mboxItem.HideMessBox();
            }
        }
    }

    public void InfoMessage(string _msg)
    {
        MessageToScreen(_msg, MesswindowType.info, 2f);
    }

    public void PopUpMessage(string _msg)
    {
        MessageToScreen(_msg, MesswindowType.popup, 2f);
    }

    /// <summary>
    /// The none type matches no case and shows nothing; every path goes through the static
    /// instance.
    /// </summary>
    public static void MessageToScreen(string _msg, MesswindowType messType, float duration = 1f)
    {
        switch (messType)
        {
            case MesswindowType.info:
                {
                    instance.InstantMessageToScreen(_msg, messType, duration);
                }
                break;
            case MesswindowType.popup:
                {
                    instance.popUpMessQueue.Add(_msg, duration);
                }
                break;
            case MesswindowType.fromhud:
                {
                    instance.ShowHudMessage(_msg);
                }
                break;
        }
    }

    public void InstantMessageToScreen(string _msg, MesswindowType messType, float duration = 1f)
    {
        // Uses the static instance's boxes, even when called on another messager.
        foreach (MessageBoxItem mboxItem in instance.mboxItems)
        {
            if (messType == mboxItem.mwindowType)
            {
                mboxItem.ShowMessBox(_msg, duration);
            }
        }
    }

    void ShowHudMessage(string _msg)
    {
        if (flyHUDMessage == null)
        {
            return;
        }
        flyHUDMessage.PrintHUDMessage(_msg);


    }
}
