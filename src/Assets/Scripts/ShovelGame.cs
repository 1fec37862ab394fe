/*
 * Runs the digging minigame: the shovel glides back and forth until a click drives it down, and a
 * hit on the dig point digs up the current carrot, always carrots[0]. Control passes through
 * iTween completion callbacks. The shove calls CheckForCollision, and a miss returns the shovel
 * and restarts the glide. Collecting the carrot returns the shovel and calls CheckCarrotCollect.
 * That either moves this object's parent and the camera to the next carrot, restarting the glide
 * when the camera arrives, or loads the next level after the last carrot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShovelGame : MonoBehaviour {

	private const string ITWEEN_GLIDE = "glideshovel";
	private const string ITWEEN_SHOVE = "shoveshovel";
	private const string ITWEEN_RETURN = "returnshovel";

	public GameObject shovel;
	public Transform ShovelPath;
	public Transform ShovelStart;

	public GameObject CameraObject;

	public float shovelSpeed;
	public List<DigCarrot> carrots;

	private bool gameOn = false;
	private bool collided = false;

	public AudioClip shovelDownSound;
	public AudioClip shovelUpSound;

	private Menu gameMenu;
	
	private GameObject cam;

	void Start () {
		gameMenu = GameObject.Find ("UI").GetComponent<Menu> ();
		cam = GameObject.Find ("Main Camera");
		StartShovelGame ();
	}

	void Update() {
		if (gameOn && !gameMenu.IsGamePaused()) {
			if (Input.GetMouseButtonDown (0)) {
				// Clearing gameOn ignores further clicks until StartShovelGame runs again.
				gameOn = false;
				ShoveShovel();
			}
		}
	}

	public void CheckCarrotCollect() {
		if (carrots.Count > 1) {
			carrots.RemoveAt(0);
			MoveToNextCarrot();
		} else {
			//last carrot was collected, game end
			gameMenu.LoadLevel(Application.loadedLevel + 1);
		}
	}
	
	public void StartShovelGame() {
		iTween.MoveTo(shovel, iTween.Hash("name", ITWEEN_GLIDE, "x", ShovelPath.position.x, "time", shovelSpeed, "looptype", "pingpong", "easetype", "easeinoutquad"));
		gameOn = true;
		collided = false;
	}

	void ShoveShovel() {
		AudioSource.PlayClipAtPoint (shovelDownSound, cam.transform.position);
		// Stops the glide so only the shove moves the shovel.
		iTween.Stop (shovel);
		iTween.MoveTo (shovel, iTween.Hash ("name", ITWEEN_SHOVE, "y", 5.7, "time", 0.5f, "easetype", "spring", "oncomplete", "CheckForCollision", "oncompletetarget", gameObject));
	}

	void CheckForCollision() {
		// collided is set by the trigger during the shove and cleared only when the glide
		// restarts.
		if (collided) {
			DigUpCarrot(carrots[0]);
			GameMaster.Instance.ambience.volume = 1f;
		} else {
			ReturnShovel(false);
		}
	}
	
	void ReturnShovel(bool withCarrot) {
		AudioSource.PlayClipAtPoint (shovelUpSound, cam.transform.position);
		iTween.Stop (shovel);
		Vector3[] path = new Vector3[2];
		// The path goes straight up to the start height first, then across to the start x.
		path [0] = new Vector3 (shovel.transform.position.x, ShovelStart.position.y, shovel.transform.position.z);
		path [1] = new Vector3 (ShovelStart.position.x, ShovelStart.position.y, shovel.transform.position.z);
		iTween.MoveTo (shovel, iTween.Hash ("name", ITWEEN_RETURN, "path", path, "speed", 20f, "easetype", "easeinoutquad", "oncomplete", withCarrot ? "CheckCarrotCollect" : "StartShovelGame", "oncompletetarget", gameObject));
		iTween.RotateTo (shovel, iTween.Hash ("z", 0, "time", 0.5f));
	}

	void MoveToNextCarrot() {
		iTween.MoveTo (transform.parent.gameObject, iTween.Hash ("x", carrots[0].transform.position.x, "time", 3f));
		iTween.MoveTo (CameraObject, iTween.Hash ("x", carrots[0].transform.position.x, "time", 3f, "oncomplete", "StartShovelGame", "oncompletetarget", gameObject, "easetype", "easeinoutsine"));
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.name == "DigPoint") {
			collided = true;
		}
	}

	void DigUpCarrot(DigCarrot carrot) {
		carrot.DigUp ();
		iTween.RotateTo (shovel, iTween.Hash ("z", -25, "time", carrot.digUpSpeed, "oncomplete", "ResetAmbience", "oncompletetarget", gameObject));
	}

	public void ResetAmbience() {
		GameMaster.Instance.ambience.volume = 0.25f;
	}

	/// <summary>
	/// Called by DigCarrot when its carrot is clicked.
	/// </summary>
	public void CollectCarrot(DigCarrot carrot) {
		ReturnShovel (true);
	}

}
