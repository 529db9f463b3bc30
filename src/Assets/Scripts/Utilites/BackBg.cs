/*
 * Fades a black backdrop to a target alpha and switches its GameObject on or off. fade always
 * activates the object first. After the tween, or at once when time is 0 or less, it leaves the
 * object active only if the target alpha is above zero, so a hidden backdrop takes no clicks.
 */
using UnityEngine;
using Holoville.HOTween;

// The dark sprite behind popups; its MouseInteractive takes the clicks outside the popup.
public class BackBg : MonoBehaviour
{
	public MouseInteractive mouseInteractive;
	private const float shadowAlpha = 0.6f;

	private exSprite sp;

	void Awake ()
	{
		sp = GetComponent<exSprite> ();
		if (mouseInteractive == null) {
			mouseInteractive = GetComponent<MouseInteractive> ();
		}
	}

	public void showShadow ()
	{
		fade (shadowAlpha, 0.5f);
	}

	public void showShadowSolid ()
	{
		fade (1, 0.5f);
	}

	public void hideShadow (float time = 0.5f)
	{
		fade (0, time);
	}

	public void hideShadowSolid ()
	{
		fade (0, 0.5f);
	}

	private void fade (float alpha, float time)
	{
		// fade can run before Awake, for example on an object that starts inactive, so it calls
		// Awake itself to get the sprite.
		if (sp == null) {
			Awake ();
		}
		gameObject.SetActive (true);
		HOTween.Kill (sp);
		Color to = new Color (0, 0, 0, alpha);
		if (time <= 0) {
			sp.color = to;
			gameObject.SetActive (alpha > 0);
			return;
		}
		HOTween.To (sp, time, new TweenParms ().Prop ("color", to).OnComplete (() => gameObject.SetActive (alpha > 0)));
	}
}
