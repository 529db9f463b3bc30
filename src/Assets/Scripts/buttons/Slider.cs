using UnityEngine;

// A volume slider: dragging along its width sets val from 0 (left end) to 1 (right end); thumb shows val.
public class Slider : MonoBehaviour
{
	public float val;
	public float width = 200;
	public Transform thumb;

	void OnMouseDown ()
	{
		OnMouseDrag ();
	}

	void OnMouseDrag ()
	{
		float x = transform.InverseTransformPoint (MousePos.pos).x;
		val = Mathf.Clamp01 (x / width + 0.5f);
	}

	void Update ()
	{
		if (thumb != null) {
			Utilites.setLocalPosX (thumb, (val - 0.5f) * width);
		}
	}
}
