using UnityEngine;

// One sound SoundManager has started: played once its clip's length has gone by.
public class DGSound
{
	public string name;
	public AudioClip clip;
	public float startTime;
	public bool played;

	private float time;

	public DGSound (string name, AudioClip clip)
	{
		this.name = name;
		this.clip = clip;
		startTime = Time.time;
	}

	public void update (float deltaTime)
	{
		time += deltaTime;
		// A sound without a clip counts as finished at once. Time is summed from update calls, not
		// taken from startTime.
		played = clip == null || time >= clip.length;
	}
}
