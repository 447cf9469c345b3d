/// <summary>
/// Loads the scene that scene_event_dispatcher queues: set up first, changed to on request.
/// </summary>
public interface ISceneLoader
{
    void SetupNextSceneLoad(string sceneName);

    void RequestSceneChange();

    /// <summary>
    /// Progress of the queued load; -1 while there is nothing loading.
    /// </summary>
    float LoadProgress { get; }
}
