// Stand-in for ex2D 1.x's exSpriteFont, written from the game's callers: a bitmap-font text with colours and outline.
using UnityEngine;

public class exSpriteFont : exSpriteBase {
	// no glyph metrics here: every glyph has one width, every line one height
	const float glyphWidth = 12f, lineHeight = 24f;

	[SerializeField] string text_ = "";
	[SerializeField] exBitmapFont fontInfo_;
	[SerializeField] Color topColor_ = Color.white, botColor_ = Color.white, outlineColor_ = Color.black;
	[SerializeField] float outlineWidth_ = 1f;
	[SerializeField] bool useOutline_, useMultiline_;

	public string text { get { return text_; } set { text_ = value ?? ""; } }
	public exBitmapFont fontInfo { get { return fontInfo_; } set { fontInfo_ = value; } }
	public Color topColor { get { return topColor_; } set { topColor_ = value; } }
	public Color botColor { get { return botColor_; } set { botColor_ = value; } }
	public Color outlineColor { get { return outlineColor_; } set { outlineColor_ = value; } }
	public float outlineWidth { get { return outlineWidth_; } set { outlineWidth_ = value; } }
	public bool useOutline { get { return useOutline_; } set { useOutline_ = value; } }
	public bool useMultiline { get { return useMultiline_; } set { useMultiline_ = value; } }

	protected override Vector2 size {
		get {
			string[] lines = useMultiline_ ? text_.Split('\n') : new[] { text_.Replace("\n", "") };
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * glyphWidth * scale.x, lines.Length * lineHeight * scale.y);
		}
	}
}
