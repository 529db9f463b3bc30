/*
 * Rank-up popup on the map. initialize parses the ranks XML, shows the saved rank in the
 * current-rank panel and runs calcNewRang. calcNewRang may advance the rank by one, filling the
 * award text, image and map storey count. show slides the panel in, and when that tween ends
 * saveTP stores the award and saves. hide slides it out and refreshes the current-rank panel.
 * setMainMenuStates then recalculates and chains another show if a further rank is already earned.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class PanelRanks : MonoBehaviour {
	public exButtonScale btFacebook;
	public bool isShow;
	public int curRangsIndex;
	public MovieClip spImg;
	public exSpriteFont congrText;
	public exSpriteFont textAddTP;
	public exSpriteFont textAddStorey;
	public exButtonText btOk;
	[HideInInspector] public String rankNameKey;
	public int nextRankTP;
	public String rankName {
		get {
			return Localization.Get(rankNameKey);
		}
	}

	public TextAsset xml;
	const string group="ranks";
	const string xmlItem="item";
	const string xmlItemName="@name";
	const string xmlItemTP="@towerPoints";
	const string xmlItemImg="@img";
	const string xmlItemAward="@awardTowerPoints";

	XMLNode itemNode;
	MainMenu mainMenu;
	XMLNode mainNode;
	int addTP;


	public void initialize (Map map) {
		mainMenu=map.mainMenu;
		btOk.onClick+=hide;
		spImg.stop();

		XMLParser parser=new XMLParser();
		XMLNode doc=parser.Parse(xml.text);
		mainNode=(doc.GetNodeList(group)[0]as XMLNode);
		
		curRangsIndex=Saves.curSaves.getRangIndex();
		updateRanksCurrent(curRangsIndex);
		calcNewRang();

		btFacebook.onClick+=HandleBtFacebookonClick;
		if(Utilites.isUserUnderAge)
			btFacebook.gameObject.SetActive(false);
	}
	void HandleBtFacebookonClick (object sender, EventArgs e)
	{
		mainMenu.postFacebook(rankName);
	}
	void calcNewRang() {

		XMLNodeList itemList=mainNode.GetNodeList(xmlItem);

		int lastPosition= Saves.curSaves.towerPointsRanks.Count;
		// Advances only if a next rank slot exists and the last slot of towerPointsRanks is still
		// 0. The total must exceed the threshold strictly: at index 1, a next threshold of 500 and
		// a total of 600 move to index 2.
		if (curRangsIndex<=lastPosition-2 &&Saves.curSaves.towerPointsRanks[lastPosition-1]==0) {
			nextRankTP=int.Parse( (itemList[curRangsIndex+1]as XMLNode).GetValue(xmlItemTP));
			if (nextRankTP<Saves.curSaves.totalTowerPoints()) {
				isShow=true;
					curRangsIndex ++;
			}
		}
		// An index of -1 means no rank yet, so the popup texts are left alone.
		if (curRangsIndex>-1) {
			XMLNode node=( mainNode.GetNodeList(xmlItem)[curRangsIndex]as XMLNode);
			int img=int.Parse(node.GetValue(xmlItemImg));
			rankNameKey=node.GetValue(xmlItemName);
			addTP=int.Parse(node.GetValue(xmlItemAward));
			textAddTP.text="+"+addTP;

			congrText.GetComponent<UILocalize>().replaceForXXXKey=rankNameKey;
			congrText.GetComponent<UILocalize>().OnLocalize();

			spImg.gotoAndStop(img);

			// The extra-storey note is shown only at rank indices 2 and 5.
			textAddStorey.gameObject.SetActive(curRangsIndex==2 || curRangsIndex==5);
		}
		// Below index 2 (including -1) the limit is 3 storeys, indices 2 to 4 give 4, and from 5
		// on it is Tower.TOTAL_FLOORS.
		int maxStoreys =Tower.TOTAL_FLOORS;
		if (curRangsIndex<2) {
			maxStoreys=3;
		} else if (curRangsIndex<5) {
			maxStoreys=4;
		}
		mainMenu.map.txtStoreysCount.text = maxStoreys.ToString();
	}

	void updateRanksCurrent (int rankIndex) {
		if (rankIndex < 0)
		{
			return;
		}
		XMLNode node=( mainNode.GetNodeList(xmlItem)[rankIndex]as XMLNode);
		int img=int.Parse(node.GetValue(xmlItemImg));
		rankNameKey=node.GetValue(xmlItemName);
		mainMenu.map.panelRanksCurrent.mcCurrentRank.gotoAndStop(img);
		mainMenu.map.panelRanksCurrent.txtRank.GetComponent<UILocalize>().SetKey(rankNameKey);
	}

	public void show () {
		isShow=false;
		mainMenu.state=MainMenuState.ANIMATION;
		Utilites.setPosX(transform,0);
		// Starts above the view at local y 920 and tweens down to 0.
		Utilites.setLocalPosY(transform,920);
		mainMenu.backBgForPanels.showShadow();
		Vector3 v=new Vector3(0 , 0 ,transform.position.z);
		HOTween.To(transform,  0.7f, new TweenParms().Prop("position", v).Ease(EaseType.EaseOutBack)
		           .OnComplete(saveTP));
	}

	void saveTP () {
		mainMenu.state=MainMenuState.LEVEL_UP;
		mainMenu.backBgForPanels.mouseInteractive.onClick+=hide;
		// The award is written into the slot of the newly reached rank, which is the index
		// calcNewRang just advanced.
		Saves.curSaves.towerPointsRanks[curRangsIndex]=addTP;
		Saves.save();
	}

	public void  hide (object sender , EventArgs e) {
		mainMenu.backBgForPanels.hideShadow();
		Vector3 v=new Vector3(0 , 900 ,transform.position.z);
		HOTween.To(transform,  0.7f, new TweenParms().Prop("position", v)
		           .OnComplete(setMainMenuStates));
		mainMenu.backBgForPanels.mouseInteractive.onClick-=hide;
		// The current-rank panel hides first; its callback refreshes it with the new rank and
		// shows it again.
		mainMenu.map.panelRanksCurrent.hide(showRanksCurrent);
	}

	void showRanksCurrent () {
		updateRanksCurrent(curRangsIndex);
		mainMenu.map.panelRanksCurrent.show(mainMenu);
	}

	void setMainMenuStates ()
	{
		mainMenu.state=MainMenuState.MAP;
		calcNewRang();
		if (isShow) {
			show();
		}
	}

	void Update () {
	
	}
}
