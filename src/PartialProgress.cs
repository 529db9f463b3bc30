using UnityEngine;

// A bar filled to progress (0..1): its object is scaled to that height.
public class PartialProgress : MonoBehaviour
{
	public float progress;

	void Update()
	{
		Vector3 s = transform.localScale;
		s.y = Mathf.Clamp01(progress);
		transform.localScale = s;
	}
}
