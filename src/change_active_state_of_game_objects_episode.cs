/*
 * Sets each listed game object active or inactive, in list order, during Start, and finishes the
 * episode in the same call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class change_active_state_of_game_objects_episode : AbstractEpisode
{
    [SerializeField] private List<ActiveStateOfGameObject> targetActiveStatesOfGameObjects;

    private void Start()
    {
        foreach (var targetActiveStateOfGameObject in targetActiveStatesOfGameObjects)
        {
            var gameObj = targetActiveStateOfGameObject.gameObject;
            // A missing object throws, which leaves earlier entries already applied and the
            // episode unfinished.
            if (gameObj == null)
                throw new UnityException("Отсутствует ссылка на игровой объект, состояние активности которого изменяется!");

            gameObj.SetActive(targetActiveStateOfGameObject.active);
        }

        FinishEpisode();
    }

    /// <summary>
    /// Serializable so that the list entries can be edited in the Unity Inspector.
    /// </summary>
    [Serializable]
    private class ActiveStateOfGameObject
    {
        public GameObject gameObject;
        public bool active;
    }
}
