using UnityEngine;

namespace CoroutinesExtension
{
    /// <summary>
    /// Starts a Coroutines routine on a behaviour, so that the caller can yield the result.
    /// </summary>
    public static class CoroutinesExtension
    {
        public static Coroutine PlaySound(this MonoBehaviour behaviour, string id, visual_manager visualManager)
        {
            return behaviour.StartCoroutine(Coroutines.PlaySound(id, visualManager));
        }

        // Moves the behaviour's own object.
        public static Coroutine Move(this MonoBehaviour behaviour, Vector3 target, float duration)
        {
            return behaviour.StartCoroutine(Coroutines.Move(behaviour.gameObject, target, duration));
        }
    }
}
