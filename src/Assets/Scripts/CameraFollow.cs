/*
 * Slides the camera left along x at moveSpeed units per second whenever the target is left of it;
 * it never moves right.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public Transform target;
	private float xTarget;

	public float moveSpeed = 0.002f;

	void Start() {
		xTarget = transform.position.x;
	}

	void Update() {
		if (target.position.x < transform.position.x) {
			transform.position = new Vector3 (transform.position.x - moveSpeed * Time.deltaTime, transform.position.y, transform.position.z);
		}
	}

}
