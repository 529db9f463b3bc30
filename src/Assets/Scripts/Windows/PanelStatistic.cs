/*
 * Statistics card on the main menu. show sets the menu to ANIMATION, copies the rank picture frame
 * from the map's rank panel, fills the text fields from the save and achievements, and eases the
 * panel to the world origin; when that finishes, onShow lets a click on the panels' background
 * close it and sets STATISTIC. hide clears the shadow at once, slides the panel up to y 900,
 * detaches the background handler and returns to MAP once the tween ends. The Facebook button
 * posts the rank text and is hidden for underage users.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class PanelStatistic : MonoBehaviour {
	public exButtonScale btFacebook;
	public exButtonText btClose;
	public exButton btCloseX;
	private MainMenu mainMenu;
	public MovieClip card;
	public exSpriteFont txtTotalPoints, txtEnemiesKilled,txtTotalDamage,txtAchievements,txtGoldTowers,txtBasicLevels,txtChallengeLevels, txtRank, textRank, txtNextRank;
	public exSprite iconTP;
	void Start () {
		btClose.onClick += hide;
		btCloseX.onClick += hide;
		btFacebook.onClick += HandleBtFacebookonClick;
		
		if(Utilites.isUserUnderAge){
			btFacebook.gameObject.SetActive(false);	
		}
	
		// Each time the localized rank text is re-laid out, updateGui recenters the rank line on
		// the card.
		txtRank.GetComponent<exSpriteFontAutoSize>().OnAfterProcessText = updateGui;
	}

	void  HandleBtFacebookonClick (object sender, EventArgs e)
	{
		mainMenu.postFacebook(txtRank.text);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void show(MainMenu mm){
		mainMenu = mm;
		mainMenu.state = MainMenuState.ANIMATION;

		SoundManager.playWindow();
		
		card.gotoAndStop(mainMenu.map.panelRanks.spImg.currentFrame);

		Utilites.setPosX(transform, 0);
		
		mainMenu.backBgForPanels.showShadow();


		Vector3 pos = new Vector3(0, 0,transform.position.z);
		
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutBack).OnComplete(onShow));



		txtTotalPoints.text = Saves.curSaves.totalTowerPoints().ToString();
		txtEnemiesKilled.text = Saves.curSaves.enemiesCount.ToString();
		txtTotalDamage.text = Saves.curSaves.towerDamage.ToString();
		txtAchievements.text = Achivements.totalOpened() + "/"+Achivements.TOTAL_ACHIEVEMENTS;

		// Gold towers are counted against the combined number of campaign and challenge levels.
		txtGoldTowers.text = (Saves.curSaves.goldTowersCountCompaign + Saves.curSaves.goldTowersCountChallenge) + "/"+(Utilites.TOTAL_LEVELS_ALL + Utilites.TOTAL_LEVELS_CHALLENGE);
	
		
		
		txtBasicLevels.text = Saves.curSaves.basicLevelsCompleted() + "/"+Utilites.TOTAL_LEVELS_ALL;
		txtChallengeLevels.text = Saves.curSaves.challengeLevelsCompleted() + "/"+Utilites.TOTAL_LEVELS_CHALLENGE;
		txtRank.GetComponent<UILocalize>().SetKey(mainMenu.map.panelRanks.rankNameKey);

		// Once total points reach the next-rank threshold, the progress line is hidden; otherwise
		// it reads, for example, " 1200/2000".
		if(Saves.curSaves.totalTowerPoints() >= mainMenu.map.panelRanks.nextRankTP){
			txtNextRank.gameObject.SetActive(false);
		
		}else{
			txtNextRank.gameObject.SetActive(true);
			txtNextRank.GetComponent<UILocalize>().textRight = " "+Saves.curSaves.totalTowerPoints() + "/" + mainMenu.map.panelRanks.nextRankTP;
			// OnLocalize re-renders the text so that the new textRight takes effect.
			txtNextRank.GetComponent<UILocalize>().OnLocalize();
		}

		// The mesh is rebuilt first so that boundingRect gives the new width before the icon is
		// placed 10 units past the end of the text.
		txtTotalPoints.ForceUpdateMesh(txtTotalPoints.meshFilter.mesh);

		Utilites.setLocalPosX(iconTP.transform, txtTotalPoints.transform.localPosition.x + txtTotalPoints.boundingRect.width + 10f);
		
	}

	private void updateGui(){

		// The two texts plus a 15 gap are centred on the card: with a rank 80 wide and a label 60
		// wide, the width is 155, the label goes to cardX - 77.5 + 60 = cardX - 17.5, and the rank
		// goes 15 further right.
		float textWidth = txtRank.boundingRect.width + textRank.boundingRect.width + 15f;
		
		float textStartPos = card.transform.localPosition.x - textWidth/2f + textRank.boundingRect.width;
		
		Utilites.setLocalPosX(textRank.transform, textStartPos);
		Utilites.setLocalPosX(txtRank.transform, textStartPos + 15f);
	}


	private void onShow(){
		// The close handler is attached only after the show tween ends, and hide detaches it, so
		// repeated shows do not stack handlers.
		mainMenu.backBgForPanels.mouseInteractive.onClick += hide;
		mainMenu.state = MainMenuState.STATISTIC;
	}

	public void hide(object sender, System.EventArgs e){
		SoundManager.playWindow();
		// Killing the show tween keeps onShow from running, and attaching the close handler, after
		// the panel has started to hide.
		HOTween.Kill(transform);

		mainMenu.backBgForPanels.hideShadow(0f);
		
		Vector3 pos = new Vector3(0, 900f, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).OnComplete(setMainMenuStates));
		

		mainMenu.backBgForPanels.mouseInteractive.onClick -= hide;
	}


	private void setMainMenuStates(){
		mainMenu.state = MainMenuState.MAP;
		
		
	}
	
}
