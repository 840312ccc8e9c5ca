namespace Service
{
    /// <summary>
    /// Told by the scene loader when a download starts, how far it got and what went wrong.
    /// </summary>
    public interface I_SceneLoaderInvoker
    {
        void OnStart();
        void OnProgress(float progress);
        void OnError(string error);
    }
}
