/*
 * Replays the attached Animation whenever it stops while animCount is above zero; animFinish
 * lowers the count, and addSmoke plays every listed particle system.
 */
using UnityEngine;

public class AnimHelper : MonoBehaviour
{
	public ParticleSystem[] particles;
	public int animCount;
	private Animation anim;

	public void animFinish()
	{
		animCount--;
	}

	void Start()
	{
		anim = GetComponent<Animation>();
	}

	void Update()
	{
		if (animCount > 0)
		{
			if (!anim.isPlaying)
			{
				anim.Play();
			}
		}
	}

	public void addSmoke()
	{
		if (particles != null)
		{
			for (int i = 0; i < particles.Length; i++)
			{
				particles[i].Play();
			}
		}
	}
}
