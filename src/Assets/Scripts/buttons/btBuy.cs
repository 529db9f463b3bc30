/*
 * A buy or upgrade button that hides itself unless the state is "unlocked" or "upgrade", shows a
 * localized price with an icon beside it, and swaps its second background sprite while it is held
 * down.
 */
using UnityEngine;

public class btBuy : exButton
{
	public exSprite bg2;
	public exSpriteFont txtBuy;
	public exSpriteFont txtPrice;
	public exSprite iconTP;

	private void Awake ()
	{
		// The layout is redone after every auto-size text pass, so a price of a new length moves
		// the row again.
		txtPrice.GetComponent<exSpriteFontAutoSize> ().OnAfterProcessText = updatePositions;
	}

	private void updatePositions ()
	{
		// The span runs from the price text's left edge to the right edge of the scaled icon, and
		// the text is placed at minus half of it; for example, text at 0 with the icon ending at
		// 80 moves the text to -40.
		float totalWidth = iconTP.transform.localPosition.x + iconTP.width * iconTP.scale.x - txtPrice.transform.localPosition.x;
		float newX = -totalWidth / 2f;
		txtPrice.transform.setLocalPosX (newX);
		txtPrice.GetComponent<exSpriteFontAutoSize> ().updateAnchors ();
	}

	public void setState (string state, int price)
	{
		bool isActive = state == "unlocked" || state == "upgrade";
		this.gameObject.SetActive (isActive);
 
		if (isActive) {
			UILocalize uiLocalize = txtPrice.GetComponent<UILocalize> ();
			uiLocalize.replaceForXXX = price.ToString ();
			uiLocalize.SetKey ("Research for2");

			if (state == "unlocked")
				txtBuy.GetComponent<UILocalize> ().SetKey ("Research for");
			else
				txtBuy.GetComponent<UILocalize> ().SetKey ("Improve for");
		}
	}

	protected override void HandleonMouseDown (object sender, System.EventArgs e)
	{
		base.HandleonMouseDown (sender, e);
		bg2.SetSprite (sp.atlas, index2, false);
	}

	protected override void HandleonMouseUpOut (object sender, System.EventArgs e)
	{
		base.HandleonMouseUpOut (sender, e);
		bg2.SetSprite (sp.atlas, index1, false);
	}
}
