using UnityEngine;

/// <summary>
/// Fireworks driven by a ParticleSystem, whose isPlaying gives the shown state directly.
/// </summary>
public class fireworks_via_particle_system : MonoBehaviour, IFireworks
{
	// ссылка на компонент ParticleSystem, отвечающий за воспроизведение фейерверка
	[SerializeField]
	private ParticleSystem fireworksParticleSystem;

	// указать, на каком слое (в плане layer-ов) должны будут отображаться дочерние группы частиц системы,
	// компонент ParticleSystem, указанный в качестве параметра, указывает только те layer-ы, на которых
	// должен будет фейерверк быть отображён, но вот указать слой sorting layer он не может, поэтому 
	// делаем это вручную, для этого и нужен параметр sortingLayer
	// указывать название слоя, по которому нужно его установить для дочерних групп частиц (компоненты ParticleSystem)
	[SerializeField]
	private string sortingLayer;

	// указать, на каком layer-е (в плане sorting layers) должны будут отображаться дочерние группы частиц системы;
	// по умолчанию данный параметр содержит значение '0' (ну или это же значение может содержать любое другое 
	// в плане sorting layers), без необходимости менять этот параметр можно его не изменять
	[SerializeField]
	private int orderInLayer;

	/// <summary>
	/// Sorting is applied once in Awake, so changes to sortingLayer or orderInLayer after that have
	/// no effect.
	/// </summary>
	private void Awake()
	{
		ValidateScriptSettings();

		// выставление слоёв для рендереров систем частиц, вложенных в текущий издатель частиц и 
		// отвечающих за отображение фейерверка
		foreach (var particleSystem in fireworksParticleSystem.GetComponentsInChildren<ParticleSystem>())
		{
			// GetComponentsInChildren includes the root system, so the root renderer is set as
			// well.
			particleSystem.renderer.sortingLayerName = sortingLayer;
			particleSystem.renderer.sortingOrder = orderInLayer;
		}
	}

	public void StartFireworks()
	{
		// Unlike the Animator version, a missing reference throws here instead of being ignored.
		ValidateScriptSettings();
		fireworksParticleSystem.Play();
	}

	public void StopFireworks()
	{
		ValidateScriptSettings();
		fireworksParticleSystem.Stop();
	}

	// чтобы понять, отображается сейчас фейерверк или нет, можно воспользоваться свойством isPlaying
	// комп. ParticleSystem, которое говорит о том, проигрывается сейчас или нет данная издательская система (фейерверк)
	public bool AreFireworksShown()
	{
		ValidateScriptSettings();
		return fireworksParticleSystem.isPlaying;
	}

	private void ValidateScriptSettings()
	{
		if (fireworksParticleSystem == null)
			throw new UnityException("Отсутствует ссылка на компонент ParticleSystem, " + 
				"отвечающий за воспроизведение фейерверка!");
	}
}
