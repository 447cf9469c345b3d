/// <summary>
/// A game episode that an episode group waits for.
/// </summary>
public interface IEpisode
{
    bool IsEpisodeFinished();
}
