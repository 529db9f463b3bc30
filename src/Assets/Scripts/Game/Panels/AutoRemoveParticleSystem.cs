using UnityEngine;

// Destroys its object once its particle system has played out.
public class AutoRemoveParticleSystem : MonoBehaviour
{
	private bool started;

	void Update ()
	{
		if (particleSystem.isPlaying) {
			started = true;
		} else if (started) {
			Destroy (gameObject);
		}
	}
}
