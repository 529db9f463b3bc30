/*
 * Keeps the scale it has at Start as normalScale and tweens to 1.1 times it over 0.1 s on press
 * and back on release. onClick comes separately, from Unity's release-over-the-collider message.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

// A button that grows while pressed and raises onClick when released over it.
public class exButtonScale : MonoBehaviour
{
	public event EventHandler onClick;

	private Vector3 normalScale = Vector3.one;
	private bool pressed;

	void Start ()
	{
		normalScale = transform.localScale;
	}

	void OnMouseDown ()
	{
		if (!enabled) {
			return;
		}
		pressed = true;
		HOTween.To (transform, 0.1f, "localScale", normalScale * 1.1f);
	}

	void OnMouseUp ()
	{
		// OnMouseUp has no enabled check, so a press that was accepted still shrinks back even if
		// the component is disabled mid-press.
		if (pressed) {
			pressed = false;
			HOTween.To (transform, 0.1f, "localScale", normalScale);
		}
	}

	void OnMouseUpAsButton ()
	{
		if (enabled && onClick != null) {
			onClick (this, EventArgs.Empty);
		}
	}
}
