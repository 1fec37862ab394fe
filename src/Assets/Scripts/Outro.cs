/*
 * Plays the end sequence once the menu is closed, and raises the ambience volume back to full at
 * one unit per second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Outro : MonoBehaviour {
	
	public Text endText;
	public Image ExtraFader;
	public float FadeTime = 5f;
	public float SoundDelay = 1f;
	public AudioClip sound1;
	
	private bool started = false;
	private Menu gameMenu;
	
	void Start() {
		gameMenu = GameObject.Find ("UI").GetComponent<Menu> ();
		endText.CrossFadeAlpha(0f, 0f, true);
	}
	
	void Update () {
		if (!started && !gameMenu.IsGamePaused()) {
			StartCoroutine(PlaySoundAndFadeIn());
			started = true;
		}
		if (GameMaster.Instance.ambience.volume < 1) {
			GameMaster.Instance.ambience.volume = GameMaster.Instance.ambience.volume + 1 * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// With defaults the clip plays at 1 s, the overlay clears over 6–11 s, returns over 16–21 s,
	/// and the end text fades in over 21–26 s.
	/// </summary>
	IEnumerator PlaySoundAndFadeIn() {
		yield return new WaitForSeconds (SoundDelay);
		AudioSource.PlayClipAtPoint (sound1, transform.position);
		yield return new WaitForSeconds (FadeTime);
		ExtraFader.CrossFadeAlpha (0f, FadeTime, true);
		yield return new WaitForSeconds (FadeTime * 2);
		ExtraFader.CrossFadeAlpha (1f, FadeTime, true);
		yield return new WaitForSeconds (FadeTime);
		endText.CrossFadeAlpha(1f, FadeTime, true);
	}
}
