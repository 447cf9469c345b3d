using System;
using UnityEngine;

/// <summary>
/// Builds jester objects for the exposition episodes.
/// </summary>
public static class P2Theme2ExpositionCharactersFactory
{
    /// <summary>
    /// Создает игровой объект шута.
    /// </summary>
    /// <param name="prefab">Реквизит (prefab) высококачественной 2D графики -- спрайта клоуна.</param>
    /// <param name="position">Позиция игрового объекта на игровой сцене.</param>
    /// <param name="parentGameObjectForCharacters">Ссылка на игровой объект, являющийся родителем для всех персонажей. При этом реквизит игрового объекта клоуна будет расположен в ИГРОВОМ контейнере игровой сцены (а не на PreloadedContanerPrefab).</param>
    /// <returns>Игровой объект шута.</returns>
    public static GameObject CreateJester(GameObject prefab,
        Vector3 position,
        GameObject parentGameObjectForCharacters = null)
    {
        if (prefab == null)
            throw new Exception("Реквизит (prefab), полученный в качестве параметра, равен null!");

        // The position is set before any reparenting, so the parent offset is applied on top of
        // it.
        GameObject jester = UnityEngine.Object.Instantiate(prefab) as GameObject;
        jester.transform.position = position;

        if(parentGameObjectForCharacters != null)
            TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(jester, parentGameObjectForCharacters);
        
        return jester;
    }
}
