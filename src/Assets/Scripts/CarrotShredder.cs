/*
 * Runs the carrot-grating minigame. Dragging the mouse up from where the button was pressed sets
 * how far the carrot slides, and fast enough movement raises a shred target that the shred amount
 * climbs toward each frame. The shred amount drives the carrot's blend shape and height, and a
 * pile grows with the running total over all carrots. At 100 the current carrot is sent away and
 * the next one in the carrots list tweens into place, with SetParent called when that tween ends.
 * A carrot named BossCarrot instead triggers its own fade and shredding steps and ends the level
 * at 55.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarrotShredder : MonoBehaviour {

	public List<GameObject> carrots;
	public GameObject carrotParent;

	public GameObject currentCarrot;
	private SkinnedMeshRenderer carrotRenderer;

	public GameObject carrotPile;
	public ParticleSystem particles;
	public AudioSource shredAudio;

	private float lastShred;
	private float lastShredPos;

	public float shredSpeed = 0.1f;
	public float moveSpeed = 0.1f;
	public float inputSpeedInterval = 0.5f;

	public bool touchDown;

	public Vector2 touchOrigin = Vector2.zero;

	[Range(0f, 100f)]
	public float shredTarget;
	public float shredAmount;
	private float totalShredAmount;
	private int originalCarrotCount;

	[Range(0f, 0.7f)]
	public float carrotPosTarget;
	public float carrotPos;

	private Vector3 carrotParentStart;
	
	void Start () {
		// Recorded before the first carrot is removed from the list, so pile growth is scaled by
		// the full carrot count.
		originalCarrotCount = carrots.Count;
		carrotParentStart = carrotParent.transform.position;
		if (carrots.Count > 0) {
			currentCarrot = carrots [0];
			carrotRenderer = currentCarrot.GetComponentInChildren<SkinnedMeshRenderer> ();
			carrots.RemoveAt (0);

		}

		GameObject ui = GameObject.Find ("UI");
		if (ui != null) {
			gameMenu = ui.GetComponent<Menu> ();
		}
		
	}

	private Menu gameMenu;
	
	void Update () {
		if (gameMenu.IsGamePaused ()) {
			return;
		}

		// For the boss carrot the level ends at 55 rather than 100, and holding shredAmount at 55
		// keeps it from reaching NextCarrot.
		if (currentCarrot.name == "BossCarrot") {
			BossCarrot bc = currentCarrot.GetComponentInChildren<BossCarrot>();
			if (shredAmount > 5f) {
				bc.FadeScreen();
			}
			if (shredAmount > 35f && !bc.isShreding) {
				bc.StartShredding ();
			}
			if (shredAmount > 55f) {
				//game end
				gameMenu.LoadLevel(Application.loadedLevel + 1);
				shredAmount = 55f;
			}
		}

		if (Input.GetMouseButtonDown (0)) {
			touchDown = true;
			touchOrigin = Input.mousePosition;
			lastShred = Time.time;
			lastShredPos = carrotPos;
		}
		if (Input.GetMouseButtonUp (0)) {
			touchDown = false;
		}

		if (touchDown) {
			if (carrotParent.transform.childCount > 0) {
				float yDiff = Input.mousePosition.y - touchOrigin.y;
				// Drag height is taken as a fraction of half the screen height (integer division)
				// and clamped to the slide range; a 270-pixel drag on a 1080-pixel screen gives
				// 270 / 540 = 0.5.
				carrotPosTarget = Mathf.Clamp (yDiff / (Screen.height / 2), 0f, 0.7f);
				
				// A shred step needs shredSpeed seconds since the last step and carrot travel
				// above inputSpeedInterval; with defaults each step adds 0.1 * 10 = 1.
				if((Time.time - lastShred >= shredSpeed) && (Mathf.Abs(lastShredPos - carrotPos) > inputSpeedInterval)) {
					shredTarget += shredSpeed * 10f;
					shredTarget = Mathf.Clamp(shredTarget, 0f, 100f);
					lastShred = Time.time;
					lastShredPos = carrotPos;
				}
				
			}
		}
		
		// With 4 carrots all shredded, the total is 400, and 400 / 4 = 100 gives pile height 0.3
		// and scale 1.02.
		if (shredAmount < shredTarget) {
			shredAmount += shredSpeed;
			totalShredAmount += shredSpeed;
			carrotPile.transform.localPosition = new Vector3(0, 0.003f * totalShredAmount / originalCarrotCount, 0f);
			float newScale = 1f + 0.0002f * (totalShredAmount / originalCarrotCount);
			carrotPile.transform.localScale = new Vector3(newScale, newScale, newScale);
		}

		// Particles and full volume start only while the carrot is still easing toward its target.
		if (carrotPos != carrotPosTarget) {
			if(!particles.isPlaying && shredAmount < 100f) {
				particles.Play();
				shredAudio.volume = 1f;
			}
			if (carrotPos < carrotPosTarget) {
				carrotPos += Mathf.Min(carrotPosTarget - carrotPos, moveSpeed);
			} else {
				carrotPos -= Mathf.Min(carrotPos - carrotPosTarget, moveSpeed);
			}
		} else {
			particles.Stop();
		}

		// Volume falls 1.1 per second, so sound dies within a second of the carrot stopping.
		if (shredAudio.volume > 0) {
			shredAudio.volume -= 1.1f * Time.deltaTime;
		}
		
		shredAmount = Mathf.Clamp(shredAmount, 0f, 100f);
		
		if (shredAmount >= 100f) {
			NextCarrot();
		} else {
			if (carrotParent.transform.childCount > 0) {
				carrotRenderer.SetBlendShapeWeight (0, shredAmount);
				carrotParent.transform.localPosition = new Vector3(currentCarrot.transform.localPosition.x, 1f - shredAmount / 100f, carrotPos - shredAmount / 300f);
			}
		}
	}

	/// <summary>
	/// Detaches the finished carrot and sends it 20 units along world x, then resets shredding and
	/// tweens the next carrot onto carrotParent; with the list empty it loads the next level.
	/// </summary>
	public void NextCarrot() {
		if (carrots.Count >= 1) {
			currentCarrot.transform.parent = null;
			iTween.MoveBy(currentCarrot, iTween.Hash("x", 20, "speed", 15f, "space", Space.World, "easetype", "easeinoutquad"));
			
			currentCarrot = carrots [0];
			carrotRenderer = currentCarrot.GetComponentInChildren<SkinnedMeshRenderer> ();
			carrots.RemoveAt (0);
			shredAmount = 0;
			shredTarget = 0;
			carrotParent.transform.position = carrotParentStart;
			carrotPosTarget = 0f;
			
			iTween.MoveTo(currentCarrot, iTween.Hash("position", carrotParent.transform, "time", 2f, "easetype", "easeinoutquad"));
			iTween.RotateTo(currentCarrot, iTween.Hash("rotation", carrotParent.transform, "time", 2f, "easetype", "easeinoutquad", "oncomplete", "SetParent", "oncompletetarget", gameObject));
		} else {
			gameMenu.LoadLevel(Application.loadedLevel + 1);
		}
	}

	/// <summary>
	/// Zeroing the local transform and parenting with worldPositionStays false puts the carrot
	/// exactly at carrotParent's origin.
	/// </summary>
	public void SetParent() {
		currentCarrot.transform.localRotation = Quaternion.identity;
		currentCarrot.transform.localPosition = Vector3.zero;
		currentCarrot.transform.localScale = Vector3.one;
		currentCarrot.transform.SetParent (carrotParent.transform, false);
	}

}
