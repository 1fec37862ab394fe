/*
 * Raises a buried carrot and its dirt mound when the shovel strikes, then lets one click collect
 * it and report back to ShovelGame.
 */
using UnityEngine;

public class DigCarrot : MonoBehaviour {

	public GameObject carrot;
	public GameObject dirtMound;

	public GameObject digPoint;

	public ParticleSystem dirtEffect;

	public float digUpSpeed = 2f;

	public bool collected = false;
	
	private bool canPickup = false;

	private ShovelGame shovelGame;

	// Use this for initialization
	void Start () {
		shovelGame = GameObject.Find ("Shovel").GetComponent<ShovelGame> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Also enables pickup; the tilt starts after a fifth of the dig time.
	/// </summary>
	public void DigUp() {
		iTween.MoveBy (carrot, iTween.Hash ("z", 1.2f, "time", digUpSpeed, "islocal", false));
		iTween.RotateTo (carrot, iTween.Hash ("x", -70, "time", digUpSpeed, "islocal", true, "delay", digUpSpeed / 5));

		iTween.MoveBy (dirtMound, iTween.Hash ("z", 1f, "time", digUpSpeed * 1.5f, "islocal", false));
		dirtEffect.Play ();
		canPickup = true;
	}

	void OnMouseDown() {
		// Clicks count only after DigUp and once every tween on the carrot has finished; disabling
		// the collider stops repeat collection.
		if (canPickup && iTween.Count (carrot) == 0) {
			shovelGame.CollectCarrot(this);
			iTween.MoveBy (carrot, iTween.Hash ("z", 20, "speed", 20f, "islocal", false, "easetype", "easeinoutquad"));
			Collider c = GetComponent<Collider> ();
			c.enabled = false;
			digPoint.SetActive (false);
			collected = true;
		}
	}
}
