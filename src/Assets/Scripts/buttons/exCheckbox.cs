using System;
using UnityEngine;

// A tab button: a click checks it and raises onCheckedChange; the owner unchecks the others.
public class exCheckbox : MonoBehaviour
{
	public bool isChecked;
	public event EventHandler onCheckedChange;

	void OnMouseUpAsButton ()
	{
		if (!enabled || isChecked) {
			return;
		}
		isChecked = true;
		if (onCheckedChange != null) {
			onCheckedChange (this, EventArgs.Empty);
		}
	}
}
