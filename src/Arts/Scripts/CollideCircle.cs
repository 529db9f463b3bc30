using UnityEngine;

// A collision circle, its centre in the space of the objects it meets.
public class CollideCircle
{
	public float x;
	public float y;
	public float radius;

	public CollideCircle (float x, float y, float radius)
	{
		this.x = x;
		this.y = y;
		this.radius = radius;
	}

	public virtual float centerX { get { return x; } }
	public virtual float centerY { get { return y; } }

	public bool overlap2 (float px, float py, float r)
	{
		float dx = px - centerX;
		float dy = py - centerY;
		return dx * dx + dy * dy <= (radius + r) * (radius + r);
	}

	public void draw ()
	{
		Debug.Log ("collide circle (" + centerX + ", " + centerY + ") r " + radius);
	}
}
