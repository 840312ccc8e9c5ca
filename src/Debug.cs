/// <summary>
/// The project's log calls. The flag marks a message the game wants seen; every message is written
/// through UnityEngine.Debug either way.
/// </summary>
public static class Debug
{
    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void Log(object message, bool show)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void Log(object message, bool show, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(message, context);
    }

    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void LogError(object message, bool show)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void LogErrorWOPause(object message, bool show)
    {
        UnityEngine.Debug.LogError(message);
    }
}
