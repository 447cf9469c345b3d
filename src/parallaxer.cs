/*
 * Scrolls a repeating strip sideways for parallax: a sample object and a queue of copies placed
 * end to end each move by moveSpeedInMeters times (1 - parallaxFactor) per second. The queue is
 * filled with copyTimes copies on the first Update, using the copy delegate, so setCopyMethod
 * takes effect only if called before that frame. Copies that pass fully left of the camera bound
 * are destroyed from the queue head, and new copies are appended after the last one.
 */
using UnityEngine;
using System.Collections;

public class parallaxer : MonoBehaviour {
	
	public delegate GameObject CopyMethod( GameObject toClone, float absoluteX);
		
	public float parallaxFactor;
	public float moveSpeedInMeters;
	public int copyTimes;
	public GameObject sampleObject;
	public Transform parentTransform;
	public bool skipOneTime = false;
	public bool doNotEncapsulateChildren = false;

	CopyMethod copyMethod;
	ArrayList objectQueue  = null;
	float objectWidth;
	
	public void setCopyMethod( CopyMethod copyDelegate) {
		copyMethod = copyDelegate;
	}
	
	/// <summary>
	/// The horizontal size of these bounds sets the spacing between copies; children are included
	/// unless encapsulateChildren is false.
	/// </summary>
	public static Bounds getObjectBounds( GameObject gameObject, bool encapsulateChildren = true) {
		Bounds retVal = new Bounds( Vector3.zero, Vector3.zero);
		if ( gameObject.renderer != null) {
			retVal = gameObject.renderer.bounds;
		}
		if ( encapsulateChildren) {
			for ( int i = 0; i < gameObject.transform.childCount; i++) {
				retVal.Encapsulate( getObjectBounds( gameObject.transform.GetChild(i).gameObject, encapsulateChildren));
			}
		}
		return retVal;
	}
	
	public static void StartParallaxers( GameObject parallaxComponentsObject, float moveSpeed = -1) {
		foreach( parallaxer currentParallaxer in parallaxComponentsObject.GetComponents<parallaxer>()) {
			currentParallaxer.enabled = true;
			// The default of -1 leaves each component's speed unchanged; only values above -1
			// replace it.
			if ( moveSpeed > -1) {
				currentParallaxer.moveSpeedInMeters = moveSpeed;
			}
		}
	}
	
	public static void StopParallaxers( GameObject parallaxComponentsObject) {
		foreach( parallaxer currentParallaxer in parallaxComponentsObject.GetComponents<parallaxer>()) {
			currentParallaxer.enabled = false;
		}	
	}
		
	GameObject defaultCopyObject( GameObject toClone, float absoluteX) {
		GameObject copyObject = Instantiate(
						        toClone,
								new Vector3( absoluteX, toClone.transform.position.y, toClone.transform.position.z),
								toClone.transform.rotation) as GameObject;
		return copyObject;
	}
	
	void Update () {
		if ( objectQueue == null) {
			objectWidth = getObjectBounds( sampleObject, !doNotEncapsulateChildren).size.x;
			objectQueue = new ArrayList();
			if ( copyMethod == null) {
				copyMethod = defaultCopyObject;
			}
			for ( int i = 0; i < copyTimes; i++) {
				// Copy i sits (i + 1) steps right of the sample, where one step is the width
				// (doubled with skipOneTime) minus 0.02 of overlap; e.g. width 4 puts copies at
				// sample x + 3.98 and + 7.96.
				objectQueue.Add( copyMethod( sampleObject, (i + 1) * (objectWidth * (skipOneTime ? 2 : 1) - 0.02f) + sampleObject.transform.position.x));
				if ( parentTransform != null) {
					(objectQueue[objectQueue.Count - 1] as GameObject).transform.parent = parentTransform;
				}
			}
		}
		
		sampleObject.transform.Translate(
			new Vector3( Time.deltaTime * moveSpeedInMeters * (1 - parallaxFactor), 0, 0),
			Space.World);

		// 1. Move all objects and find out how many objects fall off
		int numberOfShifts = 0;
		foreach ( object currentObject in objectQueue) {
			(currentObject as GameObject).transform.Translate(
				new Vector3( Time.deltaTime * moveSpeedInMeters * (1 - parallaxFactor), 0, 0),
				Space.World);
			// Copies are appended in increasing x, so the ones counted here are at the queue head,
			// which is where the loop below removes them.
			if ( ((currentObject as GameObject).transform.position.x + objectWidth * 0.5f) < (Camera.main.transform.position.x - camera_utils.getCameraWidth())) {
				numberOfShifts++;
			}
		}
		
		// 2. Shift the objects, falling off the screen to the other queue's end
		for ( int i = 0; i < numberOfShifts; i++) {
			// Each replacement goes one step after the current last copy, so the queue size stays
			// at copyTimes.
			objectQueue.Add(
					copyMethod(
						sampleObject, 
						(objectQueue[objectQueue.Count - 1] as GameObject).transform.position.x + 
						objectWidth + (skipOneTime ? objectWidth : 0) - 0.02f)
					);
			if ( parentTransform != null) {
				(objectQueue[objectQueue.Count - 1] as GameObject).transform.parent = parentTransform;
			}
			Destroy( objectQueue[0] as GameObject);
			objectQueue.RemoveAt(0);
		}
	}

	public GameObject getSampleObject() {
		return sampleObject;
	}

	public int getQueueLength() {
		return objectQueue.Count;
	}

	public GameObject getObjectInQueue( int index) {
		return objectQueue[index] as GameObject;
	}
}
