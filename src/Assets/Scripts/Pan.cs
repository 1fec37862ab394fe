/*
 * Moves this object by amount over time seconds, once, when it starts.
 */
using UnityEngine;

public class Pan : MonoBehaviour {

	public Vector3 amount;
	public float time;

	void Start () {
		iTween.MoveBy (gameObject, iTween.Hash ("amount", amount, "time", time, "easetype", "easeInOutQuad"));
	}
	
	void Update () {
	
	}
}
