/*
 * Turns a mouse drag into a squish-and-release crawl that moves the worm left, while a shovel
 * attacks on a repeating timer. Update eases squishAmount toward a drag-based target, spends it on
 * leftward movement after release, and advances the level past a fixed x. Start schedules
 * ShoveCloseShovel, whose iTween completion runs ReturnCloseShovel, which schedules the next
 * attack ten seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WormInput : MonoBehaviour {
	public float moveSpeed = 0.1f;
	public float inputSpeedLimit = 0.2f;
	
	public Rect chubbyWormBounds;
	public GameObject wormBody;
	public GameObject wormHead;
	
	public float wormheadAngle = 20f;
	public ParticleSystem diggingEffect;
	public ParticleSystem bloodEffect;
	public AudioClip shovelDownSound;
	public AudioClip shovelUpSound;
	public AudioClip wormKillSound;

    public List<EatCarrot> carrots = new List<EatCarrot>();

	[Tooltip("Default 2")]
	[Range(0, 2)]
	public float moveDrag = 2;
	
	public AttackShovel shovel;
	public float posAtLastAttack = 0;
	
	/// <summary>
	/// Once a release happens with squish pending, new presses are ignored until the squish is
	/// spent and the reset block runs.
	/// </summary>
	private bool acceptInput = true;
	public Vector2 touchOrigin = Vector2.zero;
	[Range(0,1)]
	public float squishTarget = 0;
	public float squishAmount = 0;
	public bool touchDown = false;
	private Menu gameMenu;

    private GameObject cam;

	// Use this for initialization
	void Start () {
        cam = GameObject.Find("Main Camera");
		posAtLastAttack = transform.position.x;
		Invoke("ShoveCloseShovel", 10);
		gameMenu = GameObject.Find("UI").GetComponent<Menu>();
	}



	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0) && acceptInput){
			touchDown = true;
			touchOrigin = Input.mousePosition;
		}
		
		if(Input.GetMouseButtonUp(0)){
			if (squishTarget > 0) { 
				acceptInput = false;
			}
			touchDown = false;
        }


        if (touchDown){
			float distance = Mathf.Abs( touchOrigin.x - Input.mousePosition.x );
			// Screen.width/2 is integer division; on an 800-pixel screen a 200-pixel drag gives
			// 0.5, and drags past 400 pixels exceed 1.
			squishTarget = distance/(Screen.width/2);
			
			if (squishAmount != squishTarget){
				if (squishTarget > squishAmount) {
					// Each frame moves at most inputSpeedLimit toward the target, so with 0.2 a
					// target of 0.5 is reached as 0.2, 0.4, 0.5.
					squishAmount += Mathf.Min(inputSpeedLimit,(squishTarget - squishAmount) );
				} else {
					squishAmount -= Mathf.Min(inputSpeedLimit,(squishAmount - squishTarget) );
				}
			}
        }
        
		else if (squishAmount > 0 ){
            squishAmount = squishAmount - moveSpeed;
			// Squish above 1 drains without moving the worm, so over-dragging gains no extra
			// distance.
			if (squishAmount <= 1){
				transform.Translate(0 - (moveSpeed * moveDrag), 0, 0);
                GameMaster.Instance.ambience.volume = squishAmount + 0.25f;
			}
			// The shake starts only while no tween runs on the head, so the looping ping-pong
			// tween is not stacked each frame.
			if(iTween.Count(wormHead) == 0 && squishAmount < 0.8f ){
				diggingEffect.emissionRate = 30 * squishAmount;
				diggingEffect.Play();
				wormHead.transform.Rotate(Vector3.forward, -wormheadAngle, Space.Self); 
				
				iTween.RotateTo(wormHead, iTween.Hash("name", "shakehead", "z", wormheadAngle, "time", 0.1f, "islocal", true, "easetype", "linear", "looptype", "pingpong"));
			}
		}
		// Runs after squish is spent, stopping the shake and clearing state so input is accepted
		// again.
		if (!touchDown && squishAmount <= 0 && !acceptInput) { 
			squishTarget = 0;
			squishAmount = 0;
			acceptInput = true;
			iTween.StopByName(wormHead, "shakehead");
			iTween.RotateTo(wormHead, iTween.Hash("z", 0, "time", 0.05f, "easetype", "linear", "islocal", true));
		}
		
		// With chubbyWormBounds.width 0.6 and squish 0.5, xScale is 1 - 0.4 * 0.5 = 0.8.
		float xScale = 1 - ((1 - chubbyWormBounds.width) * squishAmount);
		float yScale = 1 + ((chubbyWormBounds.height / 2) * squishAmount);
		
		// Both axes are floored at chubbyWormBounds.width.
		wormBody.transform.localScale = new Vector3 (Mathf.Max(xScale, chubbyWormBounds.width), Mathf.Max(yScale, chubbyWormBounds.width), 1);
		wormBody.transform.localPosition = new Vector3(0, Mathf.Min(squishAmount, 1) * 0.1f ,0);
		
		if (transform.position.x < -38.5f) {
			enabled = false;
			gameMenu.LoadLevel(Application.loadedLevel + 1);
		} 
	}

	public void ShoveCloseShovel () {
		float safeDistance = 3;
		
		Debug.Log ("Last: " + posAtLastAttack + ", cur: " + transform.position.x + " diff: " + (posAtLastAttack - transform.position.x));
		// The worm moves toward negative x, so this difference is leftward distance since the last
		// attack; under 3 units means a kill strike.
		if (posAtLastAttack - transform.position.x < safeDistance) {
			ShoveKillShovel();
			return;
		}
		
		AudioSource.PlayClipAtPoint(shovelDownSound, cam.transform.position);
		shovel.transform.position = new Vector3(transform.position.x + 4, shovel.transform.position.y, shovel.transform.position.z);
		// The springy drop calls ReturnCloseShovel on this object when it finishes.
		iTween.MoveTo(shovel.gameObject, iTween.Hash("y", 5f, "time", 0.5f, "easetype", "spring", "oncomplete", "ReturnCloseShovel", "oncompletetarget", gameObject));
		posAtLastAttack = transform.position.x;
	}
	
	public void ShoveKillShovel () {
		AudioSource.PlayClipAtPoint(shovelDownSound, cam.transform.position);
		AudioSource.PlayClipAtPoint(wormKillSound, cam.transform.position);	
		shovel.transform.position = new Vector3(transform.position.x + 1, shovel.transform.position.y, shovel.transform.position.z);
		iTween.MoveTo(shovel.gameObject, iTween.Hash("y", 5f, "time", 0.5f, "easetype", "spring", "oncomplete", "KillAndRestart", "oncompletetarget", gameObject));
	}
	
	public void ReturnCloseShovel () {
		iTween.MoveTo(shovel.gameObject, iTween.Hash("y", 14f, "time", 0.75f, "easetype", "spring", "delay", 2f, "onstart", "ShovelUpSound", "onstarttarget", gameObject));
		Invoke("ShoveCloseShovel", 10);
	}
	
	public void ShovelUpSound() {
		AudioSource.PlayClipAtPoint(shovelUpSound, cam.transform.position);
	}
	
	public void KillAndRestart () {
		Debug.Log("Worm killed");
		bloodEffect.Play();
		enabled = false;
		// Reloads the current level index, restarting it.
		gameMenu.LoadLevel(Application.loadedLevel);
	}
	
	public void CompleteScene () {
		Debug.Log ("Finished!");
		gameMenu.LoadLevel(Application.loadedLevel + 1);
	}
}
