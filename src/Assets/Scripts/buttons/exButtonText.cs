using System;
using UnityEngine;

// A text button: shrinks a little while pressed and raises onClick when released over it.
public class exButtonText : MonoBehaviour
{
	public event EventHandler onClick;

	private Vector3 normalScale;
	private bool pressed;

	void OnMouseDown ()
	{
		if (!enabled) {
			return;
		}
		pressed = true;
		normalScale = transform.localScale;
		transform.localScale = normalScale * 0.9f;
	}

	void OnMouseUp ()
	{
		if (pressed) {
			pressed = false;
			transform.localScale = normalScale;
		}
	}

	void OnMouseUpAsButton ()
	{
		if (enabled) {
			onClickHandler ();
		}
	}

	public void onClickHandler ()
	{
		if (onClick != null) {
			onClick (this, EventArgs.Empty);
		}
	}
}
