/*
 * Presents a card for a newly met enemy type. show hides the level's wave icons and takes the card
 * sprite from whichever of three atlases contains the enemy's lowercased type name. It fills the
 * name and description keys from EnemiesInfo, sets the defense and weakness icons, dims the level
 * and switches it to HELP. hide, wired to OK in Start, fades the shadow, sets HIDE and re-enables
 * the wave icons. hideComplete returns the level to GAME and saves.
 */
using System;
using UnityEngine;

public class PanelNewEnemy:MonoBehaviour {
	public int state; //0- ready to show, 1- show, 2- close
	public GameObject card;
	public exSpriteFont txtName;
	public exSpriteFont txtDescription;
	public exButtonText btOk;
	public exSprite iconDef;
	public exSprite iconWeak;
	public exSpriteFont txtDef;
	public exSpriteFont txtWeak;
	private Level level;
	public exAtlas cardAtlas1;
	public exAtlas cardAtlas2;
	public exAtlas cardAtlas3;

	void Start () {
		btOk.onClick+=hide;
	}
	
	void Update () {
	
	}
	public void show(EnemyType et , Level level) {
		this.level=level;
		state = PanelState.SHOW;
		level.waveIconLeft.enabled =false;
		level.waveIconRight.enabled =false;
		exSprite spr=card.GetComponent<exSprite>();
		exAtlas atlas=cardAtlas1;
		// Fallback order is atlas 1, then 2, then 3. Atlas 3 is used without its own lookup check
		// whenever the first two lack the name.
		if (cardAtlas1.GetIndexByName(et.ToString().ToLower())==-1) {
			atlas=cardAtlas2;
			if (cardAtlas2.GetIndexByName(et.ToString().ToLower())==-1) {
				atlas=cardAtlas3;
			}
		}
		spr.SetSprite(atlas ,atlas.GetIndexByName(et.ToString().ToLower()),false);

		EnemyInfo ei =EnemiesInfo.getEnemyInfoByType(et);
		txtName.GetComponent<UILocalize>().SetKey(ei.name);
		txtDescription.GetComponent<UILocalize>().SetKey(ei.descrition);

		// ARMORED_BUG always gets empty strings here, so both icon rows are hidden whatever its
		// info holds.
		setIcon(et==EnemyType.ARMORED_BUG?string.Empty:ei.defenseFrom,iconDef,txtDef);	
		setIcon(et==EnemyType.ARMORED_BUG?string.Empty:ei.weaknessFrom,iconWeak,txtWeak);	

		level.blackBg.showShadow();
		transform.position=new Vector3( 0, 0, transform.position.z);
		animation.Play("anim new enemy show");
		level.state=GameState.HELP;
		SoundManager.playWindow4();
	}
	void setIcon (String cannon , exSprite icon , exSpriteFont txt) {
		// An empty cannon name hides the icon and its caption. Otherwise the icon shows the atlas
		// entry named by the string.
		bool hasCannon=cannon!=string.Empty;
		icon.gameObject.SetActive(hasCannon);
		txt.gameObject.SetActive(hasCannon);
		if (cannon!=string.Empty) {
			icon.SetSprite( icon.atlas, icon.atlas.GetIndexByName(cannon),false);
		}
	}
	public void hide (object sender , EventArgs e) {
		SoundManager.playWindow4();
		animation.Play("anim new enemy hide");
		level.blackBg.hideShadow(0.3f);
		state = PanelState.HIDE;
		level.waveIconLeft.enabled =true;
		level.waveIconRight.enabled =true;
	}
	public void hideComplete() {
		level.state=GameState.GAME;
		Saves.save();
	}
}
