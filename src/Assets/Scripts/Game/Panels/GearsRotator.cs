using UnityEngine;

// Turns a gear at speed degrees a second; addSpeed gives it a push that dies away.
public class GearsRotator : MonoBehaviour
{
	public float speed = 20;
	public float addSpeed;

	void Update ()
	{
		transform.Rotate (0, 0, -(speed + addSpeed) * Time.deltaTime);
		addSpeed = Mathf.MoveTowards (addSpeed, 0, 100 * Time.deltaTime);
	}
}
