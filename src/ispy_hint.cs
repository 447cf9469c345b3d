/*
 * Spawns a darkening overlay and plays a voice clip through visual_manager, finishing at once;
 * disabling destroys the overlay and stops playback.
 */
using UnityEngine;

/// <summary>
/// Подсказка, формирующая визуальное сопровождение подсказки надписью 
/// «Смотри сюда!» и высвечиванием определённой игровой фигуры.
/// </summary>
public class ispy_hint : AbstractHint
{
	#region members
		
	[SerializeField]
    private GameObject darkeningPrefab;
    [SerializeField]
    private visual_manager visualManager;
	
	#endregion

	#region private_members
	
	private GameObject darkening;
    private string sound = "hint_look_over_here";

	#endregion

	#region overrides
	
	protected override void OnEnabled()
	{
		darkening = Instantiate(darkeningPrefab) as GameObject;
        visualManager.play(sound, 0, float.MaxValue);

        IsFinished = true;
	}
	
	protected override void OnDisabled()
	{
		Destroy(darkening);
        // Stops the manager only while this hint's clip is still playing, leaving any other clip
        // it plays untouched.
        if (visualManager.isPlaying(sound))
        {
            visualManager.stop();
        }
	}
	
	#endregion
}
