/*
 * Lays out a storey-limit label, its number and a background; bgWidth is the background width plus
 * its local x offset.
 */
using UnityEngine;

public class PanelMaxStoreys : MonoBehaviour
{
	public exSprite bg;
	public exSpriteFont txtMaxStoreys;
	public exSpriteFont txtMaxStoreysNumber;

	public float bgWidth
	{
		get
		{
			return bg.width+bg.transform.localPosition.x;
		}
	}

	public void SetPositions()
	{
		// The background is shifted by text width minus its own width, clamped at -145, and
		// clamped text is centered. Example: bg 300, text 100 gives -200, clamped to -145, text at
		// (300-145-100)/2 = 27.5.
		var textWidth = txtMaxStoreys.boundingRect.width + 40 + txtMaxStoreysNumber.boundingRect.width;
		var bgX = textWidth - bg.width;
		float textX = 0;
		if (bgX < -145) {
			bgX =-145;
			textX = (bg.width - 145 - textWidth)/2;
		}
		Utilites.setLocalPosX(txtMaxStoreys.transform,textX);
		txtMaxStoreys.GetComponent<exSpriteFontAutoSize>().updateAnchors();
		Utilites.setLocalPosX(bg.transform, bgX);
	}


}
