/*
 * Clickable wave icon that slides in horizontally from showFrom to showTo with an elastic ease and
 * scales to 0.8 while pressed. It shows a countdown through mcProgress and, for the first wave
 * only, fades in a cloud once the slide finishes. hide fades the icon out and then deactivates it.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WaveIcon : MultiTouchInteractive
{
    public exSprite skull;
	
	public PartialProgress mcProgress;
    public AlphaController cloud;

    private bool isFirst;

	public Vector3 showFrom = new Vector3();
	public Vector3 showTo   = new Vector3();
	
	public WaveIcon()
	{
		
	}
	
	public void initialize( float fx, float tx )
	{
		// Only x differs between the two positions; y and z keep the icon's current placement.
		showFrom = transform.localPosition;
		showFrom.x = fx;
		transform.localPosition = showFrom;
		
		showTo = transform.localPosition;
		showTo.x = tx;

        cloud.setAlpha(0f);
        cloud.gameObject.SetActive(false);
	}
	
	protected override void Start()
	{
		base.Start();
		
		onMouseDown += HandleonMouseDown;
		onMouseUp   += HandleonMouseUp;
		
		// Leaving the icon while pressed restores full scale, just like releasing.
		onMouseOut   += HandleonMouseUp;
	}

	void HandleonMouseUp (object sender, EventArgs e)
	{
		HOTween.To(transform, 0.1f, "localScale", new Vector3(1f, 1f, 1f) );
	}
	
	void HandleonMouseDown (object sender, EventArgs e)
	{
		HOTween.To(transform, 0.1f, "localScale", new Vector3(0.8f, 0.8f, 1f) );
	}

	protected override void Update()
	{
		base.Update();
	}

	public void show( bool isFirst )
	{
		gameObject.SetActive(true);
        cloud.gameObject.SetActive(false);
		// Resetting to showFrom replays the slide on every show, and alpha is set back to 1 after
		// an earlier hide faded it.
		transform.localPosition = showFrom;
		HOTween.To(transform,     1.5f, new TweenParms().Prop("localPosition", showTo).Ease(EaseType.EaseOutElastic).OnComplete(onCompleteShow) );
		GetComponent<AlphaController>().setAlpha(transform, 1f);

        this.isFirst = isFirst;
	}

   void onCompleteShow()
   {
       if (isFirst)
       {
           cloud.gameObject.SetActive(true);
           cloud.show(0.5f, null, true);
       }
   }

	public void hide()
	{
		GetComponent<AlphaController>().hide(0.2f, onHide);
        cloud.hide(0.2f);
	}
	
	void onHide()
	{
		gameObject.SetActive(false);
        cloud.gameObject.SetActive(false);
	}

	public void setProgress( float v )
	{
		mcProgress.progress = v;
	}
	
	public float getProgress()
	{
		return mcProgress.progress;
	} 
}
