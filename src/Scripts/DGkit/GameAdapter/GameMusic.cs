using UnityEngine;

// Carries a music clip over scene loads; the level plays it instead of its last sound and destroys this.
public class GameMusic : MonoBehaviour
{
	public static GameMusic instance;
	public AudioClip music;

	void Awake ()
	{
		// The newest instance wins: the older copy is destroyed, so the clip set by the last
		// loaded scene is kept.
		if (instance != null && instance != this) {
			Destroy (instance.gameObject);
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
	}
}
