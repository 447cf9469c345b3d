/*
 * Runs a connect-the-dots exercise: point sprites are built from layer coordinates in an XML
 * asset, the player taps them in order, and yellow lines join the tapped points. After the last
 * point, the states registered in Start clear the lines, show and fade an abris sprite, fade out
 * and destroy the points, fade in objectSprite and play finalResource. Each state ends with
 * nextState(true). When no states remain, the component disables itself and enables nextComponent.
 * OnPostRender draws the lines list with GL.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class point_liner : MonoBehaviour {
	
	const int lineWidthConst = 4;
	
	/// <summary>
	/// One drawn segment between two tapped points in world coordinates; alpha feeds the GL colour.
	/// </summary>
	private class Line {
		public Vector3 start;
		public Vector3 end;
		public float alpha;
		public Line() {
			alpha = 1;
		}
	}

    public float importScaler = 0.5f;
	public bool IAmStartComponent = false;
	public TextAsset xml = null;
	public GameObject sceneBounds = null;
	public GameObject objectSprite = null;
	public GameObject abrisSprite = null;
	public MonoBehaviour nextComponent;
	public Transform parent;
	public Vector3 pointScale;
	public Vector2 pivot;
	public string pathToPoint;
	public string[] resourcesToUse = null;
	public string initialResource;
	public string finalResource;
	public GameObject textObject;
	public float waitDuration;
	public GameObject visualManagerOwner = null;

	visual_manager visualManager = null;
	state_processor states;
	List<GameObject> points;
	List<Line> lines;
	int currentStep;
	Vector3 massCenter;
	Material lineMaterial;
	GameObject lastPoint;
	appear_object appear_component;
	disappear_object disappear_component;
	bool initialResourceStarted = false;
	
	/// <summary>
	/// Creates one point per layer, loading textures pathToPoint + 1, + 2 and so on, and stops at
	/// the first missing texture, so the point count is limited by both layers and textures.
	/// Positions are then flipped vertically and centred on their average.
	/// </summary>
	private void preparePoints() {
		points = new List<GameObject>();
		layers levelLayers = xml_utils.readLayerObjects( xml);
		
		int coorIndex = 1;
		float maxY = float.MinValue;
		foreach( layer currentLayer in levelLayers) {
			Texture2D pointTexture = Resources.Load( pathToPoint + coorIndex) as Texture2D;
			if ( pointTexture == null) {
				break;
			}
			
			// Preparing point
			Sprite pointSprite = Sprite.Create( pointTexture, new Rect( 0, 0, pointTexture.width, pointTexture.height), pivot);
			GameObject pointObject = new GameObject( "generic_point_" + coorIndex);
			pointObject.AddComponent<SpriteRenderer>();
			pointObject.GetComponent<SpriteRenderer>().sprite = pointSprite;
			pointObject.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
			pointObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
			pointObject.AddComponent<CircleCollider2D>();
			// coors is split at its last comma into integer x and y; e.g. "250,120" with
			// importScaler 0.5 gives (1.25, 0.6).
			pointObject.transform.position = new Vector3(
				(float)int.Parse( currentLayer.coors.Substring( 0, currentLayer.coors.LastIndexOf( ","))) * 0.01f * importScaler,
				(float)int.Parse( currentLayer.coors.Substring( currentLayer.coors.LastIndexOf( ",") + 1)) * 0.01f * importScaler,
				0f);
			if ( pointObject.transform.position.y > maxY) maxY = pointObject.transform.position.y;
			pointObject.transform.localScale = pointScale;
			pointObject.transform.parent = parent;
			points.Add( pointObject);
			coorIndex++;
		}
		
		// massCenter calculating
		massCenter = Vector3.zero;
		foreach( GameObject currentPoint in points) {
			// Mirrors y about the highest point so that larger XML y values end up lower on
			// screen; the topmost point gets y 0.
			currentPoint.transform.position = new Vector3( currentPoint.transform.position.x, maxY - currentPoint.transform.position.y, currentPoint.transform.position.z);
			massCenter += currentPoint.transform.position;
		}
		massCenter /= points.Count;
		
		foreach( GameObject currentPoint in points) {
			currentPoint.transform.position -= massCenter;
		}
	}
	
	void Start() {
		// Taking visual
		visualManager = visualManagerOwner.GetComponent<visual_manager>();
		
		// Prepare line material
		lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
			"SubShader { Pass {" +
			"    Blend SrcAlpha OneMinusSrcAlpha" +
			"    ZWrite Off Cull Off Fog { Mode Off }" +
			"    BindChannels {" +
			"      Bind \"vertex\", vertex Bind \"color\", color }" +
			"} } }" );

		lineMaterial.hideFlags = HideFlags.HideAndDontSave;
		lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		
		// Create abris
		sceneBounds.SetActive( true);
		preparePoints();
			
		// STATES
		states = new state_processor();
		// Update dispatches on these names, and noStates() there is what disables this component
		// and enables nextComponent.
		states.addState( "TOUCHES");
		states.addState( "CHANGE_TO_ABRIS");
		states.addState( "DISAPPEAR_POINTS");
		states.addState( "DISAPPEAR_ABRIS");
		states.addState( "SHOW_LINES");
		states.addState( "SHOW_OBJECT");
		
		// CURVE & LINES
		currentStep = 0;
		lines = new List<Line>();
	}
	
	void Update () {
			
		// START
		if ( !initialResourceStarted) {
			// initialResource plays once, on the first Update, and only when it is non-empty.
			if ( initialResource.Length > 0) {
				visualManager.play( initialResource);
			}
			initialResourceStarted = true;
		}

		// UPDATE STATE
		states.updateTime( Time.deltaTime);
		
		// ENABLING NEXT COMPONENT
		if ( states.noStates()) {
			enabled = false;
			if ( nextComponent != null) {
				nextComponent.enabled = true;
			}
			return;
		}

		// TOUCHES
		if ( states.stateName() == "TOUCHES" && Input.GetMouseButtonUp(0)) {
			Vector3 clickPosition = Camera.main.ScreenToWorldPoint( Input.mousePosition);
			Collider2D[] colliders = Physics2D.OverlapPointAll( new Vector2( clickPosition.x, clickPosition.y));
			foreach( Collider2D currentCollider in colliders) {
				foreach( GameObject currentPoint in points) {
					if ( currentCollider.gameObject == currentPoint) {
						// The first accepted tap must be points[0]; it creates no line because
						// there is no lastPoint yet.
						if ( currentStep == 0 && points[0] == currentPoint) {
							// resourcesToUse is indexed by the step before it increments, so entry
							// k plays on the tap that selects points[k].
							if ( resourcesToUse.Length > currentStep) {
								visualManager.play( resourcesToUse[currentStep]);
							}
							currentStep++;
							currentPoint.renderer.material.SetColor( "_Color", Color.yellow);
							lastPoint = currentPoint;
							break;
						} else if ( nextPoint( currentPoint)) {
                            if ( resourcesToUse.Length > currentStep) {
                                visualManager.play( resourcesToUse[currentStep]);
								
                            }
							
							// CREATE LINE
							Line line = new Line();
							line.start = lastPoint.transform.position;
							line.end = currentPoint.transform.position;
							currentPoint.renderer.material.SetColor( "_Color", Color.yellow);
							lastPoint = currentPoint;
							lines.Add( line);
							
							// INCREMENT CURRENT POINT
							currentStep++;
							// E.g. with three points, tapping points[0], [1] and [2] adds two
							// lines and brings currentStep to 3, equal to points.Count, which ends
							// TOUCHES.
							if ( currentStep == points.Count) { // next state
								states.nextState( true);
							}
							return;
						}
					}
				}
			}
		}

		// Disappear circles
		if ( states.stateName() == "DISAPPEAR_POINTS") {
			foreach( GameObject currentPoint in points) {
				// Alpha falls linearly from 1 over waitDuration; e.g. with waitDuration 2, at 0.5
				// s into the state it is 0.75.
				currentPoint.renderer.material.color = new Color( currentPoint.renderer.material.color.r, currentPoint.renderer.material.color.g, currentPoint.renderer.material.color.b, 1 - states.stateTime() / waitDuration);
			}
			if ( states.stateTime() > waitDuration) {
				foreach( GameObject currentPoint in points) {
					Destroy( currentPoint);
				}
				states.nextState( true);
			}
		}

		// LINES CHANGE TO ABRIS
		if ( states.stateName() == "CHANGE_TO_ABRIS") {
			if ( states.firstPass()) {
				lines.Clear();
				abrisSprite.SetActive(true);
				disappear_component = abrisSprite.AddComponent<disappear_object>();
				disappear_component.duration = 4 * waitDuration;
				disappear_component.doDestroy = false;
				disappear_component.shaderColorToFade = "_Color";
				disappear_component.enabled = true;
			}
			// The state ends after 2 * waitDuration, before the 4 * waitDuration fade has run its
			// full length; the fade component stays attached until SHOW_OBJECT destroys it.
			if ( states.stateTime() > 2 * waitDuration) {
				states.nextState( true);
			}
		}
		
		// SHOW OBJECT
		if ( states.stateName() == "DISAPPEAR_ABRIS") {
			if ( states.firstPass()) {
				objectSprite.SetActive(true);
				appear_component = objectSprite.AddComponent<appear_object>();				
				// objectSprite fades in over 2 * waitDuration, while this state lasts only
				// waitDuration.
				appear_component.duration = 2 * waitDuration;
				appear_component.shaderColorToFade = "_Color";
				appear_component.enabled = true;
			}
			if ( states.stateTime() > waitDuration) {
				states.nextState( true);
			}
		}
		
		// SHOW LINES
		if ( states.stateName() == "SHOW_LINES") {
			if ( states.firstPass() && finalResource.Length > 0) {
				visualManager.play( finalResource);
			}
			if ( states.stateTime() > waitDuration) {
				states.nextState( true);
			}
		}
		
		// SHOW OBJECT
		if ( states.stateName() == "SHOW_OBJECT") {
			if ( states.firstPass()) {
				// Both fade components are removed and the abris is hidden before the final wait,
				// leaving objectSprite as shown.
				Destroy( appear_component);
				abrisSprite.SetActive( false);
				Destroy( disappear_component);
				lines.Clear();
			}
			// Waits at least waitDuration and until visualManager stops playing before it hides
			// the scene and advances.
			if ( states.stateTime() > waitDuration && !visualManager.isPlaying()) {
				sceneBounds.SetActive(false);
				objectSprite.SetActive(false);
				states.nextState( true);
			}
		}
	}
	
	private bool nextPoint( GameObject point) {
		return points.FindIndex( x => x == point) == currentStep;
	}
	
	/// <summary>
	/// Unity calls OnPostRender only on scripts attached to a camera, so the lines are drawn after
	/// that camera renders.
	/// </summary>
	void OnPostRender() {
		// Apply the line material
		lineMaterial.SetPass(0);

		// Draw lines
		GL.Begin( GL.LINES);
		foreach( Line currentLine in lines) {
			GL.Color( new Color( Color.yellow.r, Color.yellow.g, Color.yellow.b, currentLine.alpha));
			// GL lines are one pixel wide, so each segment is drawn four times with screen-space y
			// offsets from -2 to 1, giving a band about four pixels thick.
			for ( int i = -2; i < 2; i++) {
				Vector3 drawingStart = new Vector3( currentLine.start.x, currentLine.start.y, Camera.main.transform.position.z + 1);
				Vector3 drawingEnd = new Vector3( currentLine.end.x, currentLine.end.y, Camera.main.transform.position.z + 1);
				drawingStart = Camera.main.WorldToScreenPoint( drawingStart);
				drawingEnd = Camera.main.WorldToScreenPoint( drawingEnd);
				drawingStart.y += i;
				drawingEnd.y += i;
				drawingStart = Camera.main.ScreenToWorldPoint( drawingStart);
				drawingEnd = Camera.main.ScreenToWorldPoint( drawingEnd);
				GL.Vertex( drawingStart);
				GL.Vertex( drawingEnd);
			}
		}
		GL.End();
	}
}
