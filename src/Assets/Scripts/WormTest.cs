using UnityEngine;

public class WormTest : MonoBehaviour {
	
	private Rigidbody2D rigidbody;
	// Use this for initialization
	void Start () {
		rigidbody = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown(KeyCode.Space)) {
			rigidbody.AddForce(new Vector2(0, 500), ForceMode2D.Force);
		}
	}
}
