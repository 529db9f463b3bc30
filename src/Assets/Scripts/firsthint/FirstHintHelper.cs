/*
 * Lays out a first-time hint. Processing the button's text calls setSize, which sets the hint's
 * width (wider for Chinese) and localizes the hint again; the hint's own autosize callback then
 * runs setPositions.
 */
using UnityEngine;

public class FirstHintHelper : MonoBehaviour
{
	public GameObject button;
	public exSpriteFont txt;
	public exSprite txtBounds;
	public exSpriteBorder bg;
 
	// Use this for initialization
	void Awake ()
	{
		button.GetComponent<exSpriteFontAutoSize> ().OnAfterProcessText = setSize;
		txt.GetComponent<exSpriteFontAutoSize> ().OnAfterProcessText = setPositions;
	}

	void setPositions ()
	{
		float buttonX = bg.transform.localPosition.x + bg.width / 2f;
		// The button goes 30 units below the bottom of the hint text, and half the background's
		// width to the right of the background's position.
		float buttonY = txt.transform.localPosition.y - txt.boundingRect.height - 30f;
		button.transform.setLocalPosXY (buttonX, buttonY);
	}

	void setSize ()
	{
		txtBounds.width = Languages.Instance.isChineseLang () ? 430f : 335f;
		txtBounds.ForceUpdateMesh (txtBounds.meshFilter.mesh);
		txt.GetComponent<UILocalize> ().OnLocalize ();
	}
}
