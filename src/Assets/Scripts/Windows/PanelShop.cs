/*
 * Shows the tower-point shop over the main menu. show asks IAPStore for the four TP products, and
 * only on success labels the buttons and drops the window into view; on failure it only clears the
 * shown flag. A TP button either grants the one-time free pack or starts a store purchase whose
 * success callback lowers towerPointsSpend, saves, refreshes the upgrade panel and hides the
 * window. Pressing a button moves the shared glow selector under it. The mainMenu set in show is
 * used by buying and hiding.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class PanelShop : MonoBehaviour {
	public Transform btSelector;
	public exButtonText btClose;
	public exButton btCloseX;
	public List<exButton> btTps;
	private MainMenu mainMenu;
	/// <summary>
	/// True from the call to show until the hide tween ends or the product request fails, so it
	/// also covers the wait for the store.
	/// </summary>
	public bool isShow{
		get{
			return _isShow;
		}
	}
	private bool _isShow;

	private exButton exButtonToBuy;
	void Start () {

		btSelector.gameObject.SetActive(false);

		btClose.onClick += hide;
		btCloseX.onClick += hide;
		
		foreach(exButton bt in btTps){
			bt.onClick += buyTps;
		
			bt.onMouseDown += showGlow;
			bt.onMouseOut += hideGlow;
		}
		
	}

	/// <summary>
	/// Expects at least four buttons in TP1..TP4 order; each button's name becomes the product id
	/// that buyTps later passes to IAPStore.purchase.
	/// </summary>
	private void initializeGUI(){
		initBT(btTps[0], IAPProductType.TP1);
		initBT(btTps[1], IAPProductType.TP2);
		initBT(btTps[2], IAPProductType.TP3);
		initBT(btTps[3], IAPProductType.TP4);

		// textRight carries the point count with a leading space; buyTps reads it back with
		// int.Parse, which accepts the leading whitespace, so " 5500" gives 5500.
		btTps[0].transform.FindChild("txtCount").GetComponent<UILocalize>().textRight = " 2500";
		btTps[1].transform.FindChild("txtCount").GetComponent<UILocalize>().textRight = " 5500"; 
		btTps[2].transform.FindChild("txtCount").GetComponent<UILocalize>().textRight = " 8000";
		btTps[3].transform.FindChild("txtCount").GetComponent<UILocalize>().textRight = " 18000";

		btTps[0].transform.FindChild("txtCount").GetComponent<UILocalize>().SetKey("Buy");
		btTps[1].transform.FindChild("txtCount").GetComponent<UILocalize>().SetKey("Buy");
		btTps[2].transform.FindChild("txtCount").GetComponent<UILocalize>().SetKey("Buy");
		btTps[3].transform.FindChild("txtCount").GetComponent<UILocalize>().SetKey("Buy");

		GameObject price2 = btTps[2].transform.FindChild("txtPrice").gameObject;
		GameObject priceFree2 = btTps[2].transform.FindChild("txtFree").gameObject;

		// The third button shows its price only after the free pack has been taken; until then its
		// free label shows instead.
		price2.SetActive(Saves.curSaves.isFreeRashBuyed);
		priceFree2.SetActive(!Saves.curSaves.isFreeRashBuyed);
	}

	void initBT(exButton bt, IAPProductType iapProductId){
		bt.name = iapProductId.ToString();
	}

	private void hideGlow(object sender, System.EventArgs e){
		btSelector.gameObject.SetActive(false);
	}
		
	private void showGlow(object sender, System.EventArgs e){
		btSelector.gameObject.SetActive(true);

		// The glow is moved to the pressed button's local position, 5 units lower.
		Vector3 pos = (sender as exButton).transform.localPosition;
		pos.y = pos.y - 5f;
		btSelector.localPosition = pos;

	}

	private void buyTps(object sender, EventArgs e){
		exButton bt = sender as exButton;
		int count = int.Parse(bt.transform.FindChild("txtCount").GetComponent<UILocalize>().textRight);
		// While the free pack is unused, the third button skips the store and lowers
		// towerPointsSpend by its count, for example 8000, then marks the pack as taken and saves.
		if(bt == btTps[2] && !Saves.curSaves.isFreeRashBuyed){
			Saves.curSaves.towerPointsSpend -= count;
			buyFreeTP();
			mainMenu.upgrPanel.updateGUI();
			return;
		}
		// Points change only in the success callback; a failed purchase is logged and the window
		// stays open.
		IAPStore.purchase(bt.name, productId => {
			Saves.curSaves.towerPointsSpend -= count;
			Utilites.onUserBoughtSomething();
			Saves.save();
			mainMenu.upgrPanel.updateGUI();
			hide(this, null);
		}, error => Debug.Log("IAP purchase failed: " + error));
	}

	private void buyFreeTP(){
		Debug.Log("IAP Buy Free Tower Points");
		Saves.curSaves.isFreeRashBuyed = true;
		Saves.save();
		hide(this, null);
	}

	public void hide(object sender, System.EventArgs e){
		SoundManager.playWindow();

		// Moves to world x 0 and 800 units up over 0.7 s, fading the shadow over the same time;
		// the window is deactivated and isShow cleared only when the tween ends.
		Vector3 pos = new Vector3(0, transform.position.y + 800f, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).OnComplete(hideOnComplete));

		mainMenu.backBg.hideShadow(0.7f);	
	}



	private void hideOnComplete(){
		_isShow = false;
		gameObject.SetActive(false);
	}

	public void show(MainMenu mainMenu){
		_isShow = true;
		this.mainMenu = mainMenu;

		string[] products = { IAPProductType.TP1.ToString(), IAPProductType.TP2.ToString(), IAPProductType.TP3.ToString(), IAPProductType.TP4.ToString() };
		IAPStore.requestProducts(products, productIds => onIAPSuccess(), error => onIAPFail());
	}

	private void onIAPSuccess(){
		initializeGUI();
		showWindow();
	}

	private void onIAPFail(){
		_isShow = false;
	}

	private void showWindow(){
		gameObject.SetActive(true);
		mainMenu.backBg.showShadow();

		SoundManager.playWindow();
		
		// The window starts 800 units above the camera and eases down to the camera's y with an
		// EaseOutBack overshoot.
		Utilites.setLocalPosY(transform, mainMenu.camera.transform.localPosition.y + 800f);
		Utilites.setLocalPosX(transform, mainMenu.camera.transform.localPosition.x);
		
		Vector3 _localPosition = transform.localPosition;
		_localPosition.y = mainMenu.camera.transform.localPosition.y;
		
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", _localPosition).Ease(EaseType.EaseOutBack));
		// The background is placed 1 unit further along z than the window.
		Utilites.setPosZ(mainMenu.backBg.transform, transform.position.z + 1f);
		
	}



}
