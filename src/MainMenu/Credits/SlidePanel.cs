using UnityEngine;

// Scrolls its object up at deafultSpeed (state 3); a press inside [minDownPos, maxDownPos] drags it (state 1),
// and on release it glides back to deafultSpeed. State 0: still.
public class SlidePanel : MonoBehaviour
{
	public int state;
	public Vector2 deafultSpeed = new Vector2(0, 60);
	public Vector2 minDownPos;
	public Vector2 maxDownPos;

	Vector2 speed;
	float lastY;

	void Update()
	{
		if(state == 0)
		{
			return;
		}
		Vector3 m = MousePos.pos;
		if(Input.GetMouseButtonDown(0) && m.x >= minDownPos.x && m.x <= maxDownPos.x && m.y >= minDownPos.y && m.y <= maxDownPos.y)
		{
			state = 1;
			lastY = m.y;
		}
		float dy;
		if(state == 1 && Input.GetMouseButton(0))
		{
			dy = m.y - lastY;
			lastY = m.y;
			speed.y = dy / Mathf.Max(Time.deltaTime, 0.001f);
		}
		else
		{
			state = 3;
			speed = Vector2.Lerp(speed, deafultSpeed, 3f * Time.deltaTime);
			dy = speed.y * Time.deltaTime;
		}
		Utilites.setLocalPosY(transform, transform.localPosition.y + dy);
	}
}
