using UnityEngine;

// The radio that plays before the first wave: a random station, then the next when it ends.
public class RadioGame : MonoBehaviour
{
	public bool initialized;
	private bool disposed;
	private float nextTime;

	void Update()
	{
		if (disposed) return;

		if (!initialized || Time.time >= nextTime) {
			initialized = true;
			playStation();
		}
	}

	void playStation()
	{
		string name = "snd_radio" + Utilites.randomInt(1, 10);
		AudioClip clip = SoundManager.instance.audioLib.getSoundByName(name);
		nextTime = Time.time + (clip != null ? clip.length : 30);
		if (clip != null) SoundManager.playLoop(name);
	}

	public void dispose()
	{
		disposed = true;
	}
}
