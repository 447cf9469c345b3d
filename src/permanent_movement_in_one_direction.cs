/*
 * Moves a game object endlessly in one of eight compass directions, with speed growing from
 * velocity by acceleration times the time since updates began. Once the object has been inside the
 * camera bounds and then leaves them, it is destroyed if the flag is set. Velocity and
 * acceleration must be non-negative, since the direction supplies the signs.
 */
using UnityEngine;
#pragma warning disable 618

public class permanent_movement_in_one_direction : MonoBehaviour {
	public Vector2 velocity;

	public Vector2 acceleration;

	public Directions direction;

	public bool gameObjectShouldBeDestroyedIfItBecameInvisible = true;

	private Vector2 currentVelocity;

	private float elapsedTime;

	/// <summary>
	/// Starts false, so an object spawned off screen survives until it has entered the view and
	/// left it again.
	/// </summary>
	private bool gameObjectInsideCameraViewport;

	void Update() {
		ValidateScriptSettings();

		// Needs a Renderer on this object; its bounds are tested against the camera bounds every
		// frame.
		if (!camera_utils.getCameraBounds().Intersects(gameObject.GetComponent<Renderer>().bounds)) {
			if (gameObjectInsideCameraViewport) {
				gameObjectInsideCameraViewport = false;

				if (gameObjectShouldBeDestroyedIfItBecameInvisible) {
					Destroy(gameObject);
				}
			}
		} else {
			gameObjectInsideCameraViewport = true;
		}

		elapsedTime += Time.deltaTime;
		// Example: velocity (2,0), acceleration (1,0) and 1 s elapsed give (3,0); at deltaTime
		// 0.02 an east move adds 0.06 to x.
		currentVelocity = velocity + acceleration * elapsedTime;

		// The displacement is scaled by deltaTime in Move, so speed does not depend on frame
		// rate.
		Move();
	}

	private void Move() {
		Vector3 position = transform.position;
		Vector2 displacement = currentVelocity * Time.deltaTime;

		// Cardinal directions use only one velocity component, diagonals use both.
		switch (direction) {
		case Directions.E :
			transform.position = new Vector3(position.x + displacement.x, position.y, position.z);
			break;

		case Directions.W :
			transform.position = new Vector3(position.x - displacement.x, position.y, position.z);
			break;

		case Directions.N :
			transform.position = new Vector3(position.x, position.y + displacement.y, position.z);
			break;

		case Directions.S :
			transform.position = new Vector3(position.x, position.y - displacement.y, position.z);
			break;

		case Directions.NE :
			transform.position = new Vector3(position.x + displacement.x, position.y + displacement.y, position.z);
			break;

		case Directions.NW :
			transform.position = new Vector3(position.x - displacement.x, position.y + displacement.y, position.z);
			break;

		case Directions.SE :
			transform.position = new Vector3(position.x + displacement.x, position.y - displacement.y, position.z);
			break;

		case Directions.SW :
			transform.position = new Vector3(position.x - displacement.x, position.y - displacement.y, position.z);
			break;
		}
	}

	private void ValidateScriptSettings() {
		if (velocity.x < 0 || velocity.y < 0) {
			throw new UnityException("Некорректно задана скорость!");
		}
		if (acceleration.x < 0 || acceleration.y < 0) {
			throw new UnityException("Некорректно задано ускорение!");
		}
	}
}
