using System;
using UnityEngine;

// MouseInteractive for several fingers at once: each touch that begins on its collider presses it, and ends as a click
// if it ends there. Without touches the mouse works as for MouseInteractive.
public class MultiTouchInteractive : MonoBehaviour
{
	public event EventHandler onClick;
	public event EventHandler onMouseDown;
	public event EventHandler onMouseUp;
	public event EventHandler onMouseOut;

	private int finger = -1;
	private bool mousePressed;

	protected virtual void Start ()
	{
	}

	protected virtual void Update ()
	{
		for (int i = 0; i < Input.touchCount; i++) {
			Touch t = Input.GetTouch (i);
			bool over = isOver (t.position);
			if (t.phase == TouchPhase.Began && finger == -1 && over) {
				finger = t.fingerId;
				raise (onMouseDown);
			} else if (t.fingerId == finger && t.phase == TouchPhase.Ended) {
				finger = -1;
				raise (over ? onMouseUp : onMouseOut);
				if (over) {
					raise (onClick);
				}
			}
		}
	}

	private bool isOver (Vector2 screenPos)
	{
		RaycastHit hit;
		return Camera.main != null && Physics.Raycast (Camera.main.ScreenPointToRay (screenPos), out hit) && hit.transform == transform;
	}

	void OnMouseDown ()
	{
		if (enabled) {
			mousePressed = true;
			raise (onMouseDown);
		}
	}

	void OnMouseUp ()
	{
		if (mousePressed) {
			mousePressed = false;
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
		if (mousePressed) {
			mousePressed = false;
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
