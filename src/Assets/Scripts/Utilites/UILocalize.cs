using UnityEngine;

// Writes the localised text of its key into the exSpriteFont beside it: "XXX" in the text is replaced by replaceForXXX
// (or by the localised replaceForXXXKey), and textRight is added at the end.
public class UILocalize : MonoBehaviour
{
	public string key;
	public string replaceForXXX;
	public string replaceForXXXKey;
	public string textRight;

	void Start ()
	{
		OnLocalize ();
	}

	public void SetKey (string key)
	{
		this.key = key;
		OnLocalize ();
	}

	public void OnLocalize ()
	{
		if (string.IsNullOrEmpty (key)) {
			return;
		}
		string text = Localization.Get (key);
		if (!string.IsNullOrEmpty (replaceForXXXKey)) {
			text = text.Replace ("XXX", Localization.Get (replaceForXXXKey));
		} else if (!string.IsNullOrEmpty (replaceForXXX)) {
			text = text.Replace ("XXX", replaceForXXX);
		}
		GetComponent<exSpriteFont> ().text = text + textRight;
		exSpriteFontAutoSize autoSize = GetComponent<exSpriteFontAutoSize> ();
		if (autoSize != null) {
			autoSize.Update ();
		}
	}
}
