/*
 * Holds an animated globe at its recorded starting local pose while its Animator is in the Idle,
 * Wake Up or Sleep state. It also lets callers start those states now or after a delay.
 */
using UnityEngine;
using System.Collections;

public class Globe : MonoBehaviour {
	public enum Colour {
		BLUE=0, RED=1, YELLOW=2, COUNT=3
	}
	private Animator globeAnimator;
	private Vector3 startPos;
	private Quaternion startRot;
	public Colour colour;
	private const int TICK_SKIP = 2;
	private int tickCount=0;
	private void Awake(){
		globeAnimator = GetComponent<Animator>();
		startPos = transform.localPosition;
		startRot = transform.localRotation;
	}

	private void LateUpdate(){
		tickCount++;
		// Counts 1 and 2 return early and count 3 goes on, so the pose check runs on one frame in
		// three.
		if(tickCount<=TICK_SKIP)
			return;
		tickCount=0;
		// Idle restores both position and rotation; Wake Up and Sleep restore only position, so
		// their animated rotation remains.
		if(globeAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle")){
			transform.localPosition = startPos;
			transform.localRotation=startRot;
		}
		if(globeAnimator.GetCurrentAnimatorStateInfo(0).IsName("Wake Up")){
			transform.localPosition=startPos;
		}
		if(globeAnimator.GetCurrentAnimatorStateInfo(0).IsName("Sleep")){
			transform.localPosition = startPos;
		}
	}

	public void Sleep(){
		globeAnimator.Play("Sleep");
	}

	public void WakeUp(){
		globeAnimator.Play("Wake Up");
	}

	/// <summary>
	/// Each call starts its own coroutine, so repeated calls schedule separate wake-ups.
	/// </summary>
	public void WakeUp(float time){
		StartCoroutine(WaitWakeUp(time));
	}

	IEnumerator WaitWakeUp(float time){
		yield return new WaitForSeconds(time);
		WakeUp();
	}
}
