/*
 * Logs a message whenever a collider on an object named BodyHinge enters this object's trigger.
 */
using UnityEngine;

public class AttackShovel : MonoBehaviour
{
	private WormInput worm;

	void Start ()
	{
		worm = GameObject.Find("Worm").GetComponent<WormInput>();
	}
	
	void Update ()
	{
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.name == "BodyHinge") {
			Debug.Log("OUCH!");
		}
	}
}
