using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Подсказка, управляющая подсветкой игровых объектов.
/// </summary>
	public class highlight_game_objects_hint : AbstractHint {
		
	#region members

	/// <summary>
	/// Коллекция игровых объектов, которые должны быть подсвечены скриптом подсказки.
	/// </summary>
	[SerializeField]
	private List<GameObject> targetGameObjects;
    // Stores suppliers of game objects.
    [SerializeField]
    private List<AbstractHighlightableObjectsSupplier> targetSuppliers;

	#endregion

	#region private_members
	
	/// <summary>
	/// The highlights switched on at Enable, kept so Disable can switch the same ones off.
	/// </summary>
	private List<IGameObjectHighlight> scriptsOfHighlightsOfHighlightedGameObjects;

	#endregion

	#region public_methods

	/// <summary>
	/// Добавление нового игрового объекта в коллекцию игровых объектов, 
	/// которые должны быть подсвечены скриптом подсказки.
	/// </summary>
	/// <param name="gameObj"> Игровой объект.</param>
	public void AddNewTargetGameObject(GameObject gameObj)
	{
		if (gameObj == null)
		{
			throw new UnityException("Не указан игровой объект, который должен быть подсвечен скриптом подсказки!");
		}
		
		if (targetGameObjects == null)
		{
			targetGameObjects = new List<GameObject>();
		}
		
		targetGameObjects.Add(gameObj);
	}

	/// <summary>
	/// Очистка коллекции игровых объектов, которые должны быть подсвечены скриптом подсказки.
	/// </summary>
	public void ClearCollectionOfTargetGameObjects()
	{
		if (targetGameObjects != null)
		{
			targetGameObjects.Clear();
		}
	}

	#endregion

	#region overrides

	protected override void OnEnabled()
	{
		// Returns only when both collections are null; if just one is null the other path still
		// runs and meets that null.
		if (targetGameObjects == null && targetSuppliers == null)
		{
			return;
		}
		
		// Throws when the fixed list is null or any entry lacks an IGameObjectHighlight, even when
		// the suppliers alone would be enough.
		ValidateTargetGameObjectsSettings();

        List<IGameObjectHighlight> result = targetGameObjects.Select(t => t.GetInterface<IGameObjectHighlight>()).ToList();
        foreach (AbstractHighlightableObjectsSupplier supplier in targetSuppliers)
        {
            // Supplier objects are appended after the fixed targets; the same object may appear
            // twice and is highlighted twice.
            result = result.Concat(supplier.GetObjects()).ToList();
        }

        foreach (IGameObjectHighlight gameObjectHighlightInterface in result)
        {
            if (gameObjectHighlightInterface != null)
            {
                gameObjectHighlightInterface.Highlight();
            }
        }
        
        // Stored so Disable switches off this set, not whatever the lists hold by then.
        scriptsOfHighlightsOfHighlightedGameObjects = result;
        
        // Finishes the hint only when a positive delay to disable is set.
        if (delayToDisable > 0)
        {
            IsFinished = true;
        }
	}
	
	protected override void OnDisabled()
	{
		if (scriptsOfHighlightsOfHighlightedGameObjects == null)
		{
			return;
		}
		
		foreach (IGameObjectHighlight gameObjectHighlightInterface in scriptsOfHighlightsOfHighlightedGameObjects)
		{
            if (gameObjectHighlightInterface != null)
            {
                // Unity trick!!!
                if (gameObjectHighlightInterface is MonoBehaviour && 
                    (gameObjectHighlightInterface as MonoBehaviour) == null)
                {
                    continue;
                }
                
			    gameObjectHighlightInterface.RemoveHighlight();
            }
		}
		
		scriptsOfHighlightsOfHighlightedGameObjects.Clear();
	}

	#endregion

	#region private_methods

	private void ValidateTargetGameObjectsSettings()
	{
		//checking collection which stores target game objects to highlight
		if (targetGameObjects == null)
		{
			throw new UnityException("Отсутствует ссылка на коллекцию игровых объектов, которые должны быть подсвечены!");
		}
		
		// Every object is checked before anything is highlighted, so a bad entry leaves no partial
		// highlight.
		foreach (GameObject gameObj in targetGameObjects)
		{
			if (gameObj == null)
			{
				throw new UnityException("Один из игровых объектов, которые должны быть подсвечены, равен null!");
			}

			if (gameObj.GetInterface<IGameObjectHighlight>() == null)
			{
				throw new UnityException("У одного из игровых объектов, которые должны быть подсвечены, отсутствует скрипт для подсветки!");
			}
		}
	}

	#endregion
}
