/*
 * Drives the scripted tutorial of the early levels: each frame Update calls updateHints, which
 * reads the level index, the tower's cannons, the bottom menu and wave progress to decide which
 * numbered hint to start, advance or close. Progress lives in currentHint, currentSubHint, the
 * panel's own state and a running counter, while showedInd records every hint started, so each
 * trigger fires once, and showedIndHide records hints closed, which later steps use to unlock
 * buttons or the buy cloud. showHint fills and places the text panel from the XML asset, showArrow
 * and hideArrow fade a pointer, and showHintMove loops a hand dragging from a cannon to a target
 * cell. initialize must run before anything happens, and hideHint stops every coroutine of this
 * component.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class HintPanels : MonoBehaviour {
	public exSpriteBorder bg;
	public exSprite arrowInside;
	public Transform handInside;
	public Transform arrow;
	public exSpriteFont txtText;
	public TextAsset xmlHelp;
	public HintsCloud hintCloud;

	private Level level;
	/// <summary>
	/// Panel state kept as an int of GameState: HELP while a hint is active, GAME after hideHint;
	/// it is separate from level.state, which the hints also switch.
	/// </summary>
	private int state = 0;
	/// <summary>
	/// Static, so shared by all instances; this class only resets it in initialize.
	/// </summary>
	public static bool eyeReady = false;

	private bool initialized = false;
	private bool cannon1OnPosition;
	private CannonGhost cannonGhost;
	/// <summary>
	/// Hint ids that were started; only IndexOf is used on it, so an id added twice behaves the
	/// same as once.
	/// </summary>
	private List<int> showedInd = new List<int>();
	/// <summary>
	/// Hint ids that hideHint closed; levels use these to keep buttons locked or the buy cloud off
	/// until a given hint is done.
	/// </summary>
	private List<int> showedIndHide = new List<int>();

	public int currentHint = 0;
	public int currentSubHint = 0;
	/// <summary>
	/// Static; cleared while upgrade hint 10 runs and set back when a cannon is upgraded or
	/// initialize runs.
	/// </summary>
	public static bool buyMenuShow = true;
	public static bool cannonDragged = false;
	public bool showLeftBt = true;

	private Cannon upgrCannon;
	private Cannon reloadCannon;
	/// <summary>
	/// Seconds accumulated by updateHints; steps reset it to 0 to time their own delays.
	/// </summary>
	private float counter;

	/// <summary>
	/// Current arrow placement, so showArrow is not restarted every frame: 1 is the fixed spot at
	/// (-20, -260), 2 follows a buy button, other values are a hint id; -1 forces the next
	/// showArrow(1) to fire.
	/// </summary>
	private int arrowIndex = 0;
	/// <summary>
	/// Arrow fade phase: 0 hidden, 1 fading in (showArrow), 2 fully shown (onShow), 3 fading out
	/// (hideArrow); onArrowHide returns it to 0.
	/// </summary>
	private int arrowState = 0;
	private float startX = 0;
	private float startY = 0;
	private float startAng = 0;
	/// <summary>
	/// Start and end of the hand drag in arrow-local space; steps keep updating moveFrom each frame
	/// so the return leg follows a cannon the player has moved.
	/// </summary>
	private Vector3 moveFrom;
	private Vector3 moveTo;


	/// <summary>
	/// Resets all hint progress, static flags, arrow and cloud for a new level and enables Update;
	/// it must be called before the component does anything, and again after Update disables it at
	/// the end of a level.
	/// </summary>
	public void initialize(Level level) {
		cannonGhost = GetComponent<CannonGhost>();
		initialized = true;
		this.level = level;

		eyeReady = false;
		cannon1OnPosition = false;
		state = 0; 
		currentHint = 0;
		arrowIndex = 0;
		currentSubHint = 0;
		HintPanels.buyMenuShow = true;
		cannonDragged = false;
		upgrCannon = null;

		showedInd.Clear();
		showedIndHide.Clear();

		hintCloud.hide();
		hideArrow();

		if (txtText != null) {
			exSpriteFontAutoSize spriteFontAuto = txtText.GetComponent<exSpriteFontAutoSize>();
			// Registers the callback that enforces the minimum background height each time the
			// auto-size font finishes processing new text.
			if (spriteFontAuto != null) spriteFontAuto.OnAfterProcessText = onAfteTextLocalize;
		}
	}

	private void onAfteTextLocalize() {
		// fix bg height
		if (bg != null && bg.height < 130) bg.height = 130;
	}

	public void Update() {
		if (!initialized) return;
		// Challenge levels get no hints at all.
		if (Level.isChallenge) return;

		// update hints
		if (level.state == GameState.GAME || level.state == GameState.HELP) updateHints();

		// hide all if gameover or level complete
		if (level.state == GameState.GAME_COMPLETE || level.state == GameState.LEVEL_COMPLETE || level.state == GameState.GAME_OVER) {
			// Stops further updates until initialize is called again, so hideHint runs once here
			// instead of every frame.
			initialized = false;
			hideHint();
		}
	}

	/// <summary>
	/// Runs one frame of the tutorial script: button locks for early levels, then one level branch,
	/// then the reload and upgrade hints, which are reached only when the level branch did not
	/// return early. Steps advance by checking currentHint and the panel state, so order matters: a
	/// step that calls showHint or hideHint changes what later checks in the same frame see.
	/// </summary>
	private void updateHints() {

		counter += Time.deltaTime;

		// Applied every frame, not once; e.g. level index 3 forces lightning and saws inactive,
		// index 6 only the saws.
		if (Level.levelIndex < 2) level.bottomMenu.btHeavyGun.state = BottomItemState.INACTIVE;
		if (Level.levelIndex < 5) level.bottomMenu.btLightning.state = BottomItemState.INACTIVE;
		if (Level.levelIndex < 8) level.bottomMenu.btSaws.state = BottomItemState.INACTIVE;

		// Level1
		if (Level.levelIndex == 0) {
			// Disable sell button
			level.bottomMenuUpgr.btSell.state = BottomItemState.INACTIVE;

			// Level 1 opens with hint 1 once 1.2 seconds have passed.
			if (currentHint == 0 && counter > 1.2f) showHint(1);

			// open buy menu
			if (currentHint == 1) {
				// The arrow follows the bottom menu state: state 0 shows the fixed arrow after 4
				// seconds, state 1 fades it out if shown or appearing, state 2 places it on the
				// machine gun buy button. The arrowIndex checks keep showArrow from restarting its
				// fade each frame.
				if (level.bottomMenu.state == 0 && arrowIndex != 1 && counter > 4.0f) {
					showArrow(1, -20f, -260f, -90f, 0.1f);
				}
				if (level.bottomMenu.state == 1 && arrowState != 3 && arrowState != 0) {
					hideArrow();
				}
				if (level.bottomMenu.state == 2) {
					if (arrowIndex != 2) showArrow(2, -20f, -260f, -90f, 0.1f);
					setArrowPosToBuyBt(level.bottomMenu.btMachineGun.transform);
				}

				// created machine gun -> move gun to [1; 2]
				if (level.tower.cannons.Count == 1) {
					// The first bought cannon starts drag hint 2 toward row 1, column 2;
					// showHintMove sets currentHint to 2, so this block runs only once.
					Vector3 fromPos = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);
					Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[1][2].pos);
					showHintMove(2, fromPos, toPos, 40);
					hideArrow();	// hide arrow if show move hint

					// add cannon ghost in [1; 2]
					cannonGhost.addGhost("m", 1, 2);
				}
			}

			// While the cannon is elsewhere, moveFrom tracks its current cell so the hand's return
			// leg starts where the player left it.
			if (currentHint == 2 && state == (int)GameState.HELP) {
				// cannon on this position -> show next hint
				if (level.tower.cannons[0].cell.col == 2) {
					// hideHint sets the panel state to GAME and stops the hand coroutine; state is
					// set back to HELP below so the silent hint 3 step runs without a new
					// showHint.
					hideHint();
					currentHint = 3;
					state = (int)GameState.HELP;
					counter = 0;
					currentSubHint = 0;

					// remove ghost
					cannonGhost.removeGhost(1, 2);
				}
				else moveFrom = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);
			}

			// Hint 3 closes once the game starts; before that, after 1 second, the first wave
			// icons are shown once, with currentSubHint 1 marking that.
			if (currentHint == 3 && state == (int)GameState.HELP) {
				if (level.levelManager.gameStarted) hideHint();
				else if (counter > 1 && currentSubHint == 0) {
					currentSubHint = 1;
					level.showFirstWaveIcons();
				}
			}

			// When wave group 1 begins, the level switches to HELP and hint 4 shows both its text
			// and a drag of the first cannon to row 1, column 0; showedInd limits this to one
			// trigger.
			if (level.levelManager.getWaveGroupIndex() == 1 && showedInd.IndexOf(4) == -1) {
				level.state = GameState.HELP;
				showHint(4);

				Vector3 fromPos = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);
				Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[1][0].pos);
				showHintMove(4, fromPos, toPos, 30);
				cannonGhost.addGhost("m", 1, 0);
			}

			// cannon on this position -> show next hint
			if (currentHint == 4) {
				// While the drag is active, reaching column 0 closes it; afterwards the panel
				// state is GAME, and one second later the level returns to GAME and wave 0 of
				// group 1 is created here.
				if (state == (int)GameState.HELP) {
					if (level.tower.cannons[0].cell.col == 0) {
						hideHint();
						cannonGhost.removeGhost(1, 0);
						currentSubHint = 0;
						counter = 0;
					}
					else moveFrom = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);
				}
				else if (currentSubHint == 0) {
					if (counter > 1) {
						currentSubHint = 1;
						level.state = GameState.GAME;
						level.levelManager.waveGroups[1].waves[0].createWave();
					}
				}
			}

			// open buy menu
			if (showedInd.IndexOf(5) == -1 && level.money >= CannonMachineGun.price && level.tower.cannons.Count == 1) {
				arrowIndex = -1;
				level.state = GameState.HELP;
				showHint(5);
			}

			if (currentHint == 5) {
				if (level.bottomMenu.state == 0 && arrowIndex != 1) showArrow(1, -20f, -260f, -90f, 0.1f);
				if (level.bottomMenu.state == 1 && arrowState != 3 && arrowState != 0) {
					hideArrow();
				}
				if (level.bottomMenu.state == 2) {
					if (arrowIndex != 2) showArrow(2, -20f, -260f, -90f, 0.1f);
					setArrowPosToBuyBt(level.bottomMenu.btMachineGun.transform);
				}

				if (level.tower.cannons.Count == 2) {
					Vector3 fromPos = towerCellPosToArrowLocal(level.tower.cannons[1].cell.pos);		// cannon position
					// Target row for the second cannon: one sitting at row 2, column 0 goes to row
					// 1, any other to row 2; e.g. cell (2,0) gives cells[1][0], cell (1,2) gives
					// cells[2][0].
					int cRow = level.tower.cannons[1].cell.col == 0 && level.tower.cannons[1].cell.row == 2 ? 1 : 2;
					Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[cRow][0].pos);			// cell position
					showHintMove(6, fromPos, toPos, -50);
					cannonGhost.addGhost("m", cRow, 0);
				}
			}
		
			// Hint 6 ends when cannons[1].col is 0, which also returns the level to GAME.
			if (currentHint == 6 && state == (int)GameState.HELP) {
				if (level.tower.cannons[1].col == 0) {
					level.state = GameState.GAME;
					hideHint();
					cannonGhost.removeGhost(0);
				}
				else moveFrom = towerCellPosToArrowLocal(level.tower.cannons[1].cell.pos);
			}

			// Hint 19 points at the info image of group 2's first wave once its progress passes
			// 0.1, the arrow appearing after 2 seconds.
			if (showedInd.IndexOf(19) == -1 && level.levelManager.getWaveGroupIndex() == 2 
			    && level.levelManager.waveGroups[2].waves[0].infoImg != null
			    && level.levelManager.waveGroups[2].waves[0].infoImg.getProgress() > 0.1f) {
				level.state = GameState.HELP;
				showHint(19);
				showArrow(19, -20f, -260f, 0f, 2.0f);
			}

			// Each frame the arrow is placed at the info image's world position shifted 5 right
			// and 35 down, converted into the arrow parent's space; the hint closes once group 2
			// has created a wave.
			if (currentHint == 19 && state == (int)GameState.HELP) {
				if (level.levelManager.waveGroups[2].createdWaves >= 1) {
					level.state = GameState.GAME;
					hideHint();
					hideArrow();
				}

				exSprite infoSprite = level.levelManager.waveGroups[2].waves[0].infoImg.GetComponent<exSprite>();
				Vector3 p = infoSprite.transform.position;
				p.y -= 35f;
				p.x += 5f;
				p = arrow.parent.InverseTransformPoint(p);
				setArrPos(p.x, p.y, 0);
			}
		}
		// Level2
		else if (Level.levelIndex == 1) {
			// Disable sell button
			level.bottomMenuUpgr.btSell.state = BottomItemState.INACTIVE;

			// Level 2 opens hint 7 after 1.2 seconds; its checks begin once counter passes 3.
			if (currentHint == 0 && counter > 1.2f) showHint(7);

			if (currentHint == 7 && state == (int)GameState.HELP) {
				if (counter > 3) {
					// check cells position
					List<Cannon> cannons = level.tower.cannons;
					// Sticky: once the first cannon has reached column 2 it counts as placed even
					// if moved later, unlike cannon2OnPosition, which is recomputed each frame.
					cannon1OnPosition = cannon1OnPosition || (cannons.Count > 0 && cannons[0].cell.col == 2);
					bool cannon2OnPosition = cannons.Count > 1 && cannons[1].cell.col == 2;

					// Priority: drag the second cannon, else the first, else guide the buy menu.
					// currentSubHint goes 0 to 1 when the first drag starts and 1 to 2 when the
					// second does, so each drag starts once.
					if (cannons.Count == 2 && !cannon2OnPosition) {
						if (currentSubHint == 1) {
							currentSubHint = 2;
							Vector3 fromPos = towerCellPosToArrowLocal(level.tower.cannons[1].cell.pos);		// cannon position
							// The second cannon goes to column 2 in the row the first does not
							// use: first in row 1 gives row 2, otherwise row 1.
							int cRow = cannons[0].cell.row == 1 ? 2 : 1;
							Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[cRow][2].pos);	// cell position
							showHintMove(7, fromPos, toPos, 30);
							cannonGhost.addGhost("m", cRow, 2);
						}
						else moveFrom = towerCellPosToArrowLocal(level.tower.cannons[1].cell.pos);
					}
					else if (cannons.Count == 1 && !cannon1OnPosition) {
						if (currentSubHint == 0) {
							currentSubHint = 1;
							Vector3 fromPos = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);		// cannon position
							Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[1][2].pos);		// cell position
							showHintMove(7, fromPos, toPos, 30);
							cannonGhost.addGhost("m", 1, 2);
						}
						else moveFrom = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);
					}
					else if (level.bottomMenu.state == 0 && arrowIndex != 1) {
						cannonGhost.removeAllGhost();
						// StopAllCoroutines ends any running hand drag before the arrow takes
						// over.
						StopAllCoroutines();
						showArrow(1, -20f, -260f, -90f, 0.1f);
					}
					else if (level.bottomMenu.state == 1 && arrowState != 3 && arrowState != 0) {
						StopAllCoroutines();
						hideArrow();
					}
					else if (level.bottomMenu.state == 2) {
						StopAllCoroutines();
						if (arrowIndex != 2) showArrow(2, -20f, -260f, -90f, 0.1f);
						setArrowPosToBuyBt(level.bottomMenu.btMachineGun.transform);
					}

					// all cannons created and on position -> show next hint
					if (level.tower.cannons.Count == 2 && cannon2OnPosition) {
						// Completion sets currentSubHint 3 and restarts counter, so the wave icons
						// appear 1.5 seconds later in the block below.
						counter = 0;
						hideHint();
						currentSubHint = 3;
						cannonGhost.removeAllGhost();
					}
				}
			}

			if (currentSubHint == 3 && counter > 1.5f) {
				currentSubHint = 0;
				// show waves icons
				level.showFirstWaveIcons();
			}

			// show shoot level 1 enemy hint
			if (showedInd.IndexOf(8) == -1 && level.levelManager.getWaveGroupIndex() == 1) {
				// Hint 8 drags the first cannon to row 1, column 0 when wave group 1 starts.
				level.state = GameState.HELP;

				Vector3 fromPos = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);
				Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[1][0].pos);
				showHintMove(8, fromPos, toPos, 30);
				cannonGhost.addGhost("m", 1, 0);
			}

			// cannon on this position -> show next hint
			if (currentHint == 8 && state == (int)GameState.HELP) {
				// Either cannon reaching column 0 ends hint 8; the second cannon is read only when
				// the first is not there.
				if (level.tower.cannons[0].cell.col == 0 || level.tower.cannons[1].cell.col == 0) {
					level.state = GameState.GAME;
					hideHint();
					cannonGhost.removeAllGhost();
				}
			}

			// delete [arrow up] button
			if (level.tower.cannons.Count >= 4) level.tower.btArrowUp.gameObject.SetActive(false);

			// show buy info hint
			if (showedIndHide.IndexOf(8) > -1 && level.tower.cannons.Count < 4) {
				// After hint 8 has closed and while fewer than 4 cannons exist, a cloud at (-15,
				// -260) in scaleContainer space suggests buying when affordable, no podval cannon
				// exists, the menu state is 0 and the level is in GAME; otherwise it is hidden
				// each frame.
				bool show = level.money >= CannonMachineGun.price && level.tower.getPodvalCannon() == null;
				if (show && level.bottomMenu.state == 0 && level.state == GameState.GAME) {
					Vector3 pos = level.scaleContainer.TransformPoint(new Vector3(-15, -260, 0));
					// Only z is taken from the cloud's local position, keeping its depth.
					pos.z = hintCloud.transform.localPosition.z;
					hintCloud.show("buy more cannons", pos);
				}
				else hintCloud.hide();
			}
		}
		// Level3
		else if (Level.levelIndex == 2) {
			// Level 3 first shows the new cannon panel; until it reaches CLOSE the method returns
			// here, so the reload and upgrade hints at the end are skipped too.
			if (level.panelNewCannon.state == PanelState.HIDE) level.panelNewCannon.show(level, "h1");
			if (level.panelNewCannon.state != PanelState.CLOSE) return;

			// disable sell button
			if (!level.levelManager.gameStarted) level.bottomMenuUpgr.btSell.state = BottomItemState.INACTIVE;
			// disable machine gun button
			if (showedIndHide.IndexOf(9) == -1) level.bottomMenu.btMachineGun.state = BottomItemState.INACTIVE;

			if (currentHint == 0) showHint(9);

			if (currentHint == 9 && state == (int)GameState.HELP) {
				// check cells position
				List<Cannon> cannons = level.tower.cannons;
				// Locals shadow the level 2 field and are recomputed each frame; here columns 0
				// and 2 both count as placed.
				bool cannon1OnPosition = cannons.Count > 0 && (cannons[0].cell.col == 0 || cannons[0].cell.col == 2);
				bool cannon2OnPosition = cannons.Count > 1 && (cannons[1].cell.col == 0 || cannons[1].cell.col == 2);

				if (cannons.Count == 2 && !cannon2OnPosition && cannon1OnPosition) {
					if (currentSubHint == 1) {
						currentSubHint = 2;
						Vector3 fromPos = towerCellPosToArrowLocal(level.tower.cannons[1].cell.pos);		// cannon position
						// The second cannon goes to row 1 on the opposite side: first in column 0
						// gives column 2, otherwise column 0.
						int cCol = cannons[0].cell.col == 0 ? 2 : 0;
						Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[1][cCol].pos);	// cell position
						showHintMove(9, fromPos, toPos, 30);
						cannonGhost.addGhost("h", 1, cCol);
					}
					else moveFrom = towerCellPosToArrowLocal(level.tower.cannons[1].cell.pos);
				}
				else if (cannons.Count > 0 && !cannon1OnPosition) {
					if (currentSubHint == 0) {
						currentSubHint = 1;
						Vector3 fromPos = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);		// cannon position
						Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[1][2].pos);		// cell position
						showHintMove(9, fromPos, toPos, 30);
						cannonGhost.addGhost("h", 1, 2);
					}
					else  moveFrom = towerCellPosToArrowLocal(level.tower.cannons[0].cell.pos);
				}
				else if (level.bottomMenu.state == 0 && arrowIndex != 1) {
					cannonGhost.removeAllGhost();
					StopAllCoroutines();
					showArrow(1, -20f, -260f, -90f, 0.1f);
				}
				else if (level.bottomMenu.state == 1 && arrowState != 3 && arrowState != 0) {
					StopAllCoroutines();
					hideArrow();
				}
				else if (level.bottomMenu.state == 2) {
					StopAllCoroutines();
					if (arrowIndex != 2) showArrow(2, -20f, -260f, -90f, 0.1f);
					setArrowPosToBuyBt(level.bottomMenu.btHeavyGun.transform);
				}

				// 2 cannons created and on position -> show next hint
				if (level.tower.cannons.Count == 2 && cannon1OnPosition && cannon2OnPosition) {
					counter = 0;
					hideHint();
					currentSubHint = 3;
					cannonGhost.removeAllGhost();
				}
			}

			if (currentSubHint == 3 && counter > 1.5f) {
				currentSubHint = 0;
				level.showFirstWaveIcons();
			}

			// show buy info hint
			if (showedIndHide.IndexOf(9) > -1 && level.tower.cannons.Count < 4) {
				// Same buy cloud as level 2, unlocked by closing hint 9; the podval check sits in
				// the inner condition here.
				bool show = level.money >= CannonMachineGun.price;
				if (show && level.bottomMenu.state == 0 && level.state == GameState.GAME && level.tower.getPodvalCannon() == null) {
					Vector3 pos = level.scaleContainer.TransformPoint(new Vector3(-15, -260, 0));
					pos.z = hintCloud.transform.localPosition.z;
					hintCloud.show("buy more cannons", pos);
				}
				else hintCloud.hide();
			}

			// eye hint
			if (showedInd.IndexOf(11) == -1 && level.levelManager.getWaveGroupIndex() == 6 &&
			    level.levelManager.waveGroups[6].waves[0].time > 14 * 1000) {
				// Eye hint 11 fires once wave 0 of group 6 has a time above 14 * 1000: it switches
				// to HELP, enables the eye button and subscribes btEyeClick, and the first time
				// per save it unlocks the eye and shows its panel button.
				level.rashCount1++;
				level.state = GameState.HELP;
				showHint(11);
				level.levelManager.isSwEyeOn = true;
				level.btEye.isActive = true;
				level.updateRashGUI();
				level.btEye.onClick += btEyeClick;

				if (!Saves.curSaves.isEyeOpen) {
					Saves.curSaves.isEyeOpen = true;
					level.panelRight.showBt1();
				}
				
				// hide text
				if (!Saves.curSaves.isBombOpen) level.hideLevelWaveText();
				
				showArrow(11, 0, 0, 0, 1);
			}
			
			// While hint 11 shows, the arrow sits 50 below the eye button with z reduced by 5,
			// unrotated.
			if (currentHint == 11 && state == (int)GameState.HELP) {
				// arrow position
				Vector3 pos = level.btEye.transform.position;
				pos.y -= 50;
				pos.z -= 5;
				arrow.position = pos;
				arrow.transform.rotation = Quaternion.identity;
			}
		}
		// Level4
		else if (Level.levelIndex == 3) {

			// Level 4 keeps hint 14 up until money drops below the machine gun price, then shows
			// the wave icons.
			if (currentHint == 0) showHint(14);
			if (currentHint == 14 && state == (int)GameState.HELP && level.money < CannonMachineGun.price) {
				level.showFirstWaveIcons();
				hideHint();	
			} 
		}
		// Level5
		else if (Level.levelIndex == 4) {

			// wave hint
			if (showedInd.IndexOf(12) == -1 && level.levelManager.getWaveGroupIndex() == 10) {
				// Hint 12 waits for wave 0 of group 10 to pass 8.2 * 1000; until then the eye
				// button is kept inactive each frame.
				if (level.levelManager.waveGroups[10].waves[0].time > 8.2f * 1000) {
					level.rashCount2++;
					level.state = GameState.HELP;
					showHint(12);
					level.levelManager.isSwWaveOn = true;
					level.btWave.isActive = true;
					level.btEye.isActive = false;
					level.updateRashGUI();
					level.btWave.onClick += btWaveClick;

					
					if (!Saves.curSaves.isWaveOpen) {
						Saves.curSaves.isWaveOpen = true;
						level.panelRight.showBt2();
					}
					
					// hide text
					if (!Saves.curSaves.isBombOpen) level.hideLevelWaveText();
					
					showArrow(12, 0, 0, 0, 1);
				}
				else level.btEye.isActive = false;
			}
			
			if (currentHint == 12 && state == (int)GameState.HELP) {
				// arrow position
				Vector3 pos = level.btWave.transform.position;
				pos.y -= 50;
				pos.z -= 5;
				arrow.position = pos;
				arrow.transform.rotation = Quaternion.identity;
			}
		}
		// Level6
		else if (Level.levelIndex == 5) {
			// Level 6 follows the level 3 pattern with panel "l1": sell, machine gun and heavy gun
			// stay locked until hint 15 closes, which happens once 4 cannons exist.
			if (level.panelNewCannon.state == PanelState.HIDE) level.panelNewCannon.show(level, "l1");
			if (level.panelNewCannon.state != PanelState.CLOSE) return;

			if (showedIndHide.IndexOf(15) == -1) {
				// disable sell button
				level.bottomMenuUpgr.btSell.state = BottomItemState.INACTIVE;
				// disable machine gun button
				level.bottomMenu.btMachineGun.state = BottomItemState.INACTIVE;
				level.bottomMenu.btHeavyGun.state = BottomItemState.INACTIVE;
			}

			if (currentHint == 0) showHint(15);

			if (currentHint == 15 && state == (int)GameState.HELP && level.tower.cannons.Count == 4) {
				level.showFirstWaveIcons();
				hideHint();
			}
		}
		// Level7
		else if (Level.levelIndex == 6) {
			// bomb hint
			if (showedInd.IndexOf(13) == -1 && level.levelManager.getWaveGroupIndex() == 12) {
				// Bomb hint 13 mirrors the eye and wave hints for group 12 after 11 * 1000; it
				// also turns off the eye and wave buttons and sets showLeftBt false until
				// btBombClick.
				if (level.levelManager.waveGroups[12].waves[0].time > 11 * 1000) {
					level.rashCount3++;
					level.state = GameState.HELP;
					showHint(13);

					level.levelManager.isSwBombOn = true;
					level.btEye.isActive = false;
					level.btWave.isActive = false;
					level.btBomb.isActive = true;
					level.updateRashGUI();
					level.btBomb.onClick += btBombClick;
					showLeftBt = false;
					
					if (!Saves.curSaves.isBombOpen) {
						Saves.curSaves.isBombOpen = true;
						level.panelRight.showBt3();
					}
					level.hideLevelWaveText();
					
					showArrow(13, 0, 0, 0, 1);
				}
				else { level.btEye.isActive = false; level.btWave.isActive = false; }
			}
			
			if (currentHint == 13 && state == (int)GameState.HELP) {
				// arrow position
				Vector3 pos = level.btBomb.transform.position;
				pos.y -= 50;
				pos.z -= 5;
				arrow.position = pos;
				arrow.transform.rotation = Quaternion.identity;
			}
		}
		// Level9
		else if (Level.levelIndex == 8) {
			// Level 9 repeats the pattern with panel "s1", also locking lightning, until hint 16
			// closes at 4 cannons.
			if (level.panelNewCannon.state == PanelState.HIDE) level.panelNewCannon.show(level, "s1");
			if (level.panelNewCannon.state != PanelState.CLOSE) return;

			if (showedIndHide.IndexOf(16) == -1) {
				// disable sell button
				level.bottomMenuUpgr.btSell.state = BottomItemState.INACTIVE;
				// disable machine gun button
				level.bottomMenu.btMachineGun.state = BottomItemState.INACTIVE;
				level.bottomMenu.btHeavyGun.state = BottomItemState.INACTIVE;
				level.bottomMenu.btLightning.state = BottomItemState.INACTIVE;
			}

			if (currentHint == 0) showHint(16);

			if (currentHint == 16 && state == (int)GameState.HELP && level.tower.cannons.Count == 4) {
				level.showFirstWaveIcons();
				hideHint();
			}
		}

		// reload cannon hint
		if (showedInd.IndexOf(17) == -1 && !Saves.curSaves.helpReloadShows && level.levelManager.gameStarted &&
		    !level.isEyeActive && !level.isWaveActive && !level.isShowBomb) {
			// Reload hint 17 runs once per save and only while no eye, wave or bomb is active: the
			// first slow-shooting cannon outside column 1 is remembered and dragged toward column
			// 1 of its own row.
			for (int i=0; i<level.tower.cannons.Count; i++) {
				Cannon cannon = level.tower.cannons[i];
				if (cannon.state == CannonState.SLOW_SHOOTING && cannon.cell.col != 1) {
					level.state = GameState.HELP;
					reloadCannon = cannon;
					showHint(17);
					hintCloud.hide();

					// move arrow to #1 cell from cannon position
					Vector3 fromPos = towerCellPosToArrowLocal(reloadCannon.cell.pos);
					Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[reloadCannon.cell.row][1].pos);
					showHintMove(17, fromPos, toPos, 30);
					break;
				}
			}
		}
		// The hint ends when that cannon sits in column 1: its state is refreshed, the level
		// returns to GAME and the save flag keeps the hint from coming back.
		if (currentHint == 17 && state == (int)GameState.HELP && reloadCannon.cell.col == 1) {
			reloadCannon.updateState();
			hideHint();
			level.state = GameState.GAME;
			Saves.curSaves.helpReloadShows = true;
		}

		// update cannon hint
		if (showedInd.IndexOf(10) == -1 && !Saves.curSaves.helpUpgShows && level.levelManager.gameStarted &&
		    !level.isEyeActive && !level.isWaveActive && !level.isShowBomb) {
			// Upgrade hint 10 picks the first cannon that can upgrade and whose minimum next price
			// is affordable; a podval cannon starts at sub-step 1, any other at 2 and closes the
			// bottom menu. buyMenuShow stays false until an upgrade happens.
			for (int i=0; i<level.tower.cannons.Count; i++) {
				Cannon cannon = level.tower.cannons[i];
				if (cannon.nextUpgrMinPrice <= level.money && cannon.canNextUpgrade) {
					level.state = GameState.HELP;
					upgrCannon = cannon;
					showHint(10);
					hintCloud.hide();
					currentSubHint = cannon.isPodval ? 1 : 2;
					HintPanels.buyMenuShow = false;

					if (!cannon.isPodval) level.bottomMenu.hideAll();

					break;
				}
			}
		}

		// For a tower cannon the hand drags it to row 0, column 1, started once when sub-step 2
		// turns to 1, with moveFrom following the cannon; for a podval cannon the arrow appears
		// rotated 180 after 0.5 seconds and is pinned each frame to the first upgrade button.
		if (currentHint == 10 && state == (int)GameState.HELP) {
			if (!upgrCannon.isPodval) {
				moveFrom = towerCellPosToArrowLocal(upgrCannon.cell.pos);
				if (currentSubHint == 2) {
					currentSubHint = 1;			// next hint
					Vector3 fromPos = towerCellPosToArrowLocal(upgrCannon.cell.pos);			// cannon position
					Vector3 toPos = towerCellPosToArrowLocal(level.tower.cells[0][1].pos);	// #1 cell position
					showHintMove(10, fromPos, toPos, 30);
				}
			}
			else {
				if (currentSubHint == 1) {
					currentSubHint = 2;			// next hint
					showArrow(10, 0, 0, 180, 0.5f);
				}

				// disable sell button
				level.bottomMenuUpgr.btSell.state = BottomItemState.INACTIVE;
				StopAllCoroutines();
				setArrowPosToBuyBt(level.bottomMenuUpgr.btUpgrade1.transform);
			}

			// cannon upgraded -> hide hint
			for (int i=0; i<level.tower.cannons.Count; i++) {
				Cannon cannon = level.tower.cannons[i];
				// Any cannon with upgradeInd above 0 ends the hint, not only upgrCannon, and the
				// save records it.
				if (cannon.upgradeInd > 0) {
					level.state = GameState.GAME;
					Saves.curSaves.helpUpgShows = true;
					hideHint();
					HintPanels.buyMenuShow = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Each button handler removes itself from onClick, so it reacts to the first click only,
	/// closes the hint and returns the level to GAME; this one also starts the eye strike.
	/// </summary>
	private void btEyeClick(System.Object sender, EventArgs e) {
		Saves.curSaves.isEyeOpen = true;
		level.btEye.onClick -= btEyeClick;
		hideHint();
		level.state = GameState.GAME;
		level.tower.startEyeStrike();
	}

	private void btWaveClick(System.Object sender, EventArgs e) {
		Saves.curSaves.isWaveOpen = true;
		// Re-enables the eye button that the wave hint turned off.
		level.btEye.isActive = true;
		level.btWave.onClick -= btWaveClick;
		hideHint();
		level.state = GameState.GAME;
	}

	private void btBombClick(System.Object sender, EventArgs e) {
		// Restores the eye and wave buttons and the left button flag that the bomb hint switched
		// off, and clears addAirstrikeCount.
		Saves.curSaves.isBombOpen = true;
		showLeftBt = true;
		level.btBomb.onClick -= btBombClick;
		hideHint();
		level.state = GameState.GAME;
		level.addAirstrikeCount = false;
		level.btEye.isActive = true;
		level.btWave.isActive = true;
	}
	
	// -----------------------------------------------

	public void showHint(int ind, float delay) {
		// Records the id at once so the trigger checks in updateHints fail from now on, even
		// before the delayed coroutine runs.
		showedInd.Add(ind);
		StartCoroutine(showHintCourutine(ind, delay));
	}
	public void showHint(int ind) {
		// The one-argument form adds a window sound; the delayed form plays none.
		showHint(ind, 0);
		SoundManager.playWindow();
	}

	IEnumerator showHintCourutine(int ind, float delay) {
		// Setting -1 blocks every currentHint check until the delay ends; the coroutine then makes
		// ind current and sets the panel state to HELP.
		currentHint = -1;	// disable old hint
		yield return new WaitForSeconds(delay);

		showedInd.Add(ind);
		state = (int)GameState.HELP;
		currentHint = ind;

		// xml parse
		XMLParser parser = new XMLParser();
		// The asset is parsed on every call. Items match on the id attribute; a match sets the
		// panel's local x and y and the localisation key. With no match, position and text stay
		// from the last hint; with several, the last wins. A non-integer id, x or y makes
		// int.Parse throw, ending the coroutine before the show animation.
		XMLNode node = parser.Parse(xmlHelp.text);
		
		XMLNode helpXml = node.GetNodeList("help")[0] as XMLNode;
		XMLNodeList helpItems = helpXml.GetNodeList("item");

		for (int i = 0; i < helpItems.Count; i++) {
			XMLNode helpItem = helpItems[i] as XMLNode;
			int id = int.Parse(helpItem.GetValue("@id"));

			if (id == ind) {
				float x = int.Parse(helpItem.GetValue("@x"));
				float y = int.Parse(helpItem.GetValue("@y"));
				string text = (helpItem.GetNodeList("text")[0] as XMLNode)["_text"].ToString();
				
				// hide hint cloud
				if (hintCloud != null) Utilites.setLocalPosY(hintCloud.transform, 3000);

				transform.localPosition = new Vector3(x, y, transform.localPosition.z);

				txtText.GetComponent<UILocalize>().SetKey(text);
			}
		}

		// animation
		animation.Play("anim help show");
		GetComponent<AlphaController>().show(0.4f);
	}
	
	/// <summary>
	/// Closes whatever hint is current: hides panel and cloud, parks the arrow at local y 3000,
	/// records currentHint in showedIndHide and stops every coroutine here, including the hand drag
	/// and any pending showHint. The sound plays only if the panel is not already parked at y 3000
	/// by onHide.
	/// </summary>
	public void hideHint() {
		// animation
		animation.Play("anim help hide");
		GetComponent<AlphaController>().hide(0.5f);

		state = (int)GameState.GAME;
		currentSubHint = 0;

		if (hintCloud != null) hintCloud.hide();
		if (arrow != null) Utilites.setLocalPosY(arrow, 3000);

		showedIndHide.Add(currentHint);

		StopAllCoroutines();

		if (transform.localPosition.y != 3000) SoundManager.playWindow();
	}
	public void onHide() {
		// Parks the panel at local y 3000, the position hideHint checks to skip its sound.
		Utilites.setLocalPosY(transform, 3000);
	}


	// arrow function
	public void showArrow(int ind, float arrX, float arrY, float arrAng = 0, float delay = 0) {
		// Records the placement index, sets phase 1 and hides the hand, then tweens the sprite to
		// opaque over 0.3 seconds after the delay; position and angle are set at once, before the
		// fade starts.
		arrowIndex = ind;
		arrowState = 1;
		if (handInside != null) handInside.gameObject.SetActive(false);

		// Killing the running tween first keeps a half-done hide from finishing over this show and
		// setting the phase back to 0.
		HOTween.Kill(arrowInside);
		HOTween.To(arrowInside, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Delay(delay).OnComplete(onShow).OnStart(onStartShow));

		startX = arrX;
		startY = arrY;
		startAng = arrAng;
		
		setArrPos(startX, startY, startAng);
	}
	private void onStartShow() {
		arrowInside.gameObject.SetActive(true);
	}
	private void onShow() {
		arrowState = 2;
	}
	
	public void hideArrow() {
		// Fades the sprite to transparent; it is deactivated and the phase set to 0 only when this
		// tween completes.
		arrowState = 3;
		HOTween.Kill(arrowInside);
		HOTween.To(arrowInside, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).OnComplete(onArrowHide));
	}
	private void onArrowHide() {
		arrowState = 0;
		arrowInside.gameObject.SetActive(false);
	}
	
	private void setArrPos(float arrX, float arrY, float arrAng) {
		// Position is set in the parent's local space, but the angle as world euler angles.
		arrow.transform.localPosition = new Vector3(arrX, arrY, arrow.transform.localPosition.z);
		arrow.transform.eulerAngles = new Vector3(0, 0, arrAng);
	}
	
	private void setArrowPosToBuyBt(Transform buyBt) {
		// Moves the arrow only while fading in or shown; the point 20 above the button is
		// converted into the arrow parent's space and the arrow turned -180.
		if (arrowState == 1 || arrowState == 2) {
			Vector3 pos = buyBt.position;
			pos.y += 20;
			pos = arrow.parent.InverseTransformPoint(pos);
			setArrPos(pos.x, pos.y, -180);
		}
	}

	/// <summary>
	/// Offsets a cell position by half a cannon width right and half a height down, shifts it by
	/// the tower's local position and keeps the arrow's z; e.g. a cell at (100, -40) with the tower
	/// at (10, 20) gives (110 + WIDTH/2, -20 - HEIGHT/2).
	/// </summary>
	private Vector3 towerCellPosToArrowLocal(Vector3 p) {
		Vector3 tmp = new Vector3(p.x, p.y, p.z);
		tmp.x += Cannon.WIDTH/2;
		tmp.y -= Cannon.HEIGHT/2;
		tmp += level.tower.transform.localPosition;
		tmp.z = arrow.localPosition.z;
		return tmp;
	}

	/// <summary>
	/// Starts a drag hint without the text panel coroutine: the hint becomes current at once, the
	/// hand is shown and the arrow sprite faded out before the loop starts.
	/// </summary>
	private void showHintMove(int ind) {
		showedInd.Add(ind);
		state = (int)GameState.HELP;
		currentHint = ind;
		handInside.gameObject.SetActive(true);
		hideArrow();
		StartCoroutine(moveHintCourutine());
	}
	private void showHintMove(int ind, Vector3 vFrom, Vector3 vTo, float ang) {
		moveFrom = vFrom;
		moveTo = vTo;
		arrow.transform.eulerAngles = new Vector3(0, 0, ang);
		showHintMove(ind);
	}
	/// <summary>
	/// One drag cycle: jump to moveFrom, play hand down, wait 0.5 seconds, step 3 units toward
	/// moveTo every 0.02 seconds, then hand up, wait 0.5 and return 12 units per step. At the start
	/// it launches a fresh copy and ends, so it repeats until StopAllCoroutines; e.g. a 150 unit
	/// drag takes 50 steps out and 13 back.
	/// </summary>
	IEnumerator moveHintCourutine() {
		bool moving = true;

		arrow.transform.localPosition = moveFrom;
		handInside.animation.Play("anim hand down");
		yield return new WaitForSeconds(0.5f);

		while (moving) {
			Vector3 p = Vector3.MoveTowards(arrow.transform.localPosition, moveTo, 3);
			arrow.transform.localPosition = p;

			yield return new WaitForSeconds(0.02f);

			// Arrival needs x and y within 0.3; z is ignored.
			if (Mathf.Abs(p.x - moveTo.x) < 0.3f && Mathf.Abs(p.y - moveTo.y) < 0.3f) {
				handInside.animation.Play("anim hand up");
				yield return new WaitForSeconds(0.5f);

				while (moving) {
					Vector3 p1 = Vector3.MoveTowards(arrow.transform.localPosition, moveFrom, 12);
					arrow.transform.localPosition = p1;

					yield return new WaitForSeconds(0.02f);
					if (Mathf.Abs(p1.x - moveFrom.x) < 0.3f && Mathf.Abs(p1.y - moveFrom.y) < 0.3f) {
						StartCoroutine(moveHintCourutine());
						moving = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the new-enemy panel the first time each enemy type is created, tracked per save by the
	/// type's name; BOSS1 is skipped and the laser is hidden first.
	/// </summary>
	public void enemyCreated(EnemyType et) {
		if (et == EnemyType.BOSS1) return;

		int index = (int) et;
		if (index > - 1 && !Saves.curSaves.getEnemyIsShow(et.ToString())) {
			level.hideLaser();
			Saves.curSaves.setEnemyIsShow(et.ToString(), true);
			level.panelNewEnemy.show(et, level);
		}
	}
}
