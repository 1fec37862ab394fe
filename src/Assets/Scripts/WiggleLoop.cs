/*
 * Rocks this object's local x rotation to -10 and back, one second each way, forever.
 */
using UnityEngine;

public class WiggleLoop : MonoBehaviour {

	void Start () {
		iTween.RotateTo (gameObject, iTween.Hash ("x", -10, "time", 1, "islocal", true, "looptype", "pingpong", "easetype", "easeInOutQuad"));
	}
	
	void Update () {
	
	}
}
