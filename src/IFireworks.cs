/// <summary>
/// Fireworks shown around a reward object.
/// </summary>
public interface IFireworks
{
    void StartFireworks();

    void StopFireworks();
}
