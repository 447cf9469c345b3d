/*
 * Base handler whose hooks do nothing; by default it reports ready to leave at once.
 */
using UnityEngine;

public class scene_event_handler : MonoBehaviour, ScriptsPause.INotPausable {
    public virtual void OnSceneFirstUpdate() {}
    public virtual void OnSceneUpdate() {}
    public virtual bool OnLeaveSceneIsReady(string nextSceneName) { return true; }
}
