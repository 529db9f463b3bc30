// Stand-in for ex2D 1.x's exSpriteBorder, written from the game's callers: a nine-sliced frame of a set size.
using UnityEngine;

public class exSpriteBorder : exSpriteBase {
	[SerializeField] float width_, height_;

	public float width { get { return width_; } set { width_ = value; } }
	public float height { get { return height_; } set { height_ = value; } }

	protected override Vector2 size { get { return new Vector2(width_ * scale.x, height_ * scale.y); } }
}
