/*
 * Turns off looping on the attached MovieClip, and once the clip reports paused, calls onComplete
 * if set and destroys the object.
 */
using System;
using UnityEngine;

public class AutoRemoveObject : MonoBehaviour
{
	public Action onComplete;
	private MovieClip mc;
	private float lifeTime;

	void Start()
	{
		mc = GetComponent<MovieClip>();
		mc.loop = false;
	}

	void Update()
	{
		lifeTime += Level.deltaTime;

		if (mc.paused)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			Destroy(gameObject);
		}
	}
}
