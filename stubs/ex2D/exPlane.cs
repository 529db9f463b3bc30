// Stand-in for ex2D 1.x's exPlane, written from the game's callers: a plane's anchor, offset and bounding rect.
using UnityEngine;

public class exPlane : MonoBehaviour {
	public enum Anchor {
		TopLeft, TopCenter, TopRight, MidLeft, MidCenter, MidRight, BotLeft, BotCenter, BotRight,
		// the spellings Utilites.cs uses, same values
		MiddleLeft = MidLeft, MiddleCenter = MidCenter, MiddleRight = MidRight, BottomCenter = BotCenter
	}

	[SerializeField] Anchor anchor_ = Anchor.MidCenter;
	[SerializeField] Vector2 offset_;

	// as ex2D's planes require a MeshRenderer, so that renderer.enabled works from the start (on clones too: it is copied first)
	public exPlane () {
		if (gameObject != null && GetComponent<Renderer>() == null) gameObject.AddComponent<MeshRenderer>();
	}

	public Anchor anchor { get { return anchor_; } set { anchor_ = value; } }
	public Vector2 offset { get { return offset_; } set { offset_ = value; } }

	// width and height of what the plane shows, scale applied
	protected virtual Vector2 size { get { return Vector2.zero; } }

	// in the plane's local space: the anchor is the point at the transform's position, moved by offset
	public Rect boundingRect {
		get {
			Vector2 s = size;
			int col = (int)anchor_ % 3, row = (int)anchor_ / 3;
			return new Rect(offset_.x - s.x * col / 2f, offset_.y - s.y * (2 - row) / 2f, s.x, s.y);
		}
	}

	public MeshFilter meshFilter {
		get {
			MeshFilter mf = GetComponent<MeshFilter>();
			if (mf == null) mf = gameObject.AddComponent<MeshFilter>();
			if (mf.mesh == null) mf.mesh = new Mesh();
			return mf;
		}
	}
}
