using System.Collections;
using UnityEngine;

/// <summary>
/// Routines that scene scripts start with StartCoroutine and wait for: each one lasts until what
/// its name says has happened.
/// </summary>
public static class Coroutines
{
    // Plays the sound and waits until it and every clip queued with it have ended.
    public static IEnumerator PlaySound(string id, visual_manager visualManager)
    {
        if (visualManager == null)
            yield break;
        visualManager.play(id);
        while (visualManager.isPlaying())
            yield return null;
    }

    // Plays the comic made from the prefab and waits until its last page has been shown.
    public static IEnumerator PlayComics(GameObject comicsPrefab, visual_manager visualManager)
    {
        comics_player player = new comics_player(comicsPrefab, visualManager);
        player.play();
        while (!player.finished())
            yield return null;
    }

    public static IEnumerator WaitButtonPressed(button buttonScript)
    {
        bool pressed = false;
        System.EventHandler onPressed = delegate { pressed = true; };
        buttonScript.ButtonPressed += onPressed;
        while (!pressed)
            yield return null;
        buttonScript.ButtonPressed -= onPressed;
    }

    // Hides and shows the object the given number of times, each step lasting interval seconds.
    public static IEnumerator Flicker(GameObject gameObject, int times, float interval)
    {
        return Flicker(new[] { gameObject }, times, interval);
    }

    public static IEnumerator Flicker(GameObject[] gameObjects, int times, float interval)
    {
        for (int i = 0; i < times * 2; i++)
        {
            foreach (GameObject flickering in gameObjects)
                flickering.SetActive(!flickering.activeSelf);
            yield return new WaitForSeconds(interval);
        }
    }

    // Moves the object in a straight line to the target over the duration, ending exactly there.
    public static IEnumerator Move(GameObject gameObject, Vector3 target, float duration)
    {
        Vector3 start = gameObject.transform.position;
        for (float time = 0; time < duration; time += Time.deltaTime)
        {
            gameObject.transform.position = Vector3.Lerp(start, target, time / duration);
            yield return null;
        }
        gameObject.transform.position = target;
    }

    // Enables the episode and waits until it has finished.
    public static IEnumerator ProcessEpisode(AbstractEpisode episode)
    {
        episode.enabled = true;
        while (!episode.IsEpisodeFinished())
            yield return null;
    }

    // Rewards the player for the game and waits until the rewarding has ended.
    public static IEnumerator Reward(reward_enum game)
    {
        rewards_system.GetInstance().Reward(game);
        while (rewards_system.IsRewardingNow())
            yield return null;
    }

    public static IEnumerator WaitEnableCondition(Behaviour behaviour, bool enabled)
    {
        while (behaviour.enabled != enabled)
            yield return null;
    }
}
