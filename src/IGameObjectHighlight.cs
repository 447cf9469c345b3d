/// <summary>
/// A way of highlighting the game object that carries it; hints and activities switch it on and off.
/// </summary>
public interface IGameObjectHighlight
{
    void Highlight();

    void RemoveHighlight();
}
