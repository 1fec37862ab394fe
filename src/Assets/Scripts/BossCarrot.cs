/*
 * Plays a one-shot gore effect and fades a set of screen objects. StartShredding sets isShreding,
 * starts both audio sources and the particle system, and deactivates every object in thingsToHide.
 * FadeScreen only raises a flag, after which Update lowers each screen renderer's alpha by 0.5 per
 * second.
 */
using UnityEngine;

public class BossCarrot : MonoBehaviour {

	public GameObject[] thingsToHide;
	public GameObject[] screen;
	public ParticleSystem bloodEffect;
	public AudioSource wormScream;
	public AudioSource bloodSplash;

	private bool fadeScreen = false;
	private GameObject cam;

	public bool isShreding = false;

	// Use this for initialization
	void Start () {
		cam = GameObject.Find ("Main Camera");
	}
	
	// Update is called once per frame
	void Update () {
		if (fadeScreen) {
			foreach (GameObject s in screen) {
				Renderer screenRenderer = s.GetComponent<Renderer> ();
				Color c = screenRenderer.material.color;
				
				Color n = new Color (c.r, c.g, c.b, c.a - .5f * Time.deltaTime);
				// The check uses the old alpha, so the last step can dip just below zero; starting
				// from 1, the fade takes about two seconds.
				if (c.a > 0f) {
					screenRenderer.material.color = n;
				}
			}
		}
	}

	public void FadeScreen() {
		fadeScreen = true;
	}

	public void StartShredding() {
		isShreding = true;
		bloodSplash.Play ();
		wormScream.Play ();
		bloodEffect.Play();
		foreach (GameObject obj in thingsToHide) {
			obj.SetActive (false);
		}
	}

}
