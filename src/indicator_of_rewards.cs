using UnityEngine;

/// <summary>
/// Индикатор текущего количества монет - вознаграждения за прохождение игр.
/// </summary>
public class indicator_of_rewards : MonoBehaviour, ScriptsPause.INotPausable
{
	/// <summary>
	/// Start checks that this label is set, so Update can write to it without a null check.
	/// </summary>
	[SerializeField]
	private TextMesh holderOfLabel;

	void Start()
	{
		if (holderOfLabel == null)
		{
			throw new System.Exception("Serialized field 'holderOfLabel' must be initialized!");
		}
	}

	/// <summary>
	/// Reads the balance from preferences every frame, so the label follows changes from anywhere
	/// without events.
	/// </summary>
	void Update()
	{
		uint coins = RewardsService.getCurrentCoinsAmount();
		holderOfLabel.text = coins.ToString();
	}
}
