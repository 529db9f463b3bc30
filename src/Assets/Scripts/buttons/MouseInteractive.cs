/*
 * Turns Unity's OnMouse messages into events. pressed records a press that began while enabled, so
 * up and exit fire only after a matching down. Exit clears it, so a later up raises nothing.
 */
using System;
using UnityEngine;

// Turns the mouse messages on its collider into events; while disabled it ignores the pointer.
public class MouseInteractive : MonoBehaviour
{
	public event EventHandler onClick;
	public event EventHandler onMouseDown;
	public event EventHandler onMouseUp;
	public event EventHandler onMouseOut;

	private bool pressed;

	protected void OnMouseDown ()
	{
		if (!enabled) {
			return;
		}
		pressed = true;
		raise (onMouseDown);
	}

	protected void OnMouseUp ()
	{
		if (pressed) {
			pressed = false;
			raise (onMouseUp);
		}
	}

	protected void OnMouseUpAsButton ()
	{
		if (enabled) {
			raise (onClick);
		}
	}

	protected void OnMouseExit ()
	{
		if (pressed) {
			pressed = false;
			raise (onMouseOut);
		}
	}

	private void raise (EventHandler e)
	{
		if (e != null) {
			e (this, EventArgs.Empty);
		}
	}
}
