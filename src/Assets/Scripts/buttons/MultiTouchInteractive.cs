using UnityEngine;

// MouseInteractive for several fingers at once: each touch that begins on its collider presses it, and ends as a click
// if it ends there. Without touches the mouse works as for MouseInteractive.
public class MultiTouchInteractive : MouseInteractive
{
	/// <summary>
	/// -1 means no finger holds the press, so only one finger is tracked at a time.
	/// </summary>
	private int finger = -1;

	protected virtual void Start ()
	{
	}

	protected virtual void Update ()
	{
		for (int i = 0; i < Input.touchCount; i++) {
			Touch t = Input.GetTouch (i);
			bool over = isOver (t.position);
			// A touch starts a press only when none is held, so a second finger goes unnoticed.
			if (t.phase == TouchPhase.Began && finger == -1 && over) {
				finger = t.fingerId;
				OnMouseDown ();
			} else if (t.fingerId == finger && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)) {
				finger = -1;
				// Lifting off the collider, or a cancel, ends as an exit, not a click.
				if (over && t.phase == TouchPhase.Ended) {
					OnMouseUp ();
					OnMouseUpAsButton ();
				} else {
					OnMouseExit ();
				}
			}
		}
	}

	private bool isOver (Vector2 screenPos)
	{
		RaycastHit hit;
		// Only the first hit counts, so a collider in front blocks the press.
		return Camera.main != null && Physics.Raycast (Camera.main.ScreenPointToRay (screenPos), out hit) && hit.transform == transform;
	}
}
