/*
 * Once the menu stops pausing the game, plays the first clip, fades the overlay out, plays the
 * second clip and loads the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class IntroScene : MonoBehaviour {

	public Image ExtraFader;
	public float FadeTime = 5f;

	public AudioClip sound1;
	public AudioClip sound2;

	private bool started = false;
	private Menu gameMenu;

	void Start() {
		gameMenu = GameObject.Find ("UI").GetComponent<Menu> ();
	}

	void Update () {
		if (!started && !gameMenu.IsGamePaused()) {
			StartCoroutine(PlaySoundAndFadeIn());
			started = true;
		}
	}

	IEnumerator PlaySoundAndFadeIn() {
		AudioSource.PlayClipAtPoint (sound1, transform.position);
		yield return new WaitForSeconds (sound1.length);
		ExtraFader.CrossFadeAlpha (0f, FadeTime * 2, true);
		yield return new WaitForSeconds (FadeTime * 2);
		ExtraFader.gameObject.SetActive (false);
		AudioSource.PlayClipAtPoint (sound2, transform.position);
		// Waits twice the clip length before loading; the started flag keeps the sequence from
		// running more than once.
		yield return new WaitForSeconds (sound2.length * 2);
		gameMenu.LoadLevel (Application.loadedLevel + 1);
	}
	
}
