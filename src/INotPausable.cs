// The other half of ScriptsPause: its marker for scripts that Pause leaves running.
public static partial class ScriptsPause
{
	// Scripts that implement it (menus, scene loading) keep working while the game is paused.
	public interface INotPausable
	{
	}
}
