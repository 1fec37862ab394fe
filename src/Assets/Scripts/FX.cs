using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class FX : MonoBehaviour {

	public NoiseAndGrain noise;
	public VignetteAndChromaticAberration vignette;

	// Use this for initialization
	void Start () {
		noise.enabled = GameMaster.Instance.EffectsOn;
		vignette.enabled = GameMaster.Instance.EffectsOn;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
