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
		// the charges a product gives end its name (ETHER_RED12)
		string id = iapProductId.ToString();
		int i = id.Length;
		while (i > 0 && char.IsDigit(id[i - 1])) i--;
		UILocalize txt = bt.transform.FindChild("txtCount").GetComponent<UILocalize>();
		txt.textRight = " " + id.Substring(i);
		txt.SetKey("Buy");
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
		int count = sender == (object)btEtherRed1 ? 3 : 12;
		IAPStore.purchase((count == 3 ? IAPProductType.ETHER_RED3 : IAPProductType.ETHER_RED12).ToString(),
			id => { level.rashCount1 += count; Saves.curSaves.rashCount1 = level.rashCount1; Utilites.onUserBoughtSomething(); Saves.save(); },
			error => Debug.Log(error));
	}

	private void BuyYellow(object sender, EventArgs e){
		int count = sender == (object)btEtherYellow1 ? 3 : 12;
		IAPStore.purchase((count == 3 ? IAPProductType.ETHER_YELLOW3 : IAPProductType.ETHER_YELLOW12).ToString(),
			id => { level.rashCount3 += count; Saves.curSaves.rashCount3 = level.rashCount3; Utilites.onUserBoughtSomething(); Saves.save(); },
			error => Debug.Log(error));
	}

	private void BuyBlue(object sender, EventArgs e){
		int count = sender == (object)btEtherBlue1 ? 3 : 12;
		IAPStore.purchase((count == 3 ? IAPProductType.ETHER_BLUE3 : IAPProductType.ETHER_BLUE12).ToString(),
			id => { level.rashCount2 += count; Saves.curSaves.rashCount2 = level.rashCount2; Utilites.onUserBoughtSomething(); Saves.save(); },
			error => Debug.Log(error));
	}

	private void BuyRandom(object sender, EventArgs e){
		int count = sender == (object)btEtherRandom1 ? 4 : 15;
		IAPStore.purchase((count == 4 ? IAPProductType.ETHER_RANDOM4 : IAPProductType.ETHER_RANDOM15).ToString(),
			id => {
				// each charge goes to one of the three weapons
				for (int i = 0; i < count; i++) {
					int r = Utilites.randomInt(1, 4);
					if (r == 1) level.rashCount1++;
					else if (r == 2) level.rashCount2++;
					else level.rashCount3++;
				}
				Saves.curSaves.rashCount1 = level.rashCount1;
				Saves.curSaves.rashCount2 = level.rashCount2;
				Saves.curSaves.rashCount3 = level.rashCount3;
				Utilites.onUserBoughtSomething();
				Saves.save();
			},
			error => Debug.Log(error));
	}

	public void hide(){ hide(null, null);}
	private void hide(object sender, System.EventArgs e){
		backBg.hideShadow(0.7f);
		SoundManager.playWindow();
		
		Vector3 pos = new Vector3(0, transform.position.y + 800f, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).OnComplete(hideOnComplete));
		
		level.state = prevState;
	}
	
	private void hideOnComplete(){
		gameObject.SetActive(false);
	}

	public void show(Level level){
		if (gameObject.activeSelf) return;
		this.level = level;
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
		_localPosition.y = 0;
		
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", _localPosition).Ease(EaseType.EaseOutBack));
		
	
	}	
	
	private void requestFailed(){
		level.state = prevState;
	}
	
	
	
}
