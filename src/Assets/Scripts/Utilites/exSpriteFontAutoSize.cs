using System;
using UnityEngine;

// Fits the exSpriteFont beside it into maxWidth whenever its text changes: multiline fonts are wrapped at spaces,
// single-line ones are scaled down. Chinese texts get chineseAddScale on top. anchorRight follows the text's right edge.
public class exSpriteFontAutoSize : MonoBehaviour
{
	public float maxWidth;
	public Vector2 chineseAddScale;
	public int linesCount;
	public Transform anchorRight;
	public float anchorOffsetRightX;
	public Action OnBeforeProcessText;
	public Action OnAfterProcessText;

	private exSpriteFont font;
	private Vector2 baseScale;
	private string processed;
	private Vector2 processedAdd;

	public void initialize ()
	{
		font = GetComponent<exSpriteFont> ();
		baseScale = font.scale;
		processed = null;
	}

	public void Update ()
	{
		if (font == null) {
			initialize ();
		}
		if (font.text == processed && chineseAddScale == processedAdd) {
			return;
		}
		if (OnBeforeProcessText != null) {
			OnBeforeProcessText ();
		}
		string source = font.text;
		Vector2 scale = baseScale;
		if (Languages.Instance.isChineseLang ()) {
			scale += chineseAddScale;
		}
		font.scale = scale;
		if (maxWidth > 0) {
			if (font.useMultiline) {
				font.text = wrap (source.Replace ("\n", " "));
			} else if (font.boundingRect.width > maxWidth) {
				font.scale = scale * (maxWidth / font.boundingRect.width);
			}
		}
		linesCount = font.text.Split ('\n').Length;
		processed = font.text;
		processedAdd = chineseAddScale;
		updateAnchors ();
		if (OnAfterProcessText != null) {
			OnAfterProcessText ();
		}
	}

	// Chinese has no spaces: it breaks between any two characters
	private string wrap (string text)
	{
		string result = string.Empty;
		string line = string.Empty;
		string gap = Languages.Instance.isChineseLang () ? "" : " ";
		string[] words = gap.Length == 0 ? Array.ConvertAll (text.ToCharArray (), c => c.ToString ()) : text.Split (' ');
		foreach (string word in words) {
			string next = line.Length == 0 ? word : line + gap + word;
			font.text = next;
			if (line.Length > 0 && font.boundingRect.width > maxWidth) {
				result += line + "\n";
				line = word;
			} else {
				line = next;
			}
		}
		return result + line;
	}

	public void updateAnchors ()
	{
		if (font == null) {
			initialize ();
		}
		if (anchorRight != null) {
			Utilites.setPosX (anchorRight, transform.position.x + font.boundingRect.xMax + anchorOffsetRightX);
		}
	}
}
