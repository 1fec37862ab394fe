/*
 * Shrinks the eaten part of this carrot as the worm passes over it, playing the eat effect while
 * the amount changes.
 */
using UnityEngine;

public class EatCarrot : MonoBehaviour {

	public Transform eatenPart;
	public ParticleSystem eatEffect;
	
	private WormInput worm;
	private float lastCheckedScale;
	
	void Start () {
		worm = GameObject.Find ("Worm").GetComponent<WormInput> ();
	}
	
	void Update () {
		float distToWorm = worm.transform.position.x - 0.01f - this.transform.position.x;
		if (distToWorm < 1 && distToWorm > -1) {
			// A distance of 0.1 gives 1 - 0.5 = 0.5; the part is fully eaten at -0.4 and untouched
			// from 0.6.
			float eaten = Mathf.Clamp (1f - (distToWorm + 0.4f), 0f, 1f);
			eatenPart.localScale = new Vector3(eaten, 1f, 1f);
			if (lastCheckedScale != eaten) {
				if(!eatEffect.isPlaying) {
					eatEffect.Play();
				}
			}
			lastCheckedScale = eaten;
		}
	}
}
