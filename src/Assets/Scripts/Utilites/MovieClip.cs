/*
 * Keeps a frame counter and pushes the matching atlas element into the sprite. Update adds up
 * deltaTime and runs one step for each whole frame period that has passed. totalFrames is a copy
 * of framesNames.Length, so initialize must run again after framesNames changes; Awake and Start
 * both call it.
 */
using System;
using UnityEngine;

// Flash-style frame animation over the exSprite beside it: frame n (from 1) shows the atlas element framesNames[n-1].
// It steps fps times a second while playing; a clip that doesn't loop stops (paused) on its last frame.
// onEnterFrame is raised on every step, playing or not.
public class MovieClip : MonoBehaviour
{
	public string[] framesNames = new string[0];
	public float fps = 25;
	public bool loop = true;
	public bool paused;
	public int currentFrame = 1;
	public int totalFrames;
	public event EventHandler onEnterFrame;

	private exSprite spr;
	private float frameTime;

	public float x {
		get { return transform.localPosition.x; }
		set { Utilites.setLocalPosX (transform, value); }
	}

	public float y {
		get { return transform.localPosition.y; }
		set { Utilites.setLocalPosY (transform, value); }
	}

	public virtual float scaleX {
		get { return getSp ().scale.x; }
		set { getSp ().scale = new Vector2 (value, getSp ().scale.y); }
	}

	void Awake ()
	{
		initialize ();
	}

	void Start ()
	{
		initialize ();
	}

	public void initialize ()
	{
		totalFrames = framesNames.Length;
		showFrame ();
	}

	public exSprite getSp ()
	{
		if (spr == null) {
			spr = GetComponent<exSprite> ();
		}
		return spr;
	}

	public virtual void Update ()
	{
		// With a negative fps, 1/fps is negative and the while loop below would never end; zero or
		// less freezes the clip and its onEnterFrame.
		if (fps <= 0) {
			return;
		}
		frameTime += Time.deltaTime;
		// Catches up on slow frames: at 25 fps a period is 0.04 s, so a 0.1 s frame runs two steps
		// and keeps 0.02 s for the next Update.
		while (frameTime >= 1 / fps) {
			frameTime -= 1 / fps;
			if (!paused) {
				step ();
			}
			if (onEnterFrame != null) {
				onEnterFrame (this, EventArgs.Empty);
			}
		}
	}

	private void step ()
	{
		if (currentFrame < totalFrames) {
			setFrame (currentFrame + 1);
		} else if (loop) {
			setFrame (1);
		} else {
			paused = true;
		}
	}

	public void play ()
	{
		paused = false;
	}

	public void stop ()
	{
		paused = true;
	}

	public void gotoAndPlay (int frame)
	{
		setFrame (frame);
		paused = false;
	}

	public void gotoAndStop (int frame)
	{
		setFrame (frame);
		paused = true;
	}

	public void nextFrame ()
	{
		// Stops on the last frame instead of wrapping; prevFrame relies on setFrame's clamp to
		// stop at 1.
		gotoAndStop (Mathf.Min (currentFrame + 1, totalFrames));
	}

	public void prevFrame ()
	{
		gotoAndStop (currentFrame - 1);
	}

	private void setFrame (int frame)
	{
		// Keeps currentFrame within 1..totalFrames; with no frames the range is 1..1.
		currentFrame = Mathf.Clamp (frame, 1, Mathf.Max (totalFrames, 1));
		showFrame ();
	}

	private void showFrame ()
	{
		exSprite sp = getSp ();
		// The length check covers an empty framesNames, where frame 1 has no name to show.
		if (sp != null && sp.atlas != null && currentFrame <= framesNames.Length) {
			sp.SetSprite (sp.atlas, sp.atlas.GetIndexByName (framesNames[currentFrame - 1]), false);
		}
	}
}
