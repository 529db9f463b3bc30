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

	void OnMouseDown ()
	{
		if (!enabled) {
			return;
		}
		pressed = true;
		raise (onMouseDown);
	}

	void OnMouseUp ()
	{
		if (pressed) {
			pressed = false;
			raise (onMouseUp);
		}
	}

	void OnMouseUpAsButton ()
	{
		if (enabled) {
			raise (onClick);
		}
	}

	void OnMouseExit ()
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
