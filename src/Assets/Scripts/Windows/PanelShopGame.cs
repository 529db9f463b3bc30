/*
 * In-level shop for weapon charges. show remembers the level's state, switches it to MENU and
 * requests the eight ether products; on success continueShow labels the buttons, swaps the blue
 * and yellow buttons for placeholder images when those weapons are not open, and drops the window
 * in; on failure the remembered state comes back. Each colour's two buttons share one handler that
 * picks the small or large product by comparing the sender with the first button. A successful
 * purchase adds the product's charges to the level's counters, copies them into the save and
 * saves. hide restores the remembered state at once and deactivates the window after the slide.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class PanelShopGame : MonoBehaviour {
	public GameObject imgBlue;
	public GameObject imgYellow;
	public BackBg backBg;
	public Transform btSelector;
	public exButtonText btClose;
	public exButton btCloseX;
	public exButton btEtherRed1, btEtherRed2;
	public exButton btEtherBlue1, btEtherBlue2;
	public exButton btEtherYellow1, btEtherYellow2;
	public exButton btEtherRandom1, btEtherRandom2;
	
	private Level level;
	private GameState prevState;

	void Start () {

		btSelector.gameObject.SetActive(false);
		
		btClose.onClick += hide;
		btCloseX.onClick += hide;

		btEtherRed1.onClick += BuyRed;
		btEtherRed2.onClick += BuyRed;	
		
		btEtherBlue1.onClick += BuyBlue;
		btEtherBlue2.onClick += BuyBlue;
		
		btEtherYellow1.onClick += BuyYellow;
		btEtherYellow2.onClick += BuyYellow;	
		
		btEtherRandom1.onClick += BuyRandom;
		btEtherRandom2.onClick += BuyRandom;	
	

		// All eight buy buttons share the glow handlers and one selector, so only one glow shows
		// at a time.
		initButtonEvents(btEtherRed1);
		initButtonEvents(btEtherRed2);
		
		initButtonEvents(btEtherYellow1);
		initButtonEvents(btEtherYellow2);		
		
		initButtonEvents(btEtherBlue1);
		initButtonEvents(btEtherBlue2);

		initButtonEvents(btEtherRandom1);
		initButtonEvents(btEtherRandom2);
	}

	private void initButtonEvents(exButton bt){
		bt.onMouseDown += showGlow;
		bt.onMouseOut += hideGlow;
	}

	public void initializeGUI(){
		
		initBT(btEtherRed1, IAPProductType.ETHER_RED3);
		initBT(btEtherRed2, IAPProductType.ETHER_RED12);
		
		initBT(btEtherYellow1, IAPProductType.ETHER_YELLOW3);
		initBT(btEtherYellow2, IAPProductType.ETHER_YELLOW12);
		
		initBT(btEtherBlue1, IAPProductType.ETHER_BLUE3);
		initBT(btEtherBlue2, IAPProductType.ETHER_BLUE12);
		
		initBT(btEtherRandom1, IAPProductType.ETHER_RANDOM4);
		initBT(btEtherRandom2, IAPProductType.ETHER_RANDOM15);
	
	}

	void initBT(exButton bt, IAPProductType iapProductId){
		UILocalize txt = bt.transform.FindChild("txtCount").GetComponent<UILocalize>();
		// The label shows the count taken from the product name, for example " 15" for
		// ETHER_RANDOM15.
		txt.textRight = " " + charges(iapProductId);
		txt.SetKey("Buy");
	}

	// the charges a product gives end its name (ETHER_RED12)
	static int charges(IAPProductType product){
		// Walks back from the end over digits: for ETHER_RED3, which is 10 characters long, i
		// stops at 9 and Substring(9) gives "3".
		string id = product.ToString();
		int i = id.Length;
		while (i > 0 && char.IsDigit(id[i - 1])) i--;
		return int.Parse(id.Substring(i));
	}

	private void hideGlow(object sender, System.EventArgs e){
		btSelector.gameObject.SetActive(false);
	}
	
	private void showGlow(object sender, System.EventArgs e){
		btSelector.gameObject.SetActive(true);
		
		Vector3 pos = (sender as exButton).transform.localPosition;
		pos.y = pos.y - 5f;
		btSelector.localPosition = pos;
	
	}

	private void BuyRed(object sender, EventArgs e){
		// The cast makes this a reference comparison; any sender other than the first button
		// selects the larger pack.
		buy(sender == (object)btEtherRed1 ? IAPProductType.ETHER_RED3 : IAPProductType.ETHER_RED12, 1);
	}

	private void BuyYellow(object sender, EventArgs e){
		buy(sender == (object)btEtherYellow1 ? IAPProductType.ETHER_YELLOW3 : IAPProductType.ETHER_YELLOW12, 3);
	}

	private void BuyBlue(object sender, EventArgs e){
		buy(sender == (object)btEtherBlue1 ? IAPProductType.ETHER_BLUE3 : IAPProductType.ETHER_BLUE12, 2);
	}

	private void BuyRandom(object sender, EventArgs e){
		buy(sender == (object)btEtherRandom1 ? IAPProductType.ETHER_RANDOM4 : IAPProductType.ETHER_RANDOM15, 0);
	}

	// a paid product's charges go to its weapon (1 eye, 2 wave, 3 airstrike), or each to one at random (0)
	private void buy(IAPProductType product, int weapon){
		IAPStore.purchase(product.ToString(), id => {
			// In random mode each charge draws its own weapon, and any drawn value other than 1 or
			// 2 lands in rashCount3.
			for (int i = 0; i < charges(product); i++) {
				int w = weapon == 0 ? Utilites.randomInt(1, 4) : weapon;
				if (w == 1) level.rashCount1++;
				else if (w == 2) level.rashCount2++;
				else level.rashCount3++;
			}
			// The level's counters are the source of truth here, so the save receives copies that
			// include charges gained earlier in the level.
			Saves.curSaves.rashCount1 = level.rashCount1;
			Saves.curSaves.rashCount2 = level.rashCount2;
			Saves.curSaves.rashCount3 = level.rashCount3;
			Utilites.onUserBoughtSomething();
			Saves.save();
		}, error => Debug.Log(error));
	}

	public void hide(){ hide(null, null);}
	private void hide(object sender, System.EventArgs e){
		backBg.hideShadow(0.7f);
		SoundManager.playWindow();
		
		Vector3 pos = new Vector3(0, transform.position.y + 800f, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).OnComplete(hideOnComplete));
		
		// The state is restored immediately rather than when the slide ends.
		level.state = prevState;
	}
	
	private void hideOnComplete(){
		gameObject.SetActive(false);
	}

	public void show(Level level){
		this.level = level;
		// The state is captured before switching to MENU; both hide and requestFailed put it back.
		prevState = level.state;
		level.state = GameState.MENU;

		IAPProductType[] types = { IAPProductType.ETHER_RED3, IAPProductType.ETHER_RED12, IAPProductType.ETHER_YELLOW3, IAPProductType.ETHER_YELLOW12,
			IAPProductType.ETHER_BLUE3, IAPProductType.ETHER_BLUE12, IAPProductType.ETHER_RANDOM4, IAPProductType.ETHER_RANDOM15 };
		string[] ids = new string[types.Length];
		for (int i = 0; i < types.Length; i++) ids[i] = types[i].ToString();
		IAPStore.requestProducts(ids, products => continueShow(), error => requestFailed());
	}

	private void continueShow(){
		
		initializeGUI();
		
		// Each placeholder image shows exactly when its weapon is closed, and the matching pair of
		// buttons shows only when it is open.
		imgBlue.gameObject.SetActive(!Saves.curSaves.isWaveOpen); 
		imgYellow.gameObject.SetActive(!Saves.curSaves.isBombOpen);
		
		btEtherBlue1.gameObject.SetActive(Saves.curSaves.isWaveOpen);
		btEtherBlue2.gameObject.SetActive(Saves.curSaves.isWaveOpen);
		
		btEtherYellow1.gameObject.SetActive(Saves.curSaves.isBombOpen);
		btEtherYellow2.gameObject.SetActive(Saves.curSaves.isBombOpen);
	
		gameObject.SetActive(true);
		backBg.showShadow();
		
		SoundManager.playWindow();
		
		Utilites.setLocalPosY(transform, level.camera.transform.localPosition.y + 800f); 
		Utilites.setLocalPosX(transform, level.camera.transform.localPosition.x);
		
		
		Vector3 _localPosition = transform.localPosition;
		// The target y is local 0 whatever the camera's y, while x follows the camera.
		_localPosition.y = 0;
		
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", _localPosition).Ease(EaseType.EaseOutBack));
		
	
	}	
	
	private void requestFailed(){
		level.state = prevState;
	}
	
	
	
}
