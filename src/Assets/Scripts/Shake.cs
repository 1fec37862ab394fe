/*
 * Shakes this object on its local x and y by amount, looping unless loop is off; the tween is
 * named so that StopShaking halts only it.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	public float amount = 1f;
	public float time = 1f;
	public bool loop = true;
	public bool startOnLoad = true;

	void Start () {
		if(startOnLoad) {
			StartShaking();
		}
	}
	
	void Update () {
	
	}

	public void StopShaking() {
		iTween.Stop (gameObject, "shake");
	}

	public void StartShaking() {
		iTween.ShakePosition (gameObject, iTween.Hash ("name", "shake", "islocal", true, "amount", new Vector3 (amount, amount, 0), "time", time, "looptype", loop ? "loop" : "none"));
	}
}
