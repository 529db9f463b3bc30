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
		var textWidth = txtMaxStoreys.boundingRect.width + 40 + txtMaxStoreysNumber.boundingRect.width;
		var s1 = textWidth - bg.width;
		float d = 0;
		if (s1 < -145) {
			s1 =-145;
			d = (bg.width - 145 - textWidth)/2;
		}
		Utilites.setLocalPosX(txtMaxStoreys.transform,d);
		txtMaxStoreys.GetComponent<exSpriteFontAutoSize>().updateAnchors();
		Utilites.setLocalPosX(bg.transform, s1);
	}


}
