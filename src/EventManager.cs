/*
 * Collects game events from anywhere through the static Invoke and keeps every one in a log. Once
 * the main game logic and the resource manager report they are initialized, it hands pending
 * events to a type-specific handler every 0.1 s of real time. A handler that returns true has its
 * event removed from the pending list, while the log keeps it. NPC deaths feed an NPCBodyCounter
 * that is created only after that initialization wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EventManager : MonoBehaviour
{
    private static EventManager instance = null;
    [System.Serializable]
    public class SimpleEvent
    {
        public enum EventType
        {
            NotDefined, NPC_Death, LevelStart, LevelEnd, CompanionUnconscious
        }
        public string tag;
        public EventType type;
        public bool isDone;
        public Object eventObject;
        public float timeStamp;

        public SimpleEvent(EventType _type, Object _object, string _tag = "")
        {
            type = _type;
            isDone = false;
            eventObject = _object;
            tag = _tag;
        }
    }


    private NPCBodyCounter npcBodyCounter;

    [HideInInspector]
    //костыль
    public bool isEventManagerCountedBots;
    List<SimpleEvent> eventsList = new List<SimpleEvent>();
    List<SimpleEvent> eventsLog = new List<SimpleEvent>();

    public List<SimpleEvent> GetEventsList()
    {
        return eventsList;
    }
    public List<SimpleEvent> GetEventsLog()
    {
        return eventsLog;
    }

    public static EventManager Instance
    {
        get { return instance; }
    }
    public NPCBodyCounter NpcBodyCounter
    {
        get { return npcBodyCounter; }
    }

    private void Awake()
    {
        // Only the first manager becomes the static instance; a later one logs an error and stays
        // in the scene, but Invoke never reaches it.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("Double eventManagers in scene", false);
        }
    }

    private void Start()
    {
        StartCoroutine(Logic());
    }

    private IEnumerator Logic()
    {
        while (true)
        {
            // This wait uses scaled time, so polling pauses while the time scale is zero; the
            // processing loop below uses real time and keeps running.
            yield return new WaitForSeconds(0.1f);

            if (MainInGameLogic.GetInstance().Initialized && ResourceManager.instance != null && ResourceManager.instance.Initialized)
            {
                break;
            }
        }

        // Events invoked before this point wait in the list and are handled on the first pass,
        // after the counter exists.
        npcBodyCounter = new NPCBodyCounter();
        isEventManagerCountedBots = true;

        while (true)
        {
            ProcessEvents();
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }


    private void ProcessEvents()
    {
        for (int index = 0; index < eventsList.Count; index++)
        {
            if (OneEventProcessing(eventsList[index]))
            {
                // Stepping the index back after a removal keeps the next event from being skipped
                // as the list shifts down.
                eventsList.RemoveAt(index);
                index--;
            }
        }
    }

    private bool OneEventProcessing(SimpleEvent _event)
    {
        bool done = false;

        switch (_event.type)
        {
            case SimpleEvent.EventType.LevelStart:
                {
                    done = LevelStart();
                    break;
                }

            case SimpleEvent.EventType.LevelEnd:
                {
                    done = LevelEnd();
                    break;
                }

            case SimpleEvent.EventType.NPC_Death:
                {
                    done = NPCDeath(_event.eventObject);
                    break;
                }

            case SimpleEvent.EventType.CompanionUnconscious:
                {
                    done = Companion();
                    break;
                }

            // Any other type, such as NotDefined, returns false, so the event stays pending and
            // logs this error again on each pass.
            default:
                {
                    Debug.LogError("unknown eventType", false);
                    break;
                }
        }

        return done;
    }

    public static void Invoke(SimpleEvent _event)
    {
        // Static entry that needs a live instance; the same object goes into both lists, and
        // Time.time is scaled game time.
        _event.timeStamp = Time.time;
        instance.eventsList.Add(_event);
        instance.eventsLog.Add(_event);
    }

    private bool LevelStart()
    {
        return true;
    }

    private bool LevelEnd()
    {
        return true;
    }

    private bool NPCDeath(Object _object)
    {
        // An event object that is not a GameObject reaches the counter as null.
        GameObject go = _object as GameObject;
        npcBodyCounter.OnNPCDeath(go);

        return true;
    }

    private bool Companion()
    {
        OnScreenMessager.MessageToScreen("Companion unconscious", OnScreenMessager.MesswindowType.popup, 3);

        return true;
    }

    public void OnBossEnd()
    {
        OnScreenMessager.MessageToScreen(Localization.value("boss elemenated"), OnScreenMessager.MesswindowType.popup, 3);
    }
}
