/*
 * Controls the title menu, credits and screen fades, and reports the game as paused whenever the
 * menu or credits are showing. LoadLevel sets a GameMaster flag before the scene changes, so the
 * next scene's Menu skips straight into play and clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

	public GameObject menuParent;
	public GameObject credits;

	public Button playButton;
	public Button creditsButton;
	public Button quitButton;
	
	public Image fxCheck;
	
	public Text playText;
	public Text titleText;

	public Image ScreenFade;
	public float FadeTime = 2f;

	public bool gameStarted = false;

	// Use this for initialization
	void Start () {
		FadeScreenIn ();
		if (GameMaster.Instance.levelloaded) {
			PlayGame();
			GameMaster.Instance.levelloaded = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Cancel reopens the menu from play or credits; with the menu open it resumes a started
		// game or quits one that has not started.
		if (Input.GetButtonDown ("Cancel")) { 
			if (!menuParent.activeSelf) {
				HideCredits();
				ShowMenu ();
			} else {
				if (gameStarted) {
					if(menuParent.activeSelf) {
						menuParent.SetActive (false); 
					}
				} else {
					QuitGame();
				}
			}
			titleText.gameObject.SetActive(menuParent.activeSelf);
		}
	}

	public void ShowMenu() {
		menuParent.SetActive (true);
		fxCheck.enabled = GameMaster.Instance.EffectsOn;
	}

	public void QuitGame() {
		Application.Quit ();
	}

	public void PlayGame() {
		gameStarted = true;
		playText.text = "Back";
		menuParent.SetActive(false);
		titleText.gameObject.SetActive(false);
	}

	public void ShowCredits() {
		credits.SetActive (true);
		menuParent.SetActive (false);
		FadeScreenOut ();
	}

	public void HideCredits() {
		credits.SetActive (false);
		ShowMenu ();
		FadeScreenIn ();
	}

	public void ToggleEffects() {
		fxCheck.enabled = GameMaster.Instance.ToggleEffects ();
	}
	
	public void FadeScreenOut() {
		ScreenFade.CrossFadeAlpha (1, FadeTime, true);
	}
	
	public void FadeScreenIn() {
		ScreenFade.CrossFadeAlpha (0, FadeTime * 2, true);
	}

	/// <summary>
	/// Waits twice FadeTime, longer than the FadeTime fade out that LoadLevel starts.
	/// </summary>
	IEnumerator LateLoad(int level) {
		yield return new WaitForSeconds (FadeTime * 2);
		Application.LoadLevel (level);
	}

	IEnumerator LateQuit() {
		yield return new WaitForSeconds (FadeTime * 2);
		Application.Quit();
	}

	public void LoadLevel(int level) {
		GameMaster.Instance.levelloaded = true;
		GameMaster.Instance.ambience.volume = 0.25f;
		FadeScreenOut ();
		StartCoroutine (LateLoad (level));
	}

	/// <summary>
	/// Polled by the minigames and scenes each frame to hold input and sequences while either panel
	/// is visible.
	/// </summary>
	public bool IsGamePaused() {
		return (menuParent.activeSelf || credits.activeSelf);
	}

	public void GoToUrl(string url) {
		Application.OpenURL(url);
	}
}
