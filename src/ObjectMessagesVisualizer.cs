using UnityEngine;

/// <summary>
/// The ThrowMessage body is empty, so messages are neither stored nor shown.
/// </summary>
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
        // The first instance wins; later ones do not replace it.
        if (instance == null) instance = this;
    }

    public static void ThrowMessage(GameObject _go, string _msg, bool _throwToScreen = false)
    {

    }
}
