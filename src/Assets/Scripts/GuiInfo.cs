/*
 * Shows an info panel until InfoSeen stores a PlayerPrefs flag, after which the panel stays hidden
 * on later loads.
 */
using UnityEngine;

public class GuiInfo : MonoBehaviour {

	public const string INFO_SETTING = "info_setting";

	void Start() {
		if (PlayerPrefs.GetInt (INFO_SETTING, 0) == 1) {
			this.gameObject.SetActive(false);
		}
	}

	public void InfoSeen() {
		PlayerPrefs.SetInt(INFO_SETTING, 1);
		this.gameObject.SetActive (false);
	}
}
