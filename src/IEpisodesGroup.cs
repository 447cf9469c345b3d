/// <summary>
/// Marks a component that holds a group of episodes.
/// </summary>
public interface IEpisodesGroup
{
}
