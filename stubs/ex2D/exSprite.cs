// Stand-in for ex2D 1.x's exSprite, written from the game's callers: an atlas element shown at a size and colour.
using UnityEngine;

public class exSprite : exSpriteBase {
	[SerializeField] exAtlas atlas_;
	[SerializeField] int index_ = -1;
	[SerializeField] float width_, height_;
	[SerializeField] Color color_ = Color.white;
	bool hFlipped, vFlipped;

	public exAtlas atlas { get { return atlas_; } }
	public int index { get { return index_; } }
	public float width { get { return width_; } set { width_ = value; } }
	public float height { get { return height_; } set { height_ = value; } }
	public Color color { get { return color_; } set { color_ = value; } }

	protected override Vector2 size { get { return new Vector2(width_ * scale.x, height_ * scale.y); } }

	public void SetSprite (exAtlas _atlas, int _index, bool _changeDefaultAnimSprite = false) {
		atlas_ = _atlas;
		index_ = _index;
	}

	public void HFlip () { hFlipped = !hFlipped; }
	public void VFlip () { vFlipped = !vFlipped; }
}
