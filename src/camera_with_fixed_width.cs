/*
 * Awake sets this object's camera orthographicSize so that a world 19.2 units wide spans the
 * screen width.
 */
using UnityEngine;

public class camera_with_fixed_width : MonoBehaviour
{

	/// Use this for initialization
	void Awake ()
	{
        camera.orthographicSize = camera_utils.calculateCameraOrthographicSizeByWidthForFullHD();
    }
}
