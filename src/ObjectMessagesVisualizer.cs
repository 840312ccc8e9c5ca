/*
 * Keeps the latest 256 messages, each prefixed with its object's name, in a ring buffer on the
 * first instance to wake, optionally showing each one on screen for 3 s.
 */
using UnityEngine;

public class ObjectMessagesVisualizer : MonoBehaviour
{

    public GameObject[] objectPull;
    public string[] messages = new string[MAX_MESSAGES];
    static ObjectMessagesVisualizer instance;
    const int MAX_MESSAGES = 256;
    int counter;
    int ptr;

    void Awake()
    {
        if (instance == null) instance = this;
    }

    public static void ThrowMessage(GameObject _go, string _msg, bool _throwToScreen = false)
    {
        string message = _go.name + ": " + _msg;
        instance.messages[instance.ptr] = message;
        // A ptr of 255 wraps to 0, overwriting the oldest entry; counter stops at 256.
        instance.ptr = (instance.ptr + 1) % MAX_MESSAGES;
        instance.counter = Mathf.Min(instance.counter + 1, MAX_MESSAGES);
        if (_throwToScreen)
            OnScreenMessager.MessageToScreen(message, OnScreenMessager.MesswindowType.info, 3f);
    }
}
