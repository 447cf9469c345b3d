/*
 * Builds ten tappable digit sprites in a row across the camera view and waits for a click on one
 * of them. preparePads creates and lays out the pads. Update maps a click to a pad's index, stores
 * it in result and sets resulted, then hides all pads and disables itself. reset clears the result
 * and shows the pads again.
 */
using UnityEngine;
using System.Collections.Generic;

public class number_pad : MonoBehaviour {
	
	public bool resulted = false;
	public int result = -1;
	public bool fromUp = false;
	public Color color = Color.white;
	public Vector3 scaling = new Vector3( 1, 1, 1);
	
	public List<GameObject> pads = new List<GameObject>();
	
	public void reset() {
		result = -1;
		resulted = false;
		foreach( GameObject currentPad in pads) {
			currentPad.SetActive(true);
		}
	}
	
	public void preparePads( bool active) {
		// Digit textures load from Resources numbers/0 to numbers/9, so a pad's index in pads is
		// its digit as long as the list holds only these ten.
		for ( int i = 0; i < 10; i++) {
			Texture2D padTexture = Resources.Load( "numbers/" + i.ToString()) as Texture2D;
			// The pivot is passed as the normalized center of the sprite.
			Sprite padSprite = Sprite.Create( padTexture, new Rect( 0, 0, padTexture.width, padTexture.height), new Vector2( 0.5f, 0.5f), 100);
			GameObject padObject = new GameObject( "generic_number_" + i.ToString());
			padObject.transform.localScale = scaling;
			padObject.AddComponent<SpriteRenderer>();
			padObject.GetComponent<SpriteRenderer>().sprite = padSprite;
			padObject.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
			padObject.GetComponent<SpriteRenderer>().sortingOrder = 100;
			padObject.GetComponent<SpriteRenderer>().color = color;
			padObject.AddComponent<BoxCollider2D>();
			padObject.SetActive( active);
			pads.Add( padObject);	
		}

		float maxPadHeight = float.MinValue;
		float padWidth = 0;
		for ( int i = 0; i < pads.Count; i++) {
			maxPadHeight = Mathf.Max( maxPadHeight, pads[i].renderer.bounds.size.y);
			padWidth += pads[i].renderer.bounds.size.x;
		}

		// A pad's centre sits one tallest-pad height above the bottom edge of the orthographic
		// view, or that far below the top edge when fromUp is set.
		float yPosition = Camera.main.transform.position.y - Camera.main.orthographicSize + maxPadHeight;
		if ( fromUp) {
			yPosition = Camera.main.transform.position.y + Camera.main.orthographicSize - maxPadHeight;
		}
		for ( int i = 0; i < pads.Count; i++) {
			// The summed pad width is split into equal slots centred on the camera; e.g. ten pads
			// of total width 5 give slots of 0.5, so pad 0 lands at camera x - 2.25 and pad 9 at
			// camera x + 2.25.
			pads[i].transform.position = new Vector3( Camera.main.transform.position.x - padWidth * 0.5f + (i + 0.5f) * padWidth / pads.Count, yPosition);
		}
	}

	void Start () {
		preparePads( true);
	}

	void Update () {
		if ( Input.GetMouseButtonDown( 0)) {
			Vector3 clickPosition = Camera.main.ScreenToWorldPoint( Input.mousePosition);
			Collider2D collider = Physics2D.OverlapPoint( new Vector2( clickPosition.x, clickPosition.y));
			if ( collider != null) {
				for ( int i = 0; i < pads.Count; i++) {
					if ( pads[i] == collider.gameObject) {
						resulted = true;
						result = i;
						break;
					}
				}
			}
		}
		
		// Disabling
		if ( resulted) {
			foreach( GameObject currentPad in pads) {
				currentPad.SetActive(false);
			}
			enabled = false;
		}
	}
	

}
