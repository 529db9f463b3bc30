using UnityEngine;
using Holoville.HOTween;

// The radio antenna on the tower's head: folds down when the first wave starts.
public class Antenna : MonoBehaviour
{
	public float closedY = -40;

	public void close()
	{
		Vector3 pos = transform.localPosition;
		pos.y = closedY;
		// The tween runs for one second and moves only y.
		HOTween.To(transform, 1f, "localPosition", pos);
	}
}
