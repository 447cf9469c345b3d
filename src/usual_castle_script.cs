/*
 * Drives the castle screen's voice reactions: a welcome sound on start, a remark for each style
 * chosen in a part menu, and a leave sound when home is pressed. On leaving, this object and the
 * visual manager move under a persistent root so the sound can finish, and the root is destroyed
 * afterward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class usual_castle_script : MonoBehaviour {

	[SerializeField] private visual_manager visualManager;
	[SerializeField] private castle_part_changer castlePartChanger;
	[SerializeField] private button homeButton;

	private IEnumerator Start(){
		castlePartChanger.MenuCreated += HandleMenuCreated;
		homeButton.ButtonPressed += (object sender, System.EventArgs e) => {
			StartCoroutine(PlayLeaveSound());
		};
		yield return null;
		yield return StartCoroutine(Coroutines.PlaySound("welcome_back", visualManager));
	}	
	
	private void HandleMenuCreated(GameObject menu){
		ui_list list = menu.GetComponent<ui_list>();
		list.ItemSelected += (obj) => {
			DataOfStyleOfPart part = obj as DataOfStyleOfPart;
			string command;
			// Owned or affordable items get a random praise line; otherwise the cannot-afford line
			// plays.
			if( part.IsPurchased || CastlePartService.IsEnoughCoins(part) ){
				List<string> goodCommands = new List<string>() { "fantastic", "perfect", "look_great", "favourite_piece", "love_it", "wonderful" };
				command = goodCommands.GetRandomItem();
			} else {
				command = "can_not_afford";
			}
			visualManager.play(command);
		};
	}

	private IEnumerator PlayLeaveSound(){
		GameObject transferObject = PrepareTransferObject();
		yield return StartCoroutine(Coroutines.PlaySound("leave", visualManager));
		Destroy(transferObject);
	}

	private GameObject PrepareTransferObject(){
		GameObject transfer = new GameObject("leave");
		visualManager.transform.parent = transfer.transform;
		transform.parent = transfer.transform;
		// DontDestroyOnLoad applies to root objects, so both objects are first reparented under
		// this new root to survive a scene change.
		DontDestroyOnLoad(transfer);
		return transfer;
	}

}
