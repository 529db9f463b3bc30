using UnityEngine;

// The pointer's position in the world, through the main camera.
public static class MousePos
{
	public static Vector3 pos { get { return Camera.main.ScreenToWorldPoint (Input.mousePosition); } }
}
