using System.Collections;
using UnityEngine;

public class spring_logo : MonoBehaviour
{
	[SerializeField] GameObject logoToSpring;
    [SerializeField] float yTimes = 3;
    [SerializeField] float ratioShift = 2;
	
	IEnumerator Start ()
    {		
        //	Move the Logo by Y axis so its bottom will be always at the bottom of camera's diap.
        var deltay = ((float) Screen.width / Screen.height - 1.25f) / 0.5277778f * ratioShift;
        logoToSpring.transform.position += new Vector3(0f, deltay);

        //	Set the new position of anchor so the spring's not stretched now
        logoToSpring.GetComponent<SpringJoint>().connectedAnchor = logoToSpring.transform.position;

        // The upward jump comes one frame after the anchor change, and the spring then pulls the
        // logo back to the anchor.
        yield return null;

        //	Move the logo far upper then it will spring back
        logoToSpring.transform.position += new Vector3(0f, yTimes * logoToSpring.renderer.bounds.size.y);
	}
}
