/*
 * Shows a modal card announcing a cannon during a level. show fills the poster, the name key from
 * CannonInfo, and the description and up to two colored feature lines from the XML asset. It then
 * dims the level, plays the show animation and puts the level in HELP state. The OK button, wired
 * in Start, calls hide, which plays the hide animation and fades the shadow. hideComplete marks
 * the panel closed and returns the level to GAME; it has to run after hide for play to resume.
 */
using System.Collections;
using UnityEngine;
using System;

public class PanelNewCannon:MonoBehaviour {
	public int state; //0- ready to show, 1- show, 2- close
	public TextAsset xmlInfo;
	public exSprite card;
	public exSpriteFont txtName;
	public exSpriteFont txtDescription;
	public exButtonText btOk;
	private Level level;
	public exSpriteFont txtFeature1;
	public exSpriteFont txtFeature2;

	// Use this for initialization
	void Start () {
		btOk.onClick+=hide;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void show (Level level,string id) {
		state = PanelState.SHOW;
		this.level=level;

		// The seventh entry of the cannon's info list is used as the localization key for the
		// name.
		ArrayList arr=CannonInfo.getArr(id);

		card.SetSprite(card.atlas ,card.atlas.GetIndexByName(id+"_poster"),false);
		txtName.GetComponent<UILocalize>().SetKey(arr[6].ToString());
		XMLParser parser = new XMLParser();
		XMLNode xDoc=parser.Parse(xmlInfo.text);
		
		XMLNode xCannonsNode=xDoc.GetNodeList("cannons")[0]as XMLNode;
		XMLNodeList xItemsList=xCannonsNode.GetNodeList("item");
		
		
		// Linear scan for the first item whose id attribute equals id, stopped by the break. If
		// nothing matches, the description and features keep the keys from an earlier show.
		for (int i=0; i<xItemsList.Count; i++) {
			
			XMLNode xItemNode=xItemsList[i] as XMLNode;
			if (xItemNode.GetValue("@id")==id) {
				txtDescription.GetComponent<UILocalize>().SetKey((xItemNode.GetNodeList("descr")[0]as XMLNode)["_text"].ToString());
				
				// Feature nodes are optional, and a missing one leaves its text untouched. The
				// color attribute is a hex string turned into a Color by HexToRGB.
				XMLNodeList fe= xItemNode.GetNodeList("feature1");
				if (fe!=null && fe.Count >0) {
					XMLNode f=fe[0] as XMLNode;

					txtFeature1.GetComponent<UILocalize>().SetKey(f["_text"].ToString());
					String s=f.GetValue("@color").ToString();

					Utilites.setColor(txtFeature1,Utilites.HexToRGB(s));
				}
				fe= xItemNode.GetNodeList("feature2");
				if (fe!=null && fe.Count >0) {
					XMLNode f=fe[0] as XMLNode;
					
					txtFeature2.GetComponent<UILocalize>().SetKey(f["_text"].ToString());
					String s=f.GetValue("@color").ToString();
					
					Utilites.setColor(txtFeature2,Utilites.HexToRGB(s));
				}
				break;
			}
			
		}
		
		
		level.blackBg.showShadow();
		transform.position=new Vector3( 0, 0, transform.position.z);
		animation.Play("anim new enemy show");
		level.state=GameState.HELP;
		SoundManager.playWindow4();
	}


	public void hide (object sender , EventArgs e) {
		SoundManager.playWindow4();
		animation.Play("anim new enemy hide");
		level.blackBg.hideShadow(0.3f);
		
	}
	public void hideComplete() {
		state=PanelState.CLOSE;
		level.state=GameState.GAME;
	}
}
