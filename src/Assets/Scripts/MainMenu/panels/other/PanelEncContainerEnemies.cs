/*
 * Encyclopedia strip of enemy cards on a SlideScroll. initialize records whether the save marks
 * each button's enemy as seen and moves seen cards to the front. It gives unseen cards a locked
 * poster and material, lays the cards out in a row and selects the first. onClick moves the
 * selector and fills the title, description, colored stats and defense/weakness icons, using
 * EnemiesInfo looked up by the button's GameObject name. Update keeps unseen buttons disabled
 * every frame. isShow stays index-aligned with buttons, so they are always swapped together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class PanelEncContainerEnemies:SlideScroll {
	public exAtlas atlasLocked;
	public Material lockedMaterial;
	public exSpriteFont txtTitle;
	public exSpriteFont txtDescr;
	public exSpriteFont txtHealth;
	public exSpriteFont txtAttack;
	public exSpriteFont txtSpeed;
	public exSpriteFont txtArmor;
	public exSpriteFont txtDef;
	public exSpriteFont txtWeak;
	public exSprite spHealth; 		
	public exSprite spWeakness;
	public exSprite spDefeat;
	public exSprite spWeaknessBg;
	public exSprite spDefeatBg;
	public exSpriteFont txtWeakness;
	public exSpriteFont txtDefense;

	public Transform selector;

	public List<string> titles=new List<string>();
	public List<string> descriptions=new List<string>();

	GameObject current;
	List<bool> isShow= new List<bool>();

	/// <summary>
	/// Tint for seen cards that are not selected; the selected card is reset to white.
	/// </summary>
	Color notSelectColor=new Color(220f/255f,220f/255f, 220f/255f,1f);

	/// <summary>
	/// Reads isShow by index, so isShow must already hold one entry per button. Seen cards keep
	/// their own sprite.
	/// </summary>
	public void initTextures() {
		
		for (int i=0; i<buttons.Length; i++) {
			if (!isShow[i]) {
				exSprite sp=buttons[i].GetComponent<exSprite>();
				sp.SetSprite(atlasLocked,atlasLocked.GetIndexByName("empty poster"),false);
				sp.renderer.material=lockedMaterial;
			} 
		}
	}

	public override void initialize() {
		base.initialize();
		GetComponent<exClipping>().AddClipMaterial(atlasLocked.texture,lockedMaterial);

		for (int i=0; i<buttons.Length; i++) {
			// Without a current save, every enemy counts as unseen.
			isShow.Add(Saves.curSaves !=null &&	Saves.curSaves.getEnemyIsShow(buttons[i].name));
		}

		// For each unseen slot, swap in the first seen card after it, along with its flag and
		// position. Seen cards keep their relative order: flags F,T,F,T become T,F,F,T, then
		// T,T,F,F. Unseen cards may be reordered.
		for (int i=0; i<buttons.Length-1; i++) {
			if (!isShow[i]) {
				MouseInteractive m1=buttons[i];
				for (int j=i+1 ; j<buttons.Length; j++) {
					MouseInteractive m2=buttons[j];
					if (isShow[j]) {
						buttons[i]=m2;
						buttons[j]=m1;
						bool b=isShow[i];
						isShow[i]=isShow[j];
						isShow[j]=b;

						Vector3 v=m1.transform.localPosition;
						m1.transform.localPosition=m2.transform.localPosition;
						m2.transform.localPosition=v;
						break;
					}
				}
			}
		}
		
		initTextures();
		// If no card is seen, the first card is still selected and its info shown.
		onClick(buttons[0].gameObject);
	
		// The loop starts at 1 and skips the card just selected. Each card is placed 205 units
		// right of the previous one.
		for (int i=1; i<buttons.Length; i++) {
			if (isShow[i]) {
				buttons[i].GetComponent<exSprite>().color=notSelectColor;
			}
			Utilites.setLocalPosX(buttons[i].transform,buttons[i-1].transform.localPosition.x+205);
		}

		// Scroll bound from the card count: with 6 buttons and maxX 0, minX = 0 - 1230 + 800 =
		// -430.
		minX=maxX-205*buttons.Length+800;
	}
	protected override void Update() {
		base.Update();
		for (int i=0; i<buttons.Length; i++) 
			if (!isShow[i]) {
				buttons[i].enabled=false;
			}
	}
		
	
	protected override void onClick(GameObject go) {
		Utilites.setLocalPosX(selector,go.transform.localPosition.x);

		// For a name unknown to EnemiesInfo only the selector moves; the selection and texts stay
		// as they were.
		EnemyInfo ei=EnemiesInfo.getEnemyInfoByName(go.name);
		if (ei!=null) {
			if (current!=null) {
				current.GetComponent<exSprite>().color=notSelectColor;
			}

			current=go;
			current.GetComponent<exSprite>().color=new Color(1,1,1,1);


			txtTitle.GetComponent<UILocalize>().SetKey(ei.name);
			// The autosize component is initialized before the new description key is set.
			txtDescr.GetComponent<exSpriteFontAutoSize>().initialize();
			txtDescr.GetComponent<UILocalize>().SetKey(ei.descrition);

			txtHealth.text=ei.health.ToString();
			txtAttack.text=""+ei.minDamage+"-"+ei.maxDamage;

			txtSpeed.GetComponent<UILocalize>().SetKey(ei.speedStr);

			txtArmor.GetComponent<UILocalize>().SetKey(ei.armorStr);

			Utilites.setColor(txtHealth,ei.colorHealth);
			Utilites.setColor(txtAttack,ei.colorDamage);
			Utilites.setColor(txtSpeed,ei.colorSpeed);
			Utilites.setColor(txtArmor,ei.colorArmor);


			// These three types use the "life" sprite for the health icon; every other type uses
			// "base_0_def".
			bool isBaseHealth=( ei.type==EnemyType.UGREEN  ||
							ei.type==EnemyType.UNIT2 ||
							ei.type==EnemyType.PARASHUT  );
			string s=isBaseHealth?"life":"base_0_def";
			spHealth.SetSprite(spHealth.atlas,spHealth.atlas.GetIndexByName(s),false);

			setIcon(ei.defenseFrom,spDefeat,txtDef,spDefeatBg);	
			setIcon(ei.weaknessFrom,spWeakness,txtWeak,spWeaknessBg);	

			setTextInfo(txtWeakness,ei.weaknessFrom);
			setTextInfo(txtDefense,ei.defenseFrom);
		} 
	}
	void setTextInfo(exSpriteFont f ,String cannon) {
		// Four known cannon ids map to localization keys. Any other value, including empty, is
		// written as raw text.
		if (cannon=="machinegun") {
			f.GetComponent<UILocalize>().SetKey("Machine Guns");
		} else if (cannon=="lightning") {
			f.GetComponent<UILocalize>().SetKey("Lightnings");
		} else if (cannon=="saw") {
			f.GetComponent<UILocalize>().SetKey("Saw Launchers");
		} else if (cannon=="heavygun") {
			f.GetComponent<UILocalize>().SetKey("Heavy Cannons");
		} else {
			f.text=cannon;
		}
	}

	void setIcon (String cannon , exSprite icon , exSpriteFont txt , exSprite bg) {
		bool hasCannon=cannon!=string.Empty;
		icon.gameObject.SetActive(hasCannon);
		bg.gameObject.SetActive(hasCannon);
		txt.gameObject.SetActive(hasCannon);
		if (cannon!=string.Empty) {
			icon.SetSprite( icon.atlas, icon.atlas.GetIndexByName(cannon),false);
		}
	}
}
