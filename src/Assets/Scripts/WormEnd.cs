using UnityEngine;

public class WormEnd : MonoBehaviour {

	private Rigidbody2D rigidbody;
	private HingeJoint2D hinge;

	// Use this for initialization
	void Start () {
		rigidbody = GetComponent<Rigidbody2D> ();
		hinge = GetComponent<HingeJoint2D> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (rigidbody.velocity.y < 0) {
			hinge.enabled = true;
			hinge.connectedAnchor = transform.position - this.transform.localPosition;
		} else {
			hinge.enabled = false;
		}
	}
}
