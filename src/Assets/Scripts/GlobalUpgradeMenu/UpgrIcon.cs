/*
 * Shows one upgrade entry's icon, title and localized description, in normal or gray colours
 * depending on whether it is bought. setState fills the entry. For Chinese text, the description's
 * extra scale is cut in steps until the text fits three lines.
 */
using UnityEngine;

public class UpgrIcon : MonoBehaviour {
	
	public exSprite icon;
	public exSpriteFont title;
	public exSpriteFont descr;

	private exSpriteFontAutoSize descrAs;
	/// <summary>
	/// Starting scale; each pass restarts from it, so earlier shrinks don't build up.
	/// </summary>
	private Vector2 deafultChineseScaleAdd;

	private void Awake() {
		descrAs = descr.GetComponent<exSpriteFontAutoSize>();
		descrAs.OnAfterProcessText = onLocalize;
		deafultChineseScaleAdd = descrAs.chineseAddScale;
	}	
	private void onLocalize() {
		if (Languages.Instance.isChineseLang()) {
			descrAs.chineseAddScale = deafultChineseScaleAdd;
			
			Vector2 scaleAdd = descrAs.chineseAddScale;

			// The handler is cleared while re-localizing, so the OnLocalize calls don't re-enter
			// this method; it is restored after.
			descrAs.OnAfterProcessText = null;
			descrAs.GetComponent<UILocalize>().OnLocalize();
			// Shrinks by 0.05 per step until the text fits three lines or x reaches zero.
			while(descrAs.linesCount > 3 && scaleAdd.x>0) {
				scaleAdd.x -=0.05f;
				scaleAdd.y -=0.05f;
				descrAs.chineseAddScale = scaleAdd;
				descrAs.GetComponent<UILocalize>().OnLocalize();
			}			
			descrAs.OnAfterProcessText = onLocalize;
		}
	}
	
	public void setState(string textureName, bool isBuyed, string titleText, string descrText, UpgrButton upgrButton, bool isHelp) {
		// Help mode shows the "help" sprite and hides the title and description.
		if (isHelp) {
			textureName = "help";
		}
		descr.renderer.enabled = !isHelp;
		title.gameObject.SetActive(!isHelp);
		
		icon.SetSprite(icon.atlas, icon.atlas.GetIndexByName(textureName));
		icon.renderer.material = isBuyed ? upgrButton.matNormal : upgrButton.matGray;
		
		Utilites.setColor(title, isBuyed? new Color(250/255f, 220/255f, 156/255f) : new Color(0.5f, 0.5f, 0.5f));
		Utilites.setColor(descr, isBuyed? new Color(250/255f, 220/255f, 156/255f) : new Color(0.5f, 0.5f, 0.5f));
		
		title.text = titleText;	

		// The call order makes the auto-size ready, sets the key, then runs layout at once.
		descr.GetComponent<exSpriteFontAutoSize>().initialize();
		descr.GetComponent<UILocalize>().SetKey(descrText);
		descr.GetComponent<exSpriteFontAutoSize>().Update();
	}
}
