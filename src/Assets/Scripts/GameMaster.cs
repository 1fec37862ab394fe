/*
 * A lazily created singleton that survives scene loads and owns the post-effect switch. FX reads
 * EffectsOn when it starts, and ToggleEffects flips the flag and applies it to the main camera's
 * FX right away.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour {

	private static GameMaster instance = null;

	private static bool gameMasterFoundOnce = false;

	private bool effectsOn = true;

	public bool levelloaded = false;

	public AudioSource ambience;

	public bool EffectsOn {
		get {
			return effectsOn;
		}
	}

	public static GameMaster Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.FindObjectOfType(typeof(GameMaster)) as GameMaster;
				if (instance == null)
				{
					// Once an instance has been handed out, a later miss returns null instead of
					// building a new GameMaster.
					if (gameMasterFoundOnce)
					{
						return null;
					}
					instance = CreateGameMaster();
					Debug.Log ("GameMaster created!");
				}
				instance.transform.parent = null;
				DontDestroyOnLoad(instance.gameObject);
			}
			gameMasterFoundOnce = true;
			return instance;
		}
	}

	private static GameMaster CreateGameMaster()
	{
		GameObject gameMasterObj = new GameObject("GameMaster");
		return gameMasterObj.AddComponent<GameMaster>();
	}

	private void Awake()
	{
		Debug.Log ("GameMaster Awakes");
		// When an instance is already registered, any other GameMaster destroys its own object, so
		// only the registered one persists.
		if (instance != null && instance != this)
		{
			Debug.LogWarning("destroy due to re-instantiate");
			GameObject.Destroy(gameObject);
			return;
		}
	}

	public bool ToggleEffects() {
		effectsOn = !effectsOn;
		FX fx = Camera.main.GetComponent<FX>();
		fx.noise.enabled = effectsOn;
		fx.vignette.enabled = effectsOn;
		return effectsOn;
	}

	void Update() {
	}

}
