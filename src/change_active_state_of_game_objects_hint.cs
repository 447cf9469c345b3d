/*
 * Sets each listed object's active state when enabled and, for entries flagged for restoring,
 * first records their activeSelf so OnDisabled can put it back. The hint finishes at once, so the
 * base class reverts the changes after delayToDisable unless a deactivator or the hint system
 * disables it first.
 */
using System.Collections.Generic;
using UnityEngine;

public class change_active_state_of_game_objects_hint : AbstractHint 
{
	#region members
	
	[SerializeField]
	private List<HintInfo> hintInfo;
	
	#endregion
	
	#region private_members
	
	private Dictionary<GameObject, bool> originActiveStatesOfGameObjects = new Dictionary<GameObject, bool>();
	
	#endregion
	
	#region auxiliary_classes
	
	[System.Serializable]
	private class HintInfo
	{
		public GameObject targetGameObject;
		public bool active;
		public bool shouldPreviousActiveStateBeRestored;
	}
	
	#endregion

	#region overrides
	
	protected override void OnEnabled ()
	{
		if (hintInfo != null)
		{
			if (originActiveStatesOfGameObjects == null)
			{
				originActiveStatesOfGameObjects = new Dictionary<GameObject, bool>();
			}
			
			foreach (HintInfo hintInfo in this.hintInfo)
			{
				if (hintInfo.targetGameObject == null)
				{
					throw new UnityException("Не указан игровой объект, состояние активности которого, должно быть изменено!");
				}
				
				if (hintInfo.shouldPreviousActiveStateBeRestored)
				{
					// Dictionary.Add throws on a repeated key, so one object listed twice with the
					// restore flag fails here; entries before it are already applied.
					originActiveStatesOfGameObjects.Add(hintInfo.targetGameObject, hintInfo.targetGameObject.activeSelf);
				}
				
				hintInfo.targetGameObject.SetActive(hintInfo.active);
			}
		}
		
		IsFinished = true;
	}
	
	protected override void OnDisabled ()
	{
		if (originActiveStatesOfGameObjects != null)
		{
			foreach (KeyValuePair<GameObject, bool> gameObjActiveStateKeyValue in originActiveStatesOfGameObjects)
			{
				gameObjActiveStateKeyValue.Key.SetActive(gameObjActiveStateKeyValue.Value);
			}
			
			// Cleared so the next Enable starts with an empty map and does not hit duplicate keys.
			originActiveStatesOfGameObjects.Clear();
		}
	}
	
	#endregion
}
