// Stand-in for ex2D 1.x's exSpriteBase, written from the game's callers: the sprite scale and mesh refresh.
using UnityEngine;

public class exSpriteBase : exPlane {
	[SerializeField] Vector2 scale_ = Vector2.one;

	public Vector2 scale { get { return scale_; } set { scale_ = value; } }

	public void ForceUpdateMesh (Mesh _mesh) {
		Rect r = boundingRect;
		_mesh.bounds = new Bounds(new Vector3(r.center.x, r.center.y, 0f), new Vector3(r.width, r.height, 0f));
	}
}
