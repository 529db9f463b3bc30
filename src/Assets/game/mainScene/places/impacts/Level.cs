/*
 * Runs one tower-defence level scene: Start sizes the camera and screen bounds, then initialize
 * wires the menus, buttons and special attacks and calls loadLevel through initOldMovieAnim. Each
 * frame, Update reads the back, cheat and mouse input, sorts enemies for depth and refreshes the
 * HUD. It then advances the LevelManager, bullets and screen shake, but only while state is GAME.
 * State changes to or from HELP and MENU pause or resume enemy animations. The three special
 * attacks (eye, electro wave, airstrike) share one pattern: they need a charge and a full progress
 * bar, and with no charge they open the in-game shop outside challenges.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public enum GameState { GAME, GAME_OVER, MENU, HELP, LOADING, MOVIE_ANIM, GAME_COMPLETE, LEVEL_COMPLETE }

public class Level : MonoBehaviour
{
	/// <summary>
	/// Base tower health; loadLevel scales it by the TOWER health upgrade to get totalHealth.
	/// </summary>
	public const float maxHealth = 350;
	
	GameObject background;
	public TextAsset[] levelsText = new TextAsset[15];
	public TextAsset[] levelsChallengeText = new TextAsset[15];

	public Transform panelLeft;
		
	public PanelRight panelRight;
	public PanelYesNo panelYesNo;
	
	public WaveIcon waveIconLeft;
	public WaveIcon waveIconRight;
	
	public exSprite cannonDistanceLeft; 
	public exSprite cannonDistanceRight;
	
	public exSpriteFont txtRashCount1;
	public exSpriteFont txtRashCount2;
	public exSpriteFont txtRashCount3;
	
	public RashButton btWave;
	public RashButton btEye;
	public RashButton btBomb;
	
	public exSprite iconRash1;
	public exSprite iconRash2;
	public exSprite iconRash3;

	public BackBg blackBg;

	public exButton btPause;

	/// <summary>
	/// Backing field for the state property; writing it directly skips the animation pause and
	/// resume logic in the setter.
	/// </summary>
	public GameState _state;
	bool isCheatsOn = false;

	
	public exSpriteFont txtMoney;
	public exSpriteFont txtWave;
	public exSpriteFont txtLevel;
	public exSprite healthBar;
	public exSprite healthWeb;
	float totalHealth;

	public float health = maxHealth;
	public int scores;
	public int experience;
	public int money = 100000, initMoney=100000;
	
	public int rashCount1;
	public int rashCount2;
	public int rashCount3;
	
	public static bool autoPause = true;
	
	public List<Enemy> enemies = new List<Enemy>();
	public List<Bullet> bullets = new List<Bullet>();
	public List<MovieClip> effects = new List<MovieClip>();
	public Tower tower;
	
	/// <summary>
	/// Frame time in milliseconds, set at the start of each Update from Time.deltaTime * 1000 and
	/// shared with bullets and shake timing.
	/// </summary>
	public static float deltaTime;
	public static float gameTime;
	public static float startTime;
	public LevelManager levelManager;

	public BottomMenu bottomMenu;
	public BottomUpgradeMenu bottomMenuUpgr;
	
	public MovieClip mcEnemySelect;

	public UnitInfoPanel unitInfoPanel;
	Enemy unitInfoEnemy;
	
	Cannon cannonInfo;
	public MovieClip cannonInfoPanel;
	MovieClip cannonInfoPanelBig; 
	public Transform bigInfoOwner;

	public MovieClip eyeBarPanel;
	
	float shakePower = 2;
	public float shakeTime;
	
	public static int levelIndex;
	public static bool isChallenge;
	public static int challengeScore;
	
	public GameMenu panelMenu;
	public PanelVictory panelVictory;
	public PanelDefeat panelDefeat;
	public PanelNewEnemy panelNewEnemy;
	public PanelNewCannon panelNewCannon;
	Achivements achivPanel;
	public HintPanels helps;
	
	RadioGame radioGame;
	
	/// <summary>
	/// Four vertical lanes that enemies are spread across; getUnitY picks one of these per spawn.
	/// </summary>
	int[] unitYs = new int[] {-300, -275, -250, -230};
	/// <summary>
	/// Per-lane spawn counts for each side, kept parallel to unitYs so getUnitY can favour the
	/// least used lane.
	/// </summary>
	int[] unitYCountLeft = new int[4];
	int[] unitYCountRight = new int[4];
	
	public int totalAchBefore;
	
	public RastFactory rastFactory;
	public float enemyX = -570;
	
	public GameState state {
		// The current state is read before _state is overwritten, so leaving HELP or MENU for any
		// other state resumes enemy animations. Entering HELP or MENU pauses them, even when the
		// previous state was already one of the two.
		set {
			if(state==GameState.HELP || state==GameState.MENU) {
				if(value!=GameState.HELP && value!=GameState.MENU) {
					resumeAnimations();		
				}
			}
			
			if(value==GameState.HELP || value==GameState.MENU) {
				pauseAnimations();
			}
			
			_state = value;
		}
		get { return _state; }
	}

	void OnGUI() {
		// Debug-only on-screen button that forces the victory panel.
		if(!Utilites.isDebug) return;
		
		if(GUI.Button(new Rect(Screen.width/2f-50, 10, 100, 50), "WIN")) {
			completeLevel();
		}
	}
	
	Cannon selectedCannon;
	public bool isWaveActive;
	
	public void selectCannon(Cannon c) {
		// Cannon selection is ignored while the tower eye strike runs, and reselecting the current
		// cannon does nothing, so the info panel isn't refreshed needlessly.
		if(isEyeActive) return;
		if(c==selectedCannon) return;
		deselectCannon();
		
		selectedCannon = c;
		c.cannonSelect.gameObject.SetActive(true);
		
		// Fades the info panel out; its hide callback refills it for the newly selected cannon.
		hideAndShowUnitInfo();
	}
	
	void updateSelectCannon() {
		bool isCannonSelected = selectedCannon!=null;
		cannonDistanceLeft.renderer.enabled = isCannonSelected;
		cannonDistanceRight.renderer.enabled = isCannonSelected;
		
		if(isCannonSelected) {
			// Range markers sit at ±(distance + 1.5 × Cannon.WIDTH); for example, distance 200 and
			// WIDTH 40 put them at -260 and 260.
			cannonDistanceLeft.transform.setLocalPosX(-selectedCannon.distance-Cannon.WIDTH*1.5f);
			cannonDistanceRight.transform.setLocalPosX(selectedCannon.distance+Cannon.WIDTH*1.5f);
			
			if(Input.GetMouseButtonUp(0)) {
				Ray ray = camera.ScreenPointToRay(    Input.mousePosition);
				RaycastHit hit;
				
				// A mouse release that hits a non-cannon collider clears the selection, while a
				// release that hits nothing keeps it.
				if (Physics.Raycast(ray,out hit)) {					
					if (hit.transform.gameObject.GetComponent<Cannon>() == null) {
						if (selectedCannon != null) {
							selectedCannon.cannonSelect.gameObject.SetActive(false);
						}
						selectedCannon = null;
					}
				}
			}
		}
	}
	
	public void initialize() {
		// A cheats_on.txt file beside the game data turns on the keyboard cheats handled in
		// Update.
		isCheatsOn = File.Exists(Application.dataPath + "/cheats_on.txt");
		        
        Utilites.initialize();
        ScreenSleepTimeout.setSleepTimeout(60);
		
        // Without a LoadingPanel the scene was opened directly, so it destroys itself and reroutes
        // through the splash scene with loadGame set.
        if(LoadingPanel.instance==null) {
        	Destroy(gameObject);
        	Splash.loadGame = true;
        	Application.LoadLevel("splash");
        	return;
        }
        
        if(GameMusic.instance!=null) {
    		// The menu music clip is moved into the last slot of the sound library, because
    		// playMusic later loops whatever sits in that last slot.
    		SoundManager.instance.audioLib.sounds[SoundManager.instance.audioLib.sounds.Length-1] = GameMusic.instance.music;
        	
        	Destroy(GameMusic.instance.gameObject);
			GameMusic.instance = null;
        }
		
		// Snapshot of tower achievement points at level start, kept public for comparison after
		// the level.
		totalAchBefore = Saves.curSaves.totalTowerPointsAch();
		
		panelMenu.sliderMusic.val = Saves.curSaves.musicVol;
        panelMenu.sliderSound.val = Saves.curSaves.soundVol;
        SoundManager.instance.audioSrcMusic.volume = Saves.curSaves.musicVol;
        SoundManager.instance.audioSrcSounds.volume = Saves.curSaves.soundVol;
		
		achivPanel = GameObject.Find("panelAchivement").GetComponent<Achivements>();
		
		if(isChallenge) {
			txtLevel.GetComponent<UILocalize>().textRight = (levelIndex+1)+"";
			txtLevel.GetComponent<UILocalize>().SetKey("Challenge level");
		} else {
			txtLevel.GetComponent<UILocalize>().replaceForXXX = (levelIndex+1)+"";
			txtLevel.GetComponent<UILocalize>().SetKey("Level");
		}
		
		// The tower is initialized before the LevelManager is built, and initOldMovieAnim must run
		// after both, because loadLevel resets the tower and initializes the level through
		// levelManager.
		tower = GameObject.Find("tower").GetComponent<Tower>();
		tower.initialize(this);
		
		levelManager = new LevelManager(this);
		
		bottomMenu.initialize(this);
		bottomMenuUpgr.initialize(this);
		
		this.btPause.onClick += panelMenu.show;

		panelMenu.initialize(this);
		
		btEye.onClick += HandleBtEyeonClick;
		btBomb.onClick += HandleBtBombonClick;
		btWave.onClick += HandleBtWaveonClick;
		
		initOldMovieAnim();
		
		// Speed buttons are hooked up only when btSlow exists and is active in the scene.
		if(GameObject.Find("btSlow")!=null && GameObject.Find("btSlow").activeSelf) {
			GameObject.Find("btSlow").GetComponent<MouseInteractive>().onClick += btSlowClick;
			GameObject.Find("btFast").GetComponent<MouseInteractive>().onClick += btFastClick;
		}
		
		// The shop button is hidden in challenge levels, though its click handler is still
		// attached.
		panelRight.btShop.gameObject.SetActive(!isChallenge);
		panelRight.btShop.GetComponent<exButton>().onClick += HandleBtShoponClick;
		
		if(isChallenge) {
			FlurryManagerMy.logEvent("start_challenge_level"+(levelIndex+1));
		} else {
			FlurryManagerMy.logEvent("start_level"+(levelIndex+1));
		}
	}
	
	void HandleBtShoponClick (object sender, System.EventArgs e)
	{
		// The shop opens only during play or help, not from menus, game over or loading.
		if(state==GameState.GAME || state==GameState.HELP) {
			panelMenu.panelShopGame.show(this);
		}
	}

	void btSlowClick(object sender, System.EventArgs e) {
		slowDown();
	}
	
	void btFastClick(object sender, System.EventArgs e) {
		speedUp();
	}
	
	public void hideLevelWaveText() {
		Color c = txtLevel.topColor;
		c.a = 0;
		
		// Fades only the alpha of both gradient colours over 0.3 s, keeping the text's RGB.
		HOTween.To(txtLevel, 0.3f, "topColor", c);
		HOTween.To(txtLevel, 0.3f, "botColor", c);

		c = txtWave.topColor;
		c.a = 0;
		
		HOTween.To(txtWave, 0.3f, "topColor", c);
		HOTween.To(txtWave, 0.3f, "botColor", c);
	}
	
	public void showLevelWaveText() {
		Color c = txtLevel.topColor;
		c.a = 1;
		
		HOTween.To(txtLevel, 0.3f, "topColor", c);
		HOTween.To(txtLevel, 0.3f, "botColor", c);

		c = txtWave.topColor;
		// The wave text returns to partial alpha 150/255 rather than full opacity, unlike the
		// level text.
		c.a = 150/255f;
		
		HOTween.To(txtWave, 0.3f, "topColor", c);
		HOTween.To(txtWave, 0.3f, "botColor", c);
	}
	
	public bool isEyeActive {
		// The eye counts as active in every eye state except NOT_ACTIVE and DOWN.
		get { return tower.eyeState!=EyeState.NOT_ACTIVE && tower.eyeState!=EyeState.DOWN; }
	}
	
	//tower eye button!
	
	void HandleBtEyeonClick (object sender, System.EventArgs e)
	{
		// Needs at least one charge and a full progress bar; with no charges the shop opens
		// instead, except in challenges. Statistics and analytics are recorded only outside help
		// and challenges.
		if(rashCount1>0) {
			if(btEye.progress>=1) {
				Achivements.eyeActive = true;
				if(state!=GameState.HELP && !isChallenge) {
					Saves.curSaves.eyeCount ++;
					FlurryManagerMy.logEventWithParameter("superused_eye", "level", (levelIndex+1)+"");
				}
				rashCount1--;
				if(!isChallenge) Saves.save();
				tower.startEyeStrike();
			}
		} else {
			if(!isChallenge) panelMenu.panelShopGame.show(this);
		}
	}
	
	//point uls bomb!
	
	public bool isShowBomb;
	GameObject bombButton1, bombButton2;
	public bool addAirstrikeCount = false;
	
	public void HandleBtBombonClick (object sender, System.EventArgs e)
	{
		// The first valid click enters target mode by spawning tap-here markers at x = ±310 and
		// turning the button into a cancel button. A second click cancels and removes the markers.
		// The left marker appears only when helps.showLeftBt is set.
		if(rashCount3>0) {
			if(btBomb.progress>=1) {
				if(!isShowBomb) {
					isShowBomb = true;

                    if (helps.showLeftBt)
                    {
                        bombButton1 = Instantiate(rastFactory.instTapHere) as GameObject;
                        bombButton1.transform.localPosition = new Vector3(-310, -50, -51);
                        bombButton1.GetComponent<MouseInteractive>().onClick += HandleBtBombonClickLeft;
                    }

                    bombButton2 = Instantiate(rastFactory.instTapHere) as GameObject;
					bombButton2.transform.localPosition = new Vector3(310, -50, -51);
					bombButton2.GetComponent<MouseInteractive>().onClick += HandleBtBombonClickRight;
					
					btBomb.GetComponent<exButton>().normalTexture = "btn_bomb_s_cancel";
					btBomb.GetComponent<exButton>().overTexture = "btn_bomb_s_cancelOver";
				} else {
					isShowBomb = false;
					
					btBomb.GetComponent<exButton>().normalTexture = "btn_bomb";
					btBomb.GetComponent<exButton>().overTexture = "btn_bombOver";
					
					DestroyObject(bombButton1);
					DestroyObject(bombButton2);
				}
			}
		} else {
			if(!isChallenge) panelMenu.panelShopGame.show(this);
		}
	}
	
	void HandleBtBombonClickLeft (object sender, System.EventArgs e) {
		// A charge is spent only when a target marker is tapped, not when target mode is entered.
		rashCount3 --;
		StartCoroutine(startBomb("left"));
	}

	void HandleBtBombonClickRight (object sender, System.EventArgs e) {
		rashCount3 --;
		StartCoroutine(startBomb("right"));
	}

	IEnumerator startBomb(string side) {
				
		SoundManager.playAirstrike();
		// The airstrike statistic is counted only if addAirstrikeCount was already true; the flag
		// is set true right after, so later strikes are counted.
		if(state!=GameState.HELP && !isChallenge && addAirstrikeCount) {
			Saves.curSaves.airstrikeCount ++;
			FlurryManagerMy.logEventWithParameter("superused_airstrike", "level", (levelIndex+1)+"");
		}
		addAirstrikeCount = true;
		Achivements.bombActive = true;
		if(!isChallenge) Saves.save();
		isShowBomb = false;
		btBomb.GetComponent<exButton>().normalTexture = "btn_bomb";
		btBomb.GetComponent<exButton>().overTexture = "btn_bombOver";
		
		Destroy(bombButton1);
		Destroy(bombButton2);
		
		btBomb.progress = 0;
		
		// Drops two volleys of six bombs, 0.08 s apart, with 0.5 s between volleys. The x
		// positions step down from 450 by (450-130)/6 ≈ 53.3, giving 450, 396.7, 343.3, 290, 236.7
		// and 183.3, so 130 itself is never reached. For the left side they are mirrored to
		// negative x.
		int count = 6;
		float minX = 130, maxX = 450;
		
		for(int i2=0; i2<2; i2++) {
			for(int i=0; i<count; i++) {
				Vector3 pos = new Vector3(maxX-(maxX-minX)/count*i, 0, 0);
				if(side=="left") pos.x*=-1;
				BulletBomb b = new BulletBomb();
				b.side = side;
				b.initialize(this, null, null, pos, 0);
				
				yield return new WaitForSeconds(0.08f);
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	//point uls electro wave!
	
	void HandleBtWaveonClick (object sender, System.EventArgs e)
	{
		// Same gating as the eye button. The progress bar is reset here, and the tower's wave
		// coroutine runs on this component.
		if(rashCount2>0) {
			if(btWave.progress>=1) {
				Achivements.waveActive = true;
				if(state!=GameState.HELP && !isChallenge) {
					Saves.curSaves.waveCount ++;
					FlurryManagerMy.logEventWithParameter("superused_wave", "level", (levelIndex+1)+"");
				}
				btWave.progress = 0;
				rashCount2--;
				if(!isChallenge) Saves.save();
				StartCoroutine(tower.startElectroWave());
			}
		} else {
			if(!isChallenge) panelMenu.panelShopGame.show(this);
		}
	}
	
	public void pauseAnimations() {
		for(int i=0; i<enemies.Count; i++) {
			enemies[i].pauseAnimations();
		}
	}
	
	public void resumeAnimations() {
		for(int i=0; i<enemies.Count; i++) {
			enemies[i].resumeAnimations();
		}
	}
	
	//point uls info enemy!
	
	void showEnemyInfo() {
		// Mouse position is converted into scaleContainer space so it matches the enemies' level
		// coordinates, which shift with screen shake.
		if(tower.isEyeActive()) return;
		
		Vector3 p;
		p = scaleContainer.transform.InverseTransformPoint(MousePos.pos);
		float mx = p.x, my = p.y;
		
		for(int i=0; i<enemies.Count; i++) {
			Enemy e = enemies[i];
			
			// The first living enemy under the cursor in list order wins. The list is sorted by
			// descending y in orderEnemies, so this is the one highest on screen.
			if(e.alive)
			if(e.collisionToRadius(mx, my)) {
				// A different target triggers the fade-out and refill cycle; the same target only
				// moves the selection frame.
				if(unitInfoEnemy!=e) {
					hideAndShowUnitInfo();
				}
				unitInfoEnemy = e;
				mcEnemySelect.gameObject.SetActive(true);
				
				float xx = unitInfoEnemy.levelX + unitInfoEnemy.selectRct.x;
				float yy = unitInfoEnemy.levelY + unitInfoEnemy.selectRct.y;
				
				float zz = unitInfoEnemy.transform.localPosition.z+0.001f;
				mcEnemySelect.transform.localPosition = new Vector3(xx, yy, zz);
				// The selection frame sprite is scaled from a 39×16 base to the enemy's selectRct;
				// for example, a 78×32 rect gives scale (2, 2).
				mcEnemySelect.getSp().scale = new Vector2(unitInfoEnemy.selectRct.width/39, unitInfoEnemy.selectRct.height/16);
				
				return;
			}
		}
		
		// Clicking empty space clears the target, and updateGUI then hides the panel.
		unitInfoEnemy = null;
	}
	int unitInfoPanelState;
	
	void hideAndShowUnitInfo() {
		// Panel state 0 means hidden or fading; 1 means shown with live data, which updateGUI then
		// keeps refreshing.
		unitInfoPanelState = 0;
		
		mcEnemySelect.gameObject.SetActive(false);
		unitInfoPanel.gameObject.SetActive(true);
		unitInfoPanel.hideSmooth(onHideUnitInfoPanel);
	}
	
	void hideUnitInfo() {
		unitInfoPanelState = 0;
		unitInfoPanel.gameObject.SetActive(false);
	}
	
	void onHideUnitInfoPanel() {
		// Runs when the fade-out finishes. A selected cannon takes priority over an enemy target,
		// and with neither the panel is switched off.
		if(selectedCannon!=null || (unitInfoEnemy!=null && unitInfoEnemy.alive)) {
			
			if(selectedCannon!=null) {
				CannonInfo.writeCannonInfo(selectedCannon.type, selectedCannon.upgradeInd, unitInfoPanel, false);
			} else {
				EnemiesInfo.writeUnitInfo(unitInfoEnemy.enemyType, unitInfoEnemy, unitInfoPanel, false);
			}
			
			unitInfoPanel.calcWidth();
			
			unitInfoPanel.showSmooth();
			unitInfoPanelState = 1;
		} else {
			unitInfoPanel.gameObject.SetActive(false);
		}
	}
	
	//point uls cannon info!
	
	int infoBigCannonType;
	int infoBigUpgrInd;
	int infoBigPx;
	int infoBigPy;
	
	public void showCannonInfoBig1(int cannonType, int upgrInd, Transform owner, float px, float py) {
	}
	
	void showCannonInfoBig2() {
	}
	
	public void hideCannonInfoBig(Transform owner) {
	}
	
	void hideCannonInfoBigAfter() {
	}
	
	
	void deselectCannon() {
		if(selectedCannon!=null) {
			selectedCannon.cannonSelect.gameObject.SetActive(false);
		}
		
		cannonDistanceLeft.renderer.enabled = false;
		cannonDistanceRight.renderer.enabled = false;		
	}
	
	void loadLevel() {
		SoundManager.stopAll();
		deselectCannon();
		
		tower.reset();
		
		// For example, a health upgrade of 0.2 gives 350 + 0.2 × 350 = 420 total health. The web
		// overlay shows only when any health upgrade exists.
		totalHealth = maxHealth + Upgrades.getUpgr("TOWER", "health")*maxHealth;
		health = totalHealth;
		healthWeb.gameObject.SetActive(Upgrades.getUpgr("TOWER", "health")>0);
		
		levelManager.initializeLevel(levelIndex);
		
		// Start money is initMoney plus the moneyStart upgrade truncated to int.
		money = initMoney + (int)Upgrades.getUpgr("TOWER", "moneyStart");
		
		// Sets GAME only briefly: initOldMovieAnim changes it to MOVIE_ANIM right after this
		// returns.
		state = GameState.GAME;

		hideUnitInfo();
		hideCannonInfoBig(null);
		achivPanel.initialize(this);
		
		addAirstrikeCount = true;
		shakeTime = 0;
		
		// Challenge levels take charges from their own settings; normal levels take them from the
		// save data.
		if(levelManager.isChallenge) {
			rashCount1 = LevelChallengeSettings.charges1;
			rashCount2 = LevelChallengeSettings.charges2;
			rashCount3 = LevelChallengeSettings.charges3;
		} else {
			rashCount1 = Saves.curSaves.rashCount1;
			rashCount2 = Saves.curSaves.rashCount2;
			rashCount3 = Saves.curSaves.rashCount3;
		}
		
		btEye.isActive = levelManager.isSwEyeOn;
		btWave.isActive = levelManager.isSwWaveOn;
		btBomb.isActive = levelManager.isSwBombOn;
	}
	
	public void disableGUI() {
		btPause.enabled = false;

		btEye.enabled = false;
		btWave.enabled = false;
		btBomb.enabled = false;
		
		panelRight.btShop.GetComponent<exButton>().enabled = false;
	}
	
	void makeGameOver() {
		panelDefeat.show(this);
	}
	
	public void hideLaser() {
		tower.hideLaser();
		tower.stopEyeSound();
	}
	
	void completeLevel() {
		panelVictory.show(this);
	}
	
	public void saveProgress() {
		Saves.save();
	}
	
	public void shake(float power, float time) {
		// A running shake can only be strengthened, never weakened, and its remaining time is
		// never extended. For example, shake(3, 500) during a shake with power 2 and 200 ms left
		// gives power 3 with 200 ms left.
		if(shakeTime<=0 || power > shakePower) {
			shakePower = power;
		}
		
		if(shakeTime<=0) shakeTime = time;
	}
	
	public void showFirstWaveIcons() {
		levelManager.showFirstIcons();
	}
	
	public void onFirstWaveStart() {
		// Milliseconds since the scene loaded at the moment the first wave begins.
		startTime = Time.timeSinceLevelLoad*1000;
		
		radioGame.dispose();
		StartCoroutine(playMusic());
		
		tower.antenna.close();
	}
	
	IEnumerator playMusic() {
		// Fades the current music out over 1 s, then back to its previous volume, and loops the
		// last library clip by replaying it after each clip length until the coroutine is stopped.
		float v = SoundManager.instance.audioSrcMusic.volume;
		HOTween.To(SoundManager.instance.audioSrcMusic, 1f, new TweenParms().Prop("volume", 0f));
		
		yield return new WaitForSeconds(1f);
		
		HOTween.To(SoundManager.instance.audioSrcMusic, 1f, new TweenParms().Prop("volume", v));
		
		string name = SoundManager.instance.audioLib.sounds[SoundManager.instance.audioLib.sounds.Length-1].name;
		do {
			SoundManager.playLoop(name);
			yield return new WaitForSeconds(SoundManager.instance.audioLib.getSoundByName(name).length);
		} while(true);
	}
	
	void setTimeScale(float ts) {
		Time.timeScale = ts;
		
		// The speed label is updated only when a txtSpeedGame object exists, is active and has an
		// exSpriteFont.
		if(GameObject.Find("txtSpeedGame")!=null && GameObject.Find("txtSpeedGame").activeSelf 
		   && GameObject.Find("txtSpeedGame").GetComponent<exSpriteFont>()!=null)
			GameObject.Find("txtSpeedGame").GetComponent<exSpriteFont>().text = ts+"x";
	}
	
	void speedUp() {
		// Steps up by 0.25 and stops once 2 is reached: 1 → 1.25 → 1.5 → 1.75 → 2.
		if(Time.timeScale < 1.0f) {
			setTimeScale(Time.timeScale + 0.25f);
		}
		else if(Time.timeScale < 2f) {
			setTimeScale(Time.timeScale + 0.25f);
		}
	}
	
	void slowDown() {
		// Steps down by 0.5 above 1 and by 0.25 at or below 1, never going below 0.25: 2 → 1.5 → 1
		// → 0.75 → 0.5 → 0.25.
		if(Time.timeScale > 0.25f) {
			if(Time.timeScale <= 1) {
				setTimeScale(Time.timeScale - 0.25f);
			} else {
				setTimeScale(Time.timeScale - 0.5f);
			}
		}
	}
	
	void Update() {
		// The back or menu key closes the topmost panel (yes/no, then menu) while in MENU. During
		// play or help it closes a new-enemy or new-cannon panel first, and otherwise opens the
		// pause menu.
		if(AndroidButtons.isBackDown() || AndroidButtons.isMenuDown()) {
			if(state==GameState.MENU) {
				if(panelYesNo.isShow) panelYesNo.hide(null, null);
				else panelMenu.hide(null, null);				
			} else if(state==GameState.GAME || state==GameState.HELP) {
				if(panelNewEnemy.state==PanelState.SHOW) panelNewEnemy.hide(null, null);
				else if (panelNewCannon.state==PanelState.SHOW) panelNewCannon.hide(null, null);
				else panelMenu.show(null, null);
			}
		}
		
		if(isCheatsOn) {
			if(Input.GetKeyUp(KeyCode.C)) {
				completeLevel();
			}
			
			if(Input.GetKeyUp(KeyCode.M)) {
				money += 1000;
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)) {
				setTimeScale(1);
			}
			if(Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)) {
				setTimeScale(2);
			}
			if(Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3)) {
				setTimeScale(3);
			}
			if(Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4)) {
				setTimeScale(4);
			}
			if(Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5)) {
				setTimeScale(5);
			}
			
			if(Input.GetKeyDown(KeyCode.RightArrow)) {
				speedUp();
			}
			
			if(Input.GetKeyDown(KeyCode.LeftArrow)) {
				slowDown();
			}
		}
	
		if(Input.GetMouseButtonUp(0)) {
			showEnemyInfo();
		}
	
		// Sorting and HUD updates run every frame, even when the game is paused or over.
		orderEnemies();
		updateGUI();
		
		deltaTime = Time.deltaTime * 1000;
		totalTimeMs += (int)deltaTime;
		
		// The first frame after loading leaves MOVIE_ANIM and starts the help system. Challenges
		// tween the transform to its own position as a 1.5 s delay before showing wave icons.
		// Normal levels show the icons at once except for indices 0, 1, 2, 3, 5 and 8.
		if(state==GameState.MOVIE_ANIM) {
			state = GameState.GAME;
			helps.initialize(this);
			
			if(isChallenge) {
				HOTween.To(transform, 1.5f, new TweenParms().Prop("localPosition", transform.localPosition).OnComplete(showFirstWaveIcons));
			} else if(levelIndex!=0 && levelIndex!=1 && levelIndex!=2 && levelIndex!=3 && levelIndex!=5 && levelIndex!=8) {
				showFirstWaveIcons();
			}
		}
		
		// After defeat, bullets keep moving so shots in flight finish, but nothing else advances.
		if(state==GameState.GAME_OVER) {
			updateBullets();
			return;
		}
		
		if(state!=GameState.GAME) return;
		
		if(state==GameState.HELP) return;
		
		
		updateRash();
		updateShake();

		// Game time, in milliseconds, advances only in GAME state, so pauses and menus don't
		// count.
		gameTime += Time.deltaTime*1000;
		levelManager.Update();
		
		
		// The level is won once the manager reports every wave spawned and no enemy remains in the
		// list.
		if(levelManager.isEnded() && enemies.Count==0 && state==GameState.GAME) {
			completeLevel();
		}
		
		updateBullets();
		
		// The GUI is refreshed first so the health bar shows zero when the defeat panel appears.
		if(health<=0) {
			updateGUI();
			makeGameOver();
		}
	}
	
	//point uls rash!
	
	public void updateRash() {
		// A special button is usable only after the game has started, when the level enables that
		// attack and at least one charge remains.
		btEye.isActive = levelManager.gameStarted && levelManager.isSwEyeOn && rashCount1>0;
		btWave.isActive = levelManager.gameStarted && levelManager.isSwWaveOn &&  rashCount2>0;
		btBomb.isActive = levelManager.gameStarted && levelManager.isSwBombOn &&  rashCount3>0;
		
		if(btEye.isActive) btEye.UpdateRash();
		if(btWave.isActive) btWave.UpdateRash();
		if(btBomb.isActive) btBomb.UpdateRash();
	
		updateRashGUI();	
	}
		
	public void updateRashGUI() {
		Color cE = new Color(1,1,1,1);
		Color cD = new Color(190/255f, 190/255f, 190/255f, 1);
		
		Color cRE = new Color(254/255f, 171/255f, 3/255f, 1);
		Color cRD = new Color(196/255f, 136/255f, 13/255f, 1);
		
		iconRash1.color = btEye.isActive ? cE : cD;
		iconRash2.color = btWave.isActive ? cE : cD;
		iconRash3.color = btBomb.isActive ? cE : cD;
		
		Utilites.setColor(txtRashCount1, btEye.isActive ? cRE : cRD);
		Utilites.setColor(txtRashCount2, btWave.isActive ? cRE : cRD);
		Utilites.setColor(txtRashCount3, btBomb.isActive ? cRE : cRD);
		
		// While the eye or wave strike runs, all three buttons are disabled after their colours
		// are chosen, so the icons keep their enabled tint during the strike.
		if(isEyeActive || isWaveActive) {
			btEye.isActive = false;
			btWave.isActive = false;
			btBomb.isActive = false;
		}
	}
	
	void updateBullets() {
		// Iterates backwards so bullets can remove themselves from the list during their own
		// Update.
		for(int i=bullets.Count-1; i>=0; i--) {
			bullets[i].Update();
		}
	}
	
	public void updateGUI() {
		updateSelectCannon();
		// Multiplying by the bar width and dividing it back out leaves health/totalHealth; for
		// example, 210/420 gives 0.5. Negative health is clamped to 0.
		float healthScaleX = health/totalHealth;
		float healthX = healthScaleX*healthBar.width;
		float healthScaleX2 = healthX/healthBar.width;
		
		if(healthScaleX2<0) healthScaleX2 = 0;
		
		if(healthBar.scale.x!=healthScaleX2)
			healthBar.scale = new Vector2(healthScaleX2, 1);
		
		txtMoney.text = money + "";
		
		if(selectedCannon==null) {
			if(unitInfoEnemy==null || !unitInfoEnemy.alive) {
				// With no cannon selected and no living enemy target, the fade-out is restarted
				// every frame, so the panel stays hidden.
				hideAndShowUnitInfo();
			} else {
				if(unitInfoPanelState==1) {
					unitInfoPanel.txt1.text = Mathf.Ceil(unitInfoEnemy.health)+"/"+unitInfoEnemy.maxHealth;
					
					float xx = unitInfoEnemy.levelX + unitInfoEnemy.selectRct.x;
					float yy = unitInfoEnemy.levelY + unitInfoEnemy.selectRct.y;
					
					float zz = unitInfoEnemy.transform.localPosition.z+0.001f;
					mcEnemySelect.transform.localPosition = new Vector3(xx, yy, zz);
				}
			}
		}
		
		// The wave number shown is the group index plus one, clamped to 1 through the total, so
		// index -1 before the first wave shows 1.
		int wi = Utilites.clamp(levelManager.getWaveGroupIndex()+1, 1, levelManager.totalWaveGroups());
		
		txtWave.GetComponent<UILocalize>().textRight = " "+wi+"/"+levelManager.totalWaveGroups();
		txtWave.GetComponent<UILocalize>().SetKey("Wave");
		
		txtRashCount1.text = ""+rashCount1; 
		txtRashCount2.text = ""+rashCount2;
		txtRashCount3.text = ""+rashCount3;
	}
	
	//order!
	void orderEnemies() {
		bool swapped = true;
		
		// Bubble-style passes repeat until none swaps, leaving enemies in descending
		// localPosition.y. For example, y values [-300, -250] become [-250, -300].
		while(swapped) {
			swapped = false;
			for(int i=0; i<enemies.Count; i++) {
				for(int j=0; j<enemies.Count; j++) {
					if(i==j) continue;
					
					Enemy e1 = enemies[i];
					Enemy e2 = enemies[j];
					
					if(i<j) {
						if(e1.transform.localPosition.y < e2.transform.localPosition.y) {
							swapped = true;
							
							enemies[j] = e1;
							enemies[i] = e2;
						}
					}
				}
			}
		}
		
		// Each later (lower) enemy gets a z further below -10, so index 0 sits at -10 and index 1
		// at -10.1.
		for(int i=enemies.Count-1; i>=0; i--) {
			Enemy e = enemies[i];
			e.transform.setLocalPosZ(-10 - i*0.1f);
		}
	}
	
	void updateShake() {
		if(shakeTime>0) {
			shakeTime -= deltaTime;
			
			// A new offset is chosen only when a 0.07 s boundary is crossed. Offsets are random
			// within ±shakePower and truncated toward zero, so they stay whole units.
			if(everySeconds(0.07f)) {
				float xx = Random.Range(-shakePower, shakePower);
				float yy = Random.Range(-shakePower, shakePower);
				xx = xx < 0 ? Mathf.Ceil(xx) : Mathf.Floor(xx);
				yy = yy < 0 ? Mathf.Ceil(yy) : Mathf.Floor(yy);
				
				scaleContainer.transform.localPosition = new Vector3(xx, yy, 0);
			}
		} else if(shakePower>0){
			shakePower = 0;
			scaleContainer.transform.localPosition = Vector3.zero;
		}
	}
	
	public float getUnitY(string side) {
		int[] unitYCount = side=="left" ? unitYCountLeft : unitYCountRight;
		
		// Walks all four lanes from a random start in a random direction, wrapping around, and
		// keeps the first lane with a strictly lower count. For example, with counts [1,0,2,0],
		// start 2 and direction +1, it visits lanes 3, 0, 1 and 2, picks lane 3 and returns -230.
		int randInd = Utilites.randomInt(0, 3);
		int dirrect = Utilites.randBool() ? 1 : -1;
		
		int leastUsedInd = randInd;
		
		for(int i=0; i<4; i++) {
			randInd += dirrect;
			if(randInd>3) randInd = 0;
			if(randInd<0) randInd = 3;
			
			if(unitYCount[leastUsedInd]>unitYCount[randInd]) {
				leastUsedInd = randInd;
			}
		}
		
		unitYCount[leastUsedInd]++;
		
		return unitYs[leastUsedInd];
	}
	
	public void addEnemy(Enemy e) {
		// The local scale is saved and restored because reparenting under scaleContainer would
		// otherwise change it.
		Vector3 sc = e.transform.localScale;
		e.transform.parent = scaleContainer.transform;
		e.transform.localScale = sc;
		e.initialize(this);
		enemies.Add(e);
	}
	
	public bool everyMs(int numberOfMsToCheck) {
        // True when the millisecond counter crosses a multiple of the interval this frame; for
        // example, with an interval of 100, going from 95 to 112 gives 0 vs 1, so the result is
        // true.
        return (int)((totalTimeMs-deltaTime)/numberOfMsToCheck) != totalTimeMs/numberOfMsToCheck;
    }
    
    public List<Enemy> getEnemiesInRadius(float x0, float y0, float r, bool includeSensor = false) {
    	List<Enemy> l = new List<Enemy>();  
    	for(int i=0; i<enemies.Count; i++) {
    		Enemy e = enemies[i];
    		// Liveness is not checked here; each enemy's collisionToRadius decides membership.
    		if(e.collisionToRadius(x0, y0, r, includeSensor)) {
    			l.Add(e);
    		}
    	}
    	return l;
    }
    
    public Enemy getNearestEnemy(Enemy enemy, float radius, List<Enemy> notInclude) {
    	float x0 = enemy.levelX, y0 = enemy.levelY;
    	
    	Enemy nearest = null;
    	float nearR = radius;
    	
    	for(int i=0; i<enemies.Count; i++) {
    		Enemy e = enemies[i];
    		// Candidates must be alive, on the same air or ground layer, not in notInclude and
    		// horizontally inside the visible bounds. Starting nearR at radius means only enemies
    		// strictly closer than radius count, and null is returned if none qualify.
    		if(e.alive && enemy.isAir==e.isAir && notInclude.IndexOf(e)<0 && e.levelX>leftBound.x && e.levelX<-leftBound.x) {
    			
    			
    			float d = Utilites.DistBetweenPoints(x0, y0, e.levelX, e.levelY);
    			if(d < nearR) {
    				nearR = d;
    				nearest = e;
    			}
    		}
    	}
    	
    	return nearest;
    }
    
    public void addEffect(MovieClip rast) {
    	effects.Add(rast);
    }
    
    public void removeEffect(MovieClip rast) {
    	effects.Remove(rast);
    }
    
    public void restartLevel() {
    	// The background was parented under scaleContainer in Start, so it is detached before the
    	// game scene reloads. The time scale is reset so the new run starts at normal speed.
    	if(background!=null)
			background.transform.parent = null;
		setTimeScale(1);
        Application.LoadLevel("game");
    }
    
    void initOldMovieAnim() {
    	loadLevel();
    	radioGame = GetComponent<RadioGame>();
    	// radioGame is fetched here and later disposed in onFirstWaveStart, so this must run
    	// before the first wave starts.
    	radioGame.initialized = false;
		state = GameState.MOVIE_ANIM;
    }
    
    public void quit() {
    	// The LOADING state blocks repeated quit requests while the scene change is in progress.
    	if(state==GameState.LOADING) return;
    	
    	state = GameState.LOADING;
    	Utilites.showSelectLevel = true;
    	achivPanel.level = null;
    	if(background!=null) Destroy(background);
    	LoadingPanel.instance.loadLevel("game to main menu");
    }
    
    void quit2() {
    }
    
    public float mainContainerY;
    public Transform mainContainer;
    public float mainContainerYiPhone {
    	get {
    		return 20;
    	}
    }
     
    public Transform scaleContainer;
    
    void Start () {
    	background = GameObject.Find("background");
    	GameObject bgDel = GameObject.Find("background del");
    	// When both objects exist, the one named "background del" is destroyed and "background" is
    	// kept.
    	if(background!=null && bgDel!=null) {
    		Debug.Log("Deleting Background");
    		Destroy(bgDel);
    	}
    	
    	if(background!=null) {
	    	background.transform.localPosition = Vector3.zero;
			background.transform.parent = scaleContainer.transform;
			background.transform.localScale = new Vector3(1,1,1);	
    	}
		    	
    	Utilites.initialize();
    	
		if(Utilites.currentDevice == CurrentDevice.ANDROID_TAB) {
			// On Android tablets the orthographic size shrinks one unit at a time until the
			// visible width is at most 1154 or the size reaches 320.
			float curWidth = Mathf.Abs(camera.ScreenToWorldPoint(new Vector3(0,0,0)).x) * 2;
			while(curWidth > 1154 && camera.orthographicSize>320) {
				camera.orthographicSize--;
				curWidth = Mathf.Abs(camera.ScreenToWorldPoint(new Vector3(0,0,0)).x) * 2;
			}
		} else {
			camera.orthographicSize = Utilites.cameraSize;
   		}
		
		if(Utilites.isPhone) {
			mainContainerY = mainContainerYiPhone;
			mainContainer.localPosition = new Vector3(0, mainContainerY, 0);
		}
		
		// World position of the screen's bottom-left corner; its x and the negated x serve as the
		// horizontal play bounds.
		leftBound = camera.ScreenToWorldPoint(new Vector3(0,0,0));
		
		// Wave icons are placed relative to the left screen edge and mirrored for the right.
		waveIconLeft.initialize(leftBound.x-50, leftBound.x+65);
		waveIconRight.initialize(-leftBound.x+50, -leftBound.x-65);
		
		btFonClick(null, null);
		
		initialize();
	}
	
	int totalTimeMs;
	
	void bgGrouUpClick(object sender, System.EventArgs e) {
		tower.growUp(true);
	}
	
	void btFonClick(object sender, System.EventArgs e) {

	}
	
	public void DestroyObject(GameObject obj) {
		Destroy(obj);
	}
	
	public GameObject InstantiateObject(Object obj) {
		return Instantiate(obj) as GameObject;
	}
	
	void setCannonsUpgr(int ind) {
		for(int i=0; i<tower.cannons.Count; i++) {
			Cannon c = tower.cannons[i];
			
			// Only cannons not already at the requested upgrade index are changed.
			if(c.upgradeInd!=ind) {
				tower.cannons[i].setUpgrade(ind);
			}
		}
	}
	
	public Vector3 leftBound;
	
	public bool everySeconds(float seconds) {
		// True on the frame where Time.time crosses a multiple of seconds; for example, with 0.07,
		// going from 0.13 s to 0.15 s moves from bucket 1 to 2.
		int timerBefore = (int)((Time.time-Time.deltaTime)/seconds);
		int timerNow = (int)(Time.time/seconds);
		
		return timerBefore != timerNow;
	}
}
