using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Абстрактный поставщик выделяемых игровых объектов на 2D игровой доске.
/// </summary>
public abstract class AbstractHighlightableObjectsSupplier : MonoBehaviour
{
    /// <summary>
    /// Получить выделяемые игровые объекты.
    /// </summary>
    /// <returns>Выделяемые игровые объекты.</returns>
    public abstract List<IGameObjectHighlight> GetObjects();
}
