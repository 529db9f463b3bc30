/*
 * Fades a whole sprite tree by writing one alpha into every exSprite colour and exSpriteFont under
 * this transform, walking children depth-first. show and hide tween the private alpha property
 * through HOTween, and its setter passes each tweened value down the tree.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

// Fades every sprite and text under its object together.
public class AlphaController : MonoBehaviour
{
	private float currentAlpha = 1;

	// tweened by show/hide
	private float alpha {
		get { return currentAlpha; }
		// Goes through setAlpha so each tween step repaints the children, not just the stored
		// value.
		set { setAlpha (value); }
	}

	public void setAlpha (float alpha)
	{
		currentAlpha = alpha;
		setAlpha (transform, alpha);
	}

	public void setAlpha (Transform t, float alpha)
	{
		exSprite sp = t.GetComponent<exSprite> ();
		if (sp != null) {
			Color c = sp.color;
			c.a = alpha;
			sp.color = c;
		}
		exSpriteFont font = t.GetComponent<exSpriteFont> ();
		if (font != null) {
			Utilites.setAlphaColor (font, alpha);
		}
		for (int i = 0; i < t.childCount; i++) {
			setAlpha (t.GetChild (i), alpha);
		}
	}

	// fromZero: start from transparent instead of the current alpha
	public void show (float time, Action onComplete = null, bool fromZero = false)
	{
		if (fromZero) {
			setAlpha (0);
		}
		fade (1, time, onComplete);
	}

	public void hide (float time, Action onComplete = null)
	{
		fade (0, time, onComplete);
	}

	public void hideAndDestroy (float time)
	{
		hide (time, () => Destroy (gameObject));
	}

	private void fade (float to, float time, Action onComplete)
	{
		// Drops any running fade on this component first, so an overlapping show and hide never
		// tween alpha at the same time.
		HOTween.Kill (this);
		HOTween.To (this, time, new TweenParms ().Prop ("alpha", to).OnComplete (() => {
			if (onComplete != null) {
				onComplete ();
			}
		}));
	}
}
