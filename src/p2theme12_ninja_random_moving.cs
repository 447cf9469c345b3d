/*
 * Runs a timed jump once jump() is called: a timer steps through states 0 to 3, each lasting its
 * animationTiming entry in seconds. State 1 moves the object forward, in the direction given by
 * the sign of localScale.x, and rises during its first half; state 2 falls. After state 3 the
 * script and its Animator are disabled, and the object is deactivated if deactivateAtEnd is set.
 */
using UnityEngine;

public class p2theme12_ninja_random_moving : MonoBehaviour {
    private float movingStateTime = 0f;
    private int movingStateNumber = 0;
    [SerializeField]
    private float forceFallFactor = 1f;
    [SerializeField]
    private Vector2 moveSpeed;
	[SerializeField]
	private float[] animationTiming;
    [SerializeField]
    private bool forceFallingDown;
    [SerializeField]
    private bool deactivateAtEnd;
	private bool doJump;

	public void jump() {
		doJump = true;
	}
	
	void Update () {
		if(!doJump) return;
		
        movingStateTime += Time.deltaTime;
		if(movingStateNumber==1) {
            // Uses the time at the start of this frame: with animationTiming[1] = 1 the object
            // rises for the first 0.5 s, then moves only horizontally.
            if ((movingStateTime - Time.deltaTime) * 2f > animationTiming[1]) {
                transform.position += new Vector3(
                        Mathf.Sign(transform.localScale.x) * moveSpeed.x * Time.deltaTime, 
                        0f);
            } else {
                transform.position += new Vector3(
                        Mathf.Sign(transform.localScale.x) * moveSpeed.x * Time.deltaTime, 
                        moveSpeed.y * Time.deltaTime);
            }
        }
		if(movingStateNumber==2) { //falling down initially
            transform.position += new Vector3(
                        Mathf.Sign(transform.localScale.x) * moveSpeed.x * Time.deltaTime,
                        forceFallingDown ? 
                                (-moveSpeed.y * forceFallFactor * Time.deltaTime) 
                                : (-moveSpeed.y * Time.deltaTime * 0.5f));
        }
        
		if(movingStateTime > animationTiming[movingStateNumber]) {
            // animationTiming needs at least four entries, because state 3's entry is read both as
            // its duration and as its animator speed.
            if((++movingStateNumber) == 4) {
                enabled = false;
                GetComponent<Animator>().enabled = false;
                if(deactivateAtEnd)
                    gameObject.SetActive(false);
            } else {
                GetComponent<Animator>().SetTrigger("ninja_state_" + movingStateNumber);
                GetComponent<Animator>().speed = animationTiming[movingStateNumber];
                movingStateTime = 0f;
            }
        }
	}
}
