/*
 * Builds a fixed pool of flying HUD message objects from a prefab at start and hands each new
 * message to the next one in turn.
 */
using UnityEngine;


public class FlyHUDMessageDispatcher : MonoBehaviour
{
    int indexer = 0;

    FlyMessage[] componentsFlyingMessages;
    public int MAX_MESSAGE_COUNT = 10;

    public GameObject FlyMessagePrefab;
    
    void Start ()
    {
        BornMessagesObjects();
    }

    public void BornMessagesObjects()
    {
        componentsFlyingMessages = new FlyMessage[MAX_MESSAGE_COUNT];

        for (int i = 0; i < MAX_MESSAGE_COUNT; i++)
        {
            GameObject go = GameObject.Instantiate(FlyMessagePrefab, transform);
            componentsFlyingMessages[i] = go.GetComponent<FlyMessage>();
            // Even slots get true and odd slots false, so consecutive messages alternate.
            componentsFlyingMessages[i].Init((i % 2 == 0));
        }
    }

    public void PrintHUDMessage(string _msg)
    {
        componentsFlyingMessages[indexer].StartFly(_msg);

        // With the default 10 slots, the eleventh message reuses slot 0 and restarts it even if it
        // is still flying.
        if (++indexer >= MAX_MESSAGE_COUNT)
        {
            indexer = 0;
        }
    }
}
