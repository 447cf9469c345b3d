/*
 * Each frame this polls the visual manager and drives a talking animation from it. When the
 * component is idle and the id now playing is in idsToTalk, talking is switched on, either by
 * enabling the Animator or by setting the bool parameter. It stays on until that same id stops
 * playing. Start disables the Animator in EnableAnimator mode, so the character begins idle.
 */
using UnityEngine;
using System.Linq;

public class character_talk_manager : MonoBehaviour
{
    [SerializeField]
	private visual_manager visualManager;

    [SerializeField]
    string boolName = "talk";

    [SerializeField]
    private Animator talkingAnimator;
    [SerializeField]
    private System.Collections.Generic.List<string> idsToTalk;

    [SerializeField]
    private Type type;

	/// <summary>
	/// This is the id captured when talking began. The stop check follows this id, not whatever
	/// plays later.
	/// </summary>
	string lastId;

	bool talking;

	public enum Type{
		EnableAnimator,
		SetBool
	}

	public void setVisualManager(visual_manager manager){
		visualManager = manager;
	}

	// Use this for initialization
	void Start ()
	{
        if (type == Type.EnableAnimator)
        {
            talkingAnimator.enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!talking)
		if(idsToTalk.Any(id => id == visualManager.currentPlayingId())){
			switch(type){
			case Type.EnableAnimator:
				talkingAnimator.enabled = true;
				break;
			case Type.SetBool:
				talkingAnimator.SetBool(boolName, true);
				break;
			}
			lastId = visualManager.currentPlayingId();
			talking = true;
		}

		// This runs in the same frame as the start branch, so talking that has just begun is
		// checked at once with isPlaying(lastId).
		if(talking)
		if(!visualManager.isPlaying(lastId)){
			switch(type){
			case Type.EnableAnimator:
				talkingAnimator.enabled = false;
				break;
			case Type.SetBool:
				talkingAnimator.SetBool(boolName, false);
				break;
			}
			talking = false;
		}
	}
}
