/*
 * Drives a defence tower's grid of cannon slots and its animated features. The grid is rows by
 * three columns; row 0 has only the podval slot in the middle column, and the tower grows upward
 * one floor at a time as cannons are added. Update runs every frame and, while the level is in
 * GAME state, moves dragged cannons, refreshes the buy arrow and plays idle smoke and gear
 * animations. It also steps an eye weapon through its states, from charging to opening, firing a
 * laser, closing and back to charging, and breaks floor sprites to match lost health. initialize
 * must run before Update does any work, since level stays null until then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Floor, cell and cannon state is kept in fields that are shared across methods. floorsCount sets
/// how many grid rows are live (rows 0..floorsCount), and cannons holds every placed cannon for
/// lookup by row and column.
/// </summary>
public class Tower : MonoBehaviour
{
	/// <summary>
	/// floorsCount is compared against this upper bound in growUp; the floors array has this many
	/// entries.
	/// </summary>
	public const int TOTAL_FLOORS=5;
	/// <summary>
	/// Left edge of the grid: a cell's x is X_OFFSET + col * Cannon.WIDTH, so column 0 sits at -135
	/// and column 2 at -135 + 2 * WIDTH.
	/// </summary>
	public const float X_OFFSET=-135;
	public const float Y_OFFSET=0;
	/// <summary>
	/// Six rows cover the podval row 0 plus up to TOTAL_FLOORS floors, so setUpCells can index
	/// cells[floorsCount] when floorsCount is 5.
	/// </summary>
	public const int ROW_COUNT=6;
	public const int COL_COUNT=3;
	
	
	
	public GameObject cornerLeftGlow;
	public GameObject cornerRightGlow;
	public GameObject healthGlow;
	public GameObject podvalLightStatic;
	public GameObject podvalLight;
	public ParticleSystem particlesPodval;
	public ParticleSystem particlesDestr;

	public Transform arrow_minute;
	public Transform arrow_hours;
	public Transform arrow_second;

	public Antenna antenna;

	public MovieClip eyeLensEff;
	public MovieClip eyeLensEffMoln;

	public Transform eyeEyeParent;
	public Transform eyeEye;
	public Transform eyeMG;
	public exSprite eyeRay;
	public exSprite eyeBzz;
	public exSprite eyeIskr;
	public exSprite eyeTarget;
	public exSprite eyeProgress;
    public Vector3 eyeTargetDeafultPos;
    public AlphaController eyeLaserMoveHint;
    private Level level;
	/// <summary>
	/// Segment 0 drives the eye animation; every other segment is forced onto segment 0's current
	/// frame.
	/// </summary>
	public MovieClip[] eyeSegments = new MovieClip[10];
	/// <summary>
	/// Holds EyeState.NOT_ACTIVE while charging and EyeState.DOWN once charged. It holds 1 while
	/// the lids open, 2 while the laser can fire and 3 while the lids close.
	/// </summary>
	public int eyeState;
	private float eyeAddCounter=0;
	private float eyeActiveCounter=0;
	
	public AnimHelper tube1;
	public AnimHelper tube2;
	public AnimHelper tube3;
	public AnimHelper tube4;
	public AnimHelper tube5;

	public Transform headGear;
	public Transform floorGear;
	private float headGearTime=0;
	private float floorGearTime=0;
	
	private int headGearCounter=0;
	private int floorGearCounter=0;

	/// <summary>
	/// Indexed cells[row][col]; initialize builds ROW_COUNT lists of COL_COUNT cells each.
	/// </summary>
	public List<List<Cell>> cells=new List<List<Cell>>();
	public List<Cannon> cannons=new List<Cannon>();
	public int floorsCount=2;
	
	/// <summary>
	/// Interval for updateAnimation's random smoke puff, re-rolled to 2000–3000 after each puff.
	/// </summary>
	private int smokeTime=2000;
	
	/// <summary>
	/// The eye becomes ready once eyeAddCounter reaches this value; eyeActiveTime bounds how long
	/// state 2 lasts. Both are in the units Level.deltaTime adds.
	/// </summary>
	private float eyeAddTime=60000;
	private float eyeActiveTime=8000;
	
	public bool isAnimating=false;
	
	public Cannon dragBlock;
	private Cannon rCannon;
	
	/// <summary>
	/// Set by startEyeStrike when the upgrade menu was open, so the menu for the cannon at (0,1) is
	/// reopened after the eye closes.
	/// </summary>
	private bool restoreUpgrades=false;
	private Cannon upgrCannon;
	private int upgrInd;
	
	/// <summary>
	/// Number of ricochet effects alive right now; addEffectRicoshet stops at 4, and
	/// onRicoshetRemove gives a slot back.
	/// </summary>
	private int ricoshetCount=0;
	
	/// <summary>
	/// While 1, growUp returns at once; animPolki sets it back to 0 when the head tween ends.
	/// </summary>
	public int state=0;//0-default, 1-animate grow up
	public Transform lift;
	public Transform[] floors=new Transform[TOTAL_FLOORS];
	public GameObject head;
	public GameObject basement;
	private Transform curFloorGrow;
	/// <summary>
	/// One flag per tube; tubeSmoke maps a tube's name to an index here, and reset clears all five.
	/// </summary>
	private bool[] clearedTubes=new bool[]{false,false,false,false,false};
	public exButton btArrowUp;
	/// <summary>
	/// Starts at construction time so updateClock can detect an hour change between frames.
	/// </summary>
	private System.DateTime prevDate=System.DateTime.Now;
	public GameObject instPathCircle;
	public GameObject instPathAng;
	public GameObject instPathAng2;
	public GameObject instPathHor;
	public GameObject instPathHorHalf;
	public GameObject instPathVert;
	public GameObject instPathVertHalf;
	public GameObject instCannon;
	
	public TowerCannonPath cannonPath;
	/// <summary>
	/// Cell where the current drag began; it is passed to cannonPath as the path start on every
	/// frame of the drag.
	/// </summary>
	private int downRow;
	private int downCol;
	public float offsetY=0;
	public float offsetX=X_OFFSET;
	
	private Cannon cannonToMove;
	
	private float currentTime;
	private float lastClickTime;
	private float clickTime=0.2f;
	private bool zoomed=false;
	private int lastTouchCount=0;
	private float deafultDist;
	private float minScale=1f;
	private float maxScale=1.4f;
	/// <summary>
	/// 1 while a zoom-in tween runs, -1 while a zoom-out runs, 0 when idle; it blocks repeated zoom
	/// calls until resetScaleState fires.
	/// </summary>
	private int scaleState=0;
	
	
	/// <summary>
	/// Opens the eye and fades in the lens sprite and its first child over 0.5 s each. It then
	/// fires three addElectroWave pulses 0.5 s apart. Pulses are counted only while the level is in
	/// GAME state; otherwise the loop waits in 1 s steps, so pausing delays the waves without
	/// skipping any. isWaveActive stays true until 2 s after closeEye starts.
	/// </summary>
	public IEnumerator startElectroWave()
	{
		level.isWaveActive=true;
		StartCoroutine(openEye(null));
		yield return new WaitForSeconds(0.5f);
		
		exSprite effSp=eyeLensEffMoln.getSp();
		effSp.color=new Color(effSp.color.r,effSp.color.g,effSp.color.b,0);
		eyeLensEffMoln.gameObject.SetActive(true);
		StartCoroutine(Utilites.showSprite(effSp,0.5f,null));
		
		effSp=eyeLensEffMoln.transform.GetChild(0).GetComponent<exSprite>();
		effSp.color=new Color(effSp.color.r,effSp.color.g,effSp.color.b,0);
		StartCoroutine(Utilites.showSprite(effSp,0.5f,null));
		eyeLensEffMoln.transform.GetChild(0).gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		
		int count=3;
		while(count>0)
		{
			if(level.state!=GameState.GAME)
			{
				yield return new WaitForSeconds(1f);
			}
			else
			{
				count--;
				StartCoroutine(addElectroWave());
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		// effSp still points at the child sprite from the earlier reassignment, so the child fades
		// first, then the lens sprite itself.
		StartCoroutine(Utilites.hideSprite(effSp,0.5f,null));
		effSp=eyeLensEffMoln.getSp();
		StartCoroutine(Utilites.hideSprite(effSp,0.5f,null));
		yield return new WaitForSeconds(0.5f);
		
		eyeLensEffMoln.gameObject.SetActive(false);
		eyeLensEffMoln.transform.GetChild(0).gameObject.SetActive(false);
		StartCoroutine(closeEye());
		yield return new WaitForSeconds(2f);
		level.isWaveActive=false;
	}
	
	/// <summary>
	/// Spawns one wave on each side, then pulses the lens scale up by 0.12 every 0.02 s until it
	/// reaches 1. It then scales back down until it drops to 0.4 or less. For example, a start of
	/// 0.4 takes about five steps up and five steps down.
	/// </summary>
	private IEnumerator addElectroWave()
	{
		SoundManager.playElectroWave();
		
		BulletElectrowave leftWave=new BulletElectrowave();
		leftWave.side="left";
		leftWave.initialize(level,null,null,new Vector3(-50,0,0),0,false);
		
		BulletElectrowave rightWave=new BulletElectrowave();
		rightWave.side="right";
		rightWave.initialize(level,null,null,new Vector3(50,0,0),0,false);
		
		exSprite sp=eyeLensEffMoln.GetComponent<exSprite>();
		float sc=sp.scale.x;
		float d=0.12f;
		while(sc<1f)
		{
			sc+=d;
			sp.scale=new Vector2(sc,sc);
			yield return new WaitForSeconds(0.02f);
		}
		while(sc>0.4f)
		{
			sc-=d;
			sp.scale=new Vector2(sc,sc);
			yield return new WaitForSeconds(0.02f);
		}
	}
	
	/// <summary>
	/// Builds the cell grid once, with positions taken from the constants. It then wires tube,
	/// gear, buy-arrow and swipe handlers, and adds the path helper component. The gear counters
	/// start at random 3000–5000 and 5000–8000 so the two gears do not first turn together.
	/// </summary>
	public void initialize(Level level)
	{
        headGearCounter = UnityEngine.Random.Range(3000, 5000);
        floorGearCounter = UnityEngine.Random.Range(5000, 8000);
		this.level=level;
        offsetX = X_OFFSET;
        offsetY = 0;
        for (int row = 0; row < ROW_COUNT; row++)
		{
			List<Cell> list=new List<Cell>();
			cells.Add(list);
			for (int col = 0; col < COL_COUNT; col++)
			{
				Cell cell=new Cell();
                cell.pos.x = X_OFFSET + col * Cannon.WIDTH;
                cell.pos.y = Y_OFFSET + row * Cannon.HEIGHT;
				cell.row=row;
				cell.col=col;
				list.Add(cell);
			}
		}
		// Connections depend on floorsCount, so they are set only after every row exists.
		setUpCells();
		eyeAddCounter=0;
		initializeTrubes();
		
		cannonPath=gameObject.AddComponent<TowerCannonPath>();
		cannonPath.initialize(this);
		
		// Duration 0 passes to hideLift, so the lift starts lowered and no lift sound plays.
		hideLift(0f);
		
		btArrowUp.onClick+=showBuyMenu;
		level.GetComponent<SwipeDrag>().onSwipe+=HandleonSwipe;
        // Saved once; updateEye later overwrites only its x, and showLaserHint places the hint
        // relative to it.
        eyeTargetDeafultPos = eyeTarget.transform.localPosition;
        eyeLaserMoveHint.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Swipes count only while the buy arrow is visible and the buy menu hint flag is set. The
	/// touch is converted into scaleContainer-local space, then checked near the bottom center (|x|
	/// &lt; 65). An up swipe below y -220 opens the bottom menu, and a down swipe below y -150
	/// hides it.
	/// </summary>
	private void HandleonSwipe (string swipeType, TouchInfo touchInfo)
	{
		if(level.state!=GameState.GAME && level.state!=GameState.HELP)return;
		if(btArrowUp.gameObject.activeSelf && HintPanels.buyMenuShow)
		{
			Vector3 touchPos=level.camera.ScreenToWorldPoint(touchInfo.touchPosition);
			touchPos=level.scaleContainer.InverseTransformPoint(touchPos);
			if(swipeType=="up" && Mathf.Abs(touchPos.x)<65 &&  touchPos.y<-220)
			{
				level.bottomMenu.showForce();
				
			}
			if(swipeType=="down" && Mathf.Abs(touchPos.x)<65 &&  touchPos.y<-150)
			{
				level.bottomMenu.hideAll();
			}
		}
	}
	
	private void initializeTrubes()
	{
		tube1.GetComponent<MouseInteractive>().onClick+=tubeSmoke;
		tube2.GetComponent<MouseInteractive>().onClick+=tubeSmoke;
		tube3.GetComponent<MouseInteractive>().onClick+=tubeSmoke;
		tube4.GetComponent<MouseInteractive>().onClick+=tubeSmoke;
		tube5.GetComponent<MouseInteractive>().onClick+=tubeSmoke;
		
		headGear.GetComponent<MouseInteractive>().onClick+=addHeadGearTime;
		floorGear.GetComponent<MouseInteractive>().onClick+=addFloorGearTime;
	}
	
	/// <summary>
	/// Extra spin time builds up per click but is only added while below 5000, so the total stays
	/// under about 7000.
	/// </summary>
	private void addHeadGearTime(object sender, EventArgs e)
	{
		if(headGearTime<5000)
		{
			headGearTime+=Utilites.randomNumber(1000,2000);
		}
	}
	
	private void addFloorGearTime(object sender, EventArgs e)
	{
		if(floorGearTime<5000)
		{
			floorGearTime+=Utilites.randomNumber(1000,2000);
		}
	}
	
	/// <summary>
	/// Each click queues another smoke puff, up to 3 pending. The index comes from the tube's name
	/// after its first two characters minus one, so names must end in 1–5. The first click on a
	/// tube adds extra smoke and marks it cleared. The achievement flag becomes true once all five
	/// are cleared.
	/// </summary>
	private void tubeSmoke(object sender, EventArgs e)
	{
		AnimHelper ah=((MouseInteractive)sender).GetComponent<AnimHelper>();
		
		if(ah.animCount<3)
		{
			ah.animCount++;
		}
		int id=int.Parse(ah.name.Substring(2))-1;
		if(!clearedTubes[id])
		{
			ah.addSmoke();
			clearedTubes[id]=true;
			bool isFull=true;
			for (int a = 0; a < clearedTubes.Length; a++) 
			{
				isFull=isFull && clearedTubes[a];
			}
			Achivements.clearAllPipes=isFull;
		}
	}
	
	/// <summary>
	/// Returns the tower to its starting look: eye closed and charging from zero, two floors, menus
	/// and lift hidden, every cannon removed and tubes uncleared.
	/// </summary>
	public void reset()
	{
		hideLaser();
		healthGlow.SetActive(false);
		cornerLeftGlow.SetActive(false);
		cornerRightGlow.SetActive(false);
		
        eyeLensEff.gameObject.SetActive(false);
        eyeEye.gameObject.SetActive(false);
        eyeMG.gameObject.SetActive(false);
        eyeLensEffMoln.gameObject.SetActive(false);
        eyeLensEffMoln.transform.GetChild(0).gameObject.SetActive(false);
        eyeProgress.gameObject.SetActive(false);

        for (int a = 0; a < eyeSegments.Length; a++)
        {
            eyeSegments[a].gotoAndStop(1);
        }
		eyeAddCounter=0;
		eyeState=EyeState.NOT_ACTIVE;
		
		setFloorsCount(2);
		
		level.bottomMenu.hideAll();
		level.bottomMenuUpgr.hideAll();

        hideLift(0);

		// Iterates backward because removeCannon takes each cannon out of the list being walked.
		for (int a = cannons.Count-1; a >= 0; a--) 
		{
			removeCannon(cannons[a]);
		}
		
		for (int a = 0; a < clearedTubes.Length; a++) 
		{
			clearedTubes[a]=false;
		}
	}
	
	public int cannonsCount()
	{
		return cannons.Count;
	}
	
	/// <summary>
	/// Sets the floor count directly, with no animation. The head moves to (v - 2) * Cannon.HEIGHT,
	/// so with 2 floors it sits at 0 and with 4 at 2 * HEIGHT. Floors below v are shown with every
	/// part and their damage frame reset to 1. The rest are hidden and also reset, which keeps
	/// updateDistruction's sum from counting damage on hidden floors.
	/// </summary>
	public void setFloorsCount(int v)
	{
		floorsCount=v;
		
		Vector3 pos=head.transform.localPosition;
		pos.y = (floorsCount-2) *Cannon.HEIGHT;
		head.transform.localPosition=pos;
		
		setUpCells();
		for (int a = 0; a < floors.Length; a++) 
		{
			if(a<floorsCount)
			{
				Transform floor=floors[a];
				floor.gameObject.SetActive(true);
				Transform mid=floor.FindChild("mid");
				mid.gameObject.SetActive(true);
				mid.GetComponent<MovieClip>().initialize();
				mid.GetComponent<MovieClip>().gotoAndStop(1);
				floor.FindChild("polka gear left").gameObject.SetActive(true);
				floor.FindChild("polka gear right").gameObject.SetActive(true);
				floor.FindChild("polka left").gameObject.SetActive(true);
				floor.FindChild("polka right").gameObject.SetActive(true);
			}
			else
			{
				floors[a].gameObject.SetActive(false);
				floors[a].FindChild("mid").GetComponent<MovieClip>().gotoAndStop(1);
			}
		}
	}
	
	/// <summary>
	/// Opens the buy buttons only when the podval cell (0,1) is free, since new cannons are placed
	/// there.
	/// </summary>
	private void showBuyMenu(System.Object sender, System.EventArgs e)
	{
		if(level.state!=GameState.GAME && level.state!=GameState.HELP)return;
		if(cells[0][1].state==Cell.STATE_FREE)
		{
			level.bottomMenu.showBuyButtons();
		}
	}
	
	/// <summary>
	/// Adds one floor with an animation, unless one is already in progress. The floor count is
	/// capped by TOTAL_FLOORS and the level's max floors, and force skips both caps. The new
	/// floor's shelves and damage parts stay hidden. The head tweens up over 1.5 s, and animPolki
	/// then shows the shelves and clears state. Each tube gets two extra puffs and both gears spin
	/// during the rise.
	/// </summary>
	public void growUp(bool force)
	{
		if(state==1)return;
		if((floorsCount<TOTAL_FLOORS && floorsCount<level.levelManager.maxFloorsCount) || force)
		{
			state=1;
			floorsCount++;
			setUpCells();
			
			tube1.animCount+=2;
			tube2.animCount+=2;
			tube3.animCount+=2;
			tube4.animCount+=2;
			tube5.animCount+=2;
			
			headGearTime=Utilites.randomNumber(1500,2000);
			floorGearTime=Utilites.randomNumber(1500,2000);
			headGearCounter+=2000;
			floorGearCounter+=2000;
			
			curFloorGrow=floors[floorsCount-1];
			curFloorGrow.gameObject.SetActive(true);
			foreach (Transform child in curFloorGrow.transform) {
				if(child.name!="polka left" && child.name!="polka right" && child.name.IndexOf("destr")==-1)
				{
					child.gameObject.SetActive(true);
				}
			}
			
			Vector3 pos=head.transform.localPosition;
			pos.y = (floorsCount-2) *Cannon.HEIGHT;
			HOTween.To(head.transform,1.5f,new TweenParms().Prop("localPosition",pos).OnComplete(animPolki));
			
			level.shake(2,2200);
			SoundManager.playTowerUp();
		}
	}

    /// <summary>
    /// Row 0 side cells get no inward link and the row-0 middle only links up. This is why cannons
    /// reach side columns only through floors 1 and above. The top live row's middle cell does not
    /// link up, so paths cannot leave the built part of the tower.
    /// </summary>
    private void setUpCells()
    {
        for (int a = 0; a <= floorsCount; a++)
        {
            cells[a][0].connectRight = a > 0;//left side
            cells[a][2].connectLeft = a > 0;//right side
            //middle side:
            cells[a][1].connectUp = a < floorsCount;
            cells[a][1].connectRight = a > 0;
            cells[a][1].connectDown = a > 0;
            cells[a][1].connectLeft = a > 0;
        }
    }
	
	/// <summary>
	/// Registers the cannon, marks its cell busy and places it at the cell's grid position at z -4.
	/// Placing on the podval slot (0,1) does three things. The cannon starts one HEIGHT lower and
	/// tweens up into the slot in 0.7 s, then opens the upgrade menu through showUpgrade. The lift
	/// rises and the buy arrow hides. A floor is added once cannons reach twice the floor count,
	/// for example the 4th cannon with 2 floors.
	/// </summary>
	public void addCannon(int row, int col, Cannon cannon)
	{
		if(cannon is CannonMachineGun)
		{
			Achivements.machBuyed=true;
		}
		if(cannon is CannonHeavyGun)
		{
			Achivements.heavyBuyed=true;
		}
		if(cannon is CannonSawGun)
		{
			Achivements.sawsBuyed=true;
		}
		if(cannon is CannonElectroGun)
		{
			Achivements.lightBuyed=true;
		}
		
		cannons.Add(cannon);
		cannon.transform.parent=gameObject.transform;
		cannon.transform.localScale=new Vector3(1f,1f,1f);
		cannon.cell=cells[row][col];
		cannon.cell.state=Cell.STATE_BUSY;
		
		Vector3 pos=cannon.transform.localPosition;
        pos.x = offsetX + col * Cannon.WIDTH;
        pos.y = offsetY + row * Cannon.HEIGHT;
		pos.z=-4;
		cannon.transform.localPosition=pos;
		
		cannon.initialize(level);
		cannon.Update();
		cannon.row=row;
		cannon.col=col;
		if(row==0 && col==1)//если ставим на подвал
		{
			addPar();
			showLift(0.7f,false,true);
			btArrowUp.gameObject.SetActive(false);
			
			// The cannon is drawn one row lower at once, then pos is restored so the tween below
			// moves it back up to its cell.
			pos.y-=Cannon.HEIGHT;
			cannon.transform.localPosition=pos;
			pos.y+=Cannon.HEIGHT;
			
			if(cannons.Count>=floorsCount*2)
			{
				growUp(false);
			}
			upgrCannon=cannon;
			upgrCannon.isPodval=true;
			HOTween.To(cannon.transform,0.7f,new TweenParms().Prop("localPosition",pos).OnComplete(showUpgrade));
			podvalLight.gameObject.SetActive(true);
			podvalLight.animation.Play();
			HOTween.To(podvalLightStatic.GetComponent<exSprite>(),0.5f,"color",new Color(1,1,1,0.5f));
			SoundManager.playSteam();
		}
		
		// Checked after the podval branch too, so reaching the cannon limit keeps the arrow
		// hidden.
		if(cannons.Count>=level.levelManager.maxCannonsCount)
		{
			btArrowUp.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Frees the cannon's cell right away. A podval cannon sinks one HEIGHT over 1.2 s with lift,
	/// steam and light effects, and is disposed when that tween completes. Any other cannon is
	/// disposed at once. The buy arrow comes back whenever the count drops below the level's limit.
	/// </summary>
	public void removeCannon(Cannon c)
	{
		cannons.Remove(c);
		c.cell.state=Cell.STATE_FREE;
		if(c.isPodval)
		{
			c.isPodval=false;
			Vector3 pos=c.transform.localPosition;
			pos.y-=Cannon.HEIGHT;
			HOTween.To(c.transform,1.2f,new TweenParms().Prop("localPosition",pos).OnComplete(c.dispose));
			hideLift(1.2f);
			
			addPar();
			podvalLight.gameObject.SetActive(true);
			podvalLight.animation.Play();
			
			SoundManager.playSteam();
			SoundManager.playBuy();
			
			HOTween.To(podvalLightStatic.GetComponent<exSprite>(),0.5f,"color",new Color(1,1,1,0f));
		}
		else
		{
			c.dispose();
		}
		if(cannons.Count<level.levelManager.maxCannonsCount)
		{
			btArrowUp.gameObject.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Matches on the cannon's cell row and column, not on the cannon's own row and col fields, and
	/// returns the first match or null.
	/// </summary>
	private Cannon getCannonByCell(int row, int col)
	{
		for (int a = 0; a < cannons.Count; a++) 
		{
			Cannon c=cannons[a];
			if(c.cell.col==col && c.cell.row==row)
			{
				return c;
			}
		}
		return null;
	}
	
	public Cannon getPodvalCannon()
	{
		for (int a = 0; a < cannons.Count; a++) 
		{
			if(cannons[a].isPodval)
			{
				return cannons[a];
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Does nothing before initialize. The clock, podval light cleanup and low-health glows always
	/// run. The health glow starts below 25 % health; the corner glows start below 10 % and only
	/// outside challenges. These glows stay on until reset. Zoom and double tap work only on
	/// phones. Dragging works in HELP and GAME, while the buy arrow, idle animation, eye and damage
	/// update only in GAME.
	/// </summary>
	public void Update()
	{
		if(level==null)return;
		
		updateClock();
		
		if(podvalLight.activeSelf && !podvalLight.animation.isPlaying)
		{
			podvalLight.SetActive(false);
		}
		
		if(!healthGlow.activeSelf && level.health/Level.maxHealth<0.25f)
		{
			healthGlow.SetActive(true);
			healthGlow.animation.Play();
		}
		
		if(!cornerLeftGlow.activeSelf && level.health/Level.maxHealth<0.1f)
		{
			if(!level.levelManager.isChallenge)
			{
				cornerLeftGlow.SetActive(true);
				cornerLeftGlow.animation.Play();
				cornerRightGlow.SetActive(true);
				cornerRightGlow.animation.Play();
			}
		}
		
		
		if(Utilites.isPhone)
		{
			if(level.state==GameState.HELP || level.state==GameState.GAME)
			{
				updateDoubleTap();
				updateZoom();
			}
		}
		
		
		
		if(level.state==GameState.HELP)
		{
			updateCannonsMove();
		}
		if(level.state!=GameState.GAME)return;
		
		updateCannonsMove();
		
		
		// The arrow looks enabled when money covers at least one cannon type that is allowed; in a
		// challenge, each type must also be allowed by its challenge setting.
		if(HintPanels.buyMenuShow)
		{
			if(
				(level.money>=CannonMachineGun.price && (!Level.isChallenge || LevelChallengeSettings.machinegun)) ||
				(level.money>=CannonHeavyGun.price && (!Level.isChallenge || LevelChallengeSettings.heavygun)) ||
				(level.money>=CannonElectroGun.price && (!Level.isChallenge || LevelChallengeSettings.lightning)) ||
				(level.money>=CannonSawGun.price && (!Level.isChallenge || LevelChallengeSettings.saws)) 
				)
			{
				enableArrow();
			}
			else
			{
				disableArrow();
			} 
		}
		else
		{
			disableArrow();
		}
		
		updateAnimation();
		updateEye();
		updateDistruction();
	}
	
	public void enableArrow()
	{
		// The textures are written only when they differ, so calling this every frame does not
		// reassign them.
		if(btArrowUp.normalTexture!="btn_keller0001_small")
		{
			btArrowUp.normalTexture="btn_keller0001_small";
			btArrowUp.overTexture="btn_keller0001_smallOver";
		}
	}
	
	public void disableArrow()
	{
		if(btArrowUp.normalTexture!="btn_keller0003_small")
		{
			btArrowUp.normalTexture="btn_keller0003_small";
			btArrowUp.overTexture="btn_keller0003_smallOver";
		}
	}
	
	/// <summary>
	/// Keeps visible damage in step with health. Each live floor has 5 damage frames, so total is
	/// floorsCount * 5, and current sums every floor's frame minus 1. For example, with 2 floors
	/// and 3 frames of damage, q = 0.7. At 50 % health one more step is added each frame until
	/// current reaches 5 and q no longer exceeds 0.5. Damage only ever grows here; setFloorsCount
	/// rewinds it.
	/// </summary>
	private void updateDistruction()
	{
		int total=floorsCount*5;
		int current=0;
		for (int a = 0; a < floors.Length; a++) 
		{
			current+=floors[a].FindChild("mid").GetComponent<MovieClip>().currentFrame-1;
		}
		
		float q=1-(float)current/(float)total; // от 1 до 0, чем меньше башня разрушена, тем ближе к 1
        float v = level.health/Level.maxHealth;
		
		if(q>v)
		{
			// Starts from a random floor, and the loop moves to any floor with a lower frame. The
			// random pick is kept only when no live floor is less damaged.
			int ind=Utilites.randomInt(0,floorsCount-1);
			//найти наименьшую развалину
			for (int a = 0; a < floorsCount; a++) 
			{
				if(floors[a].FindChild("mid").GetComponent<MovieClip>().currentFrame<floors[ind].FindChild("mid").GetComponent<MovieClip>().currentFrame)
				{
					ind=a;
				}
			}
			
			MovieClip firstDestr=floors[ind].FindChild("mid").GetComponent<MovieClip>();
			
			firstDestr.gotoAndStop(firstDestr.currentFrame+1);
			
			// After the frame advances, the child named destr plus (new frame - 1) marks where the
			// debris and particles appear.
			Transform part=floors[ind].FindChild("destr"+(firstDestr.currentFrame-1));
			
			GameObject ric=level.InstantiateObject(level.rastFactory.instRicoshet4);
			ric.transform.parent=part.parent;
			Vector3 pos=part.transform.localPosition;
			pos.z--;
			ric.transform.localPosition=pos;
			
			ric.AddComponent<AutoRemoveObject>();
			
			GameObject go=Instantiate(particlesDestr.gameObject) as GameObject;
			go.transform.parent=part.parent;
			go.transform.localPosition=part.localPosition;
			go.GetComponent<ParticleSystem>().Play();
			GameObject.Destroy(go,3f);
			
			level.shake(2f,200);
			SoundManager.playTowerDestruction();
		}
	}
	
	/// <summary>
	/// Only in GAME state. Fades the eye in over 0.8 s, fills the progress bar and starts opening
	/// the lids. It hides both menus, remembering whether the upgrade menu was open.
	/// </summary>
	public void startEyeStrike()
	{
		if(level.state==GameState.GAME)
		{
			eyeState=1;
			eyeEye.gameObject.SetActive(true);
			eyeEye.GetComponent<exSprite>().color=new Color(1,1,1,0);
			HOTween.To(eyeEye.GetComponent<exSprite>(),0.8f,"color",new Color(1,1,1,1));
			eyeMG.gameObject.SetActive(true);
			eyeProgress.gameObject.SetActive(true);
			eyeProgress.scale=new Vector2(1,1);
			
			StartCoroutine(openEye());
			level.bottomMenu.hideAll();
			// State 2 of the upgrade menu is treated as open; restoreUpgrades uses this to reopen
			// the menu when the eye closes.
			restoreUpgrades=level.bottomMenuUpgr.state==2;
			level.bottomMenuUpgr.hideAll();
			
			
		}
	}

    public void hideLaser()
    {
        eyeRay.renderer.enabled = false;
        eyeBzz.renderer.enabled = false;
        eyeIskr.renderer.enabled = false;
        eyeTarget.renderer.enabled = false;
    }
	
	public void stopEyeSound()
	{
		audio.Stop();
	}
	
	/// <summary>
	/// Steps segment 0 forward one frame at a time to its last frame, copying the frame to all
	/// other segments. Each step waits half a frame period, so at 24 fps a step takes about 0.021
	/// s. onComplete runs after the last frame.
	/// </summary>
	private IEnumerator openEye(Action onComplete=null)
	{
        SoundManager.playEyeOpen();
		MovieClip eyeSeg=eyeSegments[0];
        
		while(eyeSeg.currentFrame!=eyeSeg.totalFrames)
		{
			eyeSeg.nextFrame();
			for (int a = 1; a < eyeSegments.Length; a++) 
			{
				eyeSegments[a].gotoAndStop(eyeSeg.currentFrame);
			}
			yield return new WaitForSeconds(1f/eyeSeg.fps/2f);
		}
        if (onComplete != null)
        {
            onComplete();
        }
	}
	
	/// <summary>
	/// Plays the lids back to frame 1 at a full frame period per step, twice as slow as opening. It
	/// stops the laser sound first.
	/// </summary>
	private IEnumerator closeEye()
	{
        stopEyeSound();
        SoundManager.playEyeClose();
		MovieClip eyeSeg=eyeSegments[0];
		while(eyeSeg.currentFrame!=1)
		{
			eyeSeg.prevFrame();
			for (int a = 1; a < eyeSegments.Length; a++) 
			{
				eyeSegments[a].gotoAndStop(eyeSeg.currentFrame);
			}
			yield return new WaitForSeconds(1f/eyeSeg.fps);
		}
	}
	
	/// <summary>
	/// Runs the eye state machine once per GAME frame. In a challenge whose eye setting is
	/// "always", the charge is kept full and the firing counter is held at 0. A strike also
	/// restarts whenever the eye is not opening or firing, so the laser never times out there.
	/// Charging stops early while the eye switch is off; otherwise it fills to eyeAddTime, then
	/// sets DOWN and flags the hint panel as ready.
	/// </summary>
	private void updateEye()
	{
		mover();
        if (level.levelManager.isChallenge && LevelChallengeSettings.eye == "always")
        {
            if (eyeState == EyeState.NOT_ACTIVE) eyeAddCounter = eyeAddTime;
            if (eyeState == 2) eyeActiveCounter = 0;
            if (eyeState != 1 && eyeState != 2&&level.levelManager.gameStarted)
            {
                startEyeStrike();
            }
        }
        if (level.state == GameState.GAME && level.levelManager.gameStarted)
        {
            if (this.eyeState == EyeState.NOT_ACTIVE)
            {
                if (!level.levelManager.isSwEyeOn) return;

                eyeAddCounter += Level.deltaTime;
                if (eyeAddCounter >= eyeAddTime)
                {
                    this.eyeState = EyeState.DOWN;
                    eyeAddCounter = eyeAddTime;
                    HintPanels.eyeReady = true;
                }
            }
            else if (this.eyeState == 1)
            {

                // While opening, the target marker follows the x of the right panel's first
                // button, converted into scaleContainer space. Firing starts once segment 0
                // reaches its last frame.
                eyeTarget.renderer.enabled = true;
                Vector3 pos = level.panelRight.bt1.position;
                pos = level.scaleContainer.InverseTransformPoint(pos);
                eyeTargetDeafultPos.x = pos.x;
                eyeTarget.transform.localPosition = eyeTargetDeafultPos;

                if (eyeSegments[0].currentFrame == eyeSegments[0].totalFrames)
                {
                    this.eyeState = 2;
                    for (int b = 0; b < eyeSegments.Length; b++)
                    {
                        eyeSegments[b].stop();
                    }
                    eyeActiveCounter = 0;
                    eyeLensEff.gameObject.SetActive(true);
                }

            }
            else if (this.eyeState == 2)
            {
                this.showLaserHint();
                // While the mouse is held, the target follows the pointer and the ray is stretched
                // from the eye to the target. The ray's x scale is distance / 145. Sparks show
                // only when an enemy of the listed types is within radius 1 of the laser point. A
                // BulletEye is created whenever level.everyMs(50) is true, and the tubes get extra
                // puffs.
                if (Input.GetMouseButton(0))
                {
                    this.hideLaserHint();
                    eyeRay.renderer.enabled = true;
                    eyeBzz.renderer.enabled = true;
                    eyeTarget.transform.position = new Vector3(MousePos.pos.x, MousePos.pos.y, eyeTarget.transform.position.z);
                    eyeRay.transform.position = new Vector3(eyeEye.position.x, eyeEye.position.y, eyeRay.transform.position.z);
                    float dx = eyeRay.transform.localPosition.x - (eyeTarget.transform.localPosition.x + eyeBzz.transform.localPosition.x);
                    float dy = eyeRay.transform.localPosition.y - (eyeTarget.transform.localPosition.y + eyeBzz.transform.localPosition.y);
                    float a = Mathf.Atan2(dy, dx);
                    float dist = Mathf.Sqrt(dx * dx + dy * dy);

                    eyeRay.transform.rotation = Quaternion.identity;
                    eyeRay.scale = new Vector2(dist / 145f, 1f);
                    eyeRay.transform.Rotate(0f, 0f, a / Utilites.RAD_TO_DEG + 180f);
                    Vector3 laserPos = this.level.tower.eyeBzz.transform.position;
                    laserPos = this.level.transform.InverseTransformPoint(laserPos);
                    List<Enemy> list = this.level.getEnemiesInRadius(laserPos.x, laserPos.y, 1f, true);
                    this.eyeIskr.renderer.enabled = false;
                    for (int i = 0; i < list.Count; i++)
                    {
                        Enemy en = list[i];
                        if (en is Tank1 || en is Tank2 || en is Tank3 || en is Tank4 || en is Artillery ||
                                   en is Helicopter || en is Balloon || en is Aerostat
                                    || en is Walker1 || en is Walker2 || en is Airship)
                        {
                            this.eyeIskr.renderer.enabled = true;
                            break;
                        }
                    }
                    if (!audio.isPlaying) audio.Play();
                    audio.volume = Saves.curSaves.soundVol;

                    level.shake(2, 50);

                    if (level.everyMs(50)) new BulletEye(level);
                    if (this.tube1.animCount == 0) this.tube1.animCount++;
                    if (level.everyMs(500) && this.tube2.animCount == 0) this.tube2.animCount++;
                    if (level.everyMs(300) && this.tube5.animCount == 0) this.tube5.animCount++;
                }
                else
                {
                    audio.Stop();
                    eyeRay.renderer.enabled = false;
                    eyeBzz.renderer.enabled = false;
                    eyeIskr.renderer.enabled = false;
                }
                // The bar shrinks as the firing time runs out; after 2000 of 8000, p = 0.75.
                // Reaching eyeActiveTime hides all laser parts and fades the eye out, and state 3
                // then closes the lids.
                float p = 1f - Utilites.clamp(eyeActiveCounter / eyeActiveTime, 0, 1);
                eyeProgress.scale = new Vector2(p, 1f);

                eyeActiveCounter += Level.deltaTime;
                if (eyeActiveCounter >= eyeActiveTime)
                {
                    eyeState = 3;
                    eyeRay.renderer.enabled = false;
                    eyeBzz.renderer.enabled = false;
                    eyeIskr.renderer.enabled = false;
                    eyeTarget.renderer.enabled = false;
                    eyeLensEff.gameObject.SetActive(false);
                    eyeLensEffMoln.gameObject.SetActive(false);
                    eyeLensEffMoln.transform.GetChild(0).gameObject.SetActive(false);
                    eyeProgress.gameObject.SetActive(false);
                    SoundManager.playEyeClose();
                    HOTween.To(eyeEye.GetComponent<exSprite>(), 0.8f, "color", new Color(1, 1, 1, 0));
                }
            }
            else if (this.eyeState == 3)
            {
                this.stopEyeSound();
                this.hideLaserHint();
                // The lids step back one frame each 41 ms (1000 / 24 floored). At frame 1 the eye
                // resets to charging from zero and the upgrade menu comes back if it was open.
                if (level.everyMs(UnityEngine.Mathf.FloorToInt(1000f / 24f)))
                {
                    eyeSegments[0].prevFrame();
                    for (int z = 1; z < eyeSegments.Length; z++)
                    {
                        eyeSegments[z].gotoAndStop(eyeSegments[0].currentFrame);
                    }
                }
                if (eyeSegments[0].currentFrame == 1)
                {
                    eyeEye.gameObject.SetActive(false);
                    eyeMG.gameObject.SetActive(false);
                    if (restoreUpgrades)
                    {
                        Cannon c = getCannonByCell(0, 1);
                        if (c != null)
                        {
                            level.bottomMenuUpgr.show(c);
                        }
                    }
                    eyeState = EyeState.NOT_ACTIVE;
                    eyeAddCounter = 0;
                    level.btEye.progress = 0;
                }

                if (level.helps.currentHint == 15)
                {
                    level.helps.hideHint();
                }
            }


            // While the eye is ready, opening or firing, both gears are kept turning and tubes 3
            // and 4 puff regularly.
            if (eyeState == 1 || eyeState == 2 || eyeState == EyeState.DOWN)
            {
                headGearTime = 500;
                floorGearTime = 500;
                if (level.everyMs(1000) && tube3.animCount == 0)
                {
                    tube3.animCount++;
                }
                if (level.everyMs(1500) && tube4.animCount == 0)
                {
                    tube4.animCount++;
                }
            }
        }
	}

    /// <summary>
    /// Shows the hint 18 units left of and 75 above the saved target position. After hideLaserHint
    /// the field is null, so the hint does not appear again.
    /// </summary>
    private void showLaserHint()
    {
        if (eyeLaserMoveHint != null)
        {
            Vector3 pos = new Vector3(eyeTargetDeafultPos.x, eyeTargetDeafultPos.y, 0f);
            Utilites.setLocalPosXY(eyeLaserMoveHint.transform, pos.x - 18f,
                         pos.y+ +75f);
            eyeLaserMoveHint.gameObject.SetActive(true);
            eyeLaserMoveHint.show(0.5f, null,true);
        }
    }

    private void hideLaserHint()
    {
        if (eyeLaserMoveHint != null)
        {
            eyeLaserMoveHint.hideAndDestroy(0.5f);
            eyeLaserMoveHint = null;
        }
    }
	
	/// <summary>
	/// Every smokeTime one random tube puffs, but only if it has no puff queued. Each gear turns
	/// while its time is positive; its time goes down by Level.deltaTime while the rotation uses
	/// Time.deltaTime. When a gear's counter interval passes and it is idle, it spins again for
	/// 1500–2000 and its interval is re-rolled.
	/// </summary>
	public void updateAnimation()
	{
		if(level.everyMs(smokeTime))
		{
			smokeTime= Utilites.randomInt(2000f,3000f);
			int r=Utilites.randomInt(1,5);
			
			if(r==1 && tube1.animCount==0)
			{
				tube1.animCount++;
			}
			else if(r==2 && tube2.animCount==0)
			{
				tube2.animCount++;
			}
			else if(r==3 && tube3.animCount==0)
			{
				tube3.animCount++;
			}
			else if(r==4 && tube4.animCount==0)
			{				
				tube4.animCount++;
			}
			else if(r==5 && tube5.animCount==0)
			{
				tube5.animCount++;
			}
		}

		
		if(headGearTime>0)
		{
			headGearTime-=Level.deltaTime;
			headGear.Rotate(0,0,-80*Time.deltaTime);
		}
		if(floorGearTime>0)
		{
			floorGearTime-=Level.deltaTime;
			floorGear.Rotate(0,0,100*Time.deltaTime);
		}
		if(level.everyMs(headGearCounter) && headGearTime<=0)
		{
			headGearTime=Utilites.randomInt(1500,2000);
			headGearCounter=Utilites.randomInt(7000,10000);
		}
		if(level.everyMs(floorGearCounter) && floorGearTime<=0)
		{
			floorGearTime=Utilites.randomInt(1500,2000);
			floorGearCounter=Utilites.randomInt(8000,9000);
		}
	}
	
	/// <summary>
	/// A cell exists when the column is 0–2 and the row is 0 through floorsCount.
	/// </summary>
	private bool cellExists(int r, int c)
	{
		return c<COL_COUNT &&  c>-1 && r>-1 && r<=floorsCount;
	}
	
	/// <summary>
	/// Dropping on (0,1) makes the cannon the podval cannon and opens its upgrade menu. Dragging a
	/// cannon whose cell is in a side column sets the drag hint flag.
	/// </summary>
	public void moveBlockToCell(Cannon cannon, int r, int c)
	{
		if(c==1 && r==0)
		{
			cannon.isPodval=true;
			
			level.bottomMenu.hideAll();
			level.bottomMenuUpgr.show(cannon);
		}
		
		if(cannon.cell.col==0 || cannon.cell.col==2)
		{
			HintPanels.cannonDragged=true;
		}
	}
	
	/// <summary>
	/// The hands follow the system clock. At 15:30, m = 0.5, so the minute hand turns 180° and h =
	/// (15.5 % 12) / 12 gives 105°. The angles are negated so the hands turn clockwise. A chime
	/// plays when the hour changes between two frames.
	/// </summary>
	private void updateClock()
	{
		System.DateTime time = System.DateTime.Now;
		if(prevDate.Hour!=time.Hour)
		{
			SoundManager.playClockChime();
			Achivements.clockActive=true;
		}
		prevDate=time;
		float m=((float)time.Minute) /60;
		float mInAngle =m*360;
		float h =(((float)time.Hour+m) % 12) / 12;
		float hInAngle = h*360;
		float s =(float)time.Second / 60;
		float sInAngle = s*360;
		
		arrow_minute.localRotation=Quaternion.identity;
		arrow_minute.Rotate(0,0,-mInAngle);
		arrow_hours.localRotation=Quaternion.identity;
		arrow_hours.Rotate(0,0,-hInAngle);
		arrow_second.localRotation=Quaternion.identity;
		arrow_second.Rotate(0,0,-sInAngle);
	}
	
	/// <summary>
	/// The lift snaps to -2 * HEIGHT and then tweens up to -HEIGHT. isBuy picks the up or down
	/// sound when a sound is played.
	/// </summary>
	private void showLift(float time, bool isBuy, bool playSound)
	{
		Vector3 pos=lift.transform.localPosition;
		pos.y = -Cannon.HEIGHT * 2;
		lift.transform.localPosition=pos;
		pos.y = -Cannon.HEIGHT;
		HOTween.To(lift.transform,time,"localPosition",pos);
		
		if(playSound)
		{
			if(isBuy)
			{
				SoundManager.playLiftUp();
			}
			else
			{
				SoundManager.playLiftDown();
			}
		}
	}
	
	/// <summary>
	/// Lowers the lift to y -150; the sound plays only for an animated move, so a duration of 0
	/// stays silent.
	/// </summary>
	public void hideLift(float time)
	{
		Vector3 pos=lift.transform.localPosition;
		pos.y = -150;
		HOTween.To(lift.transform,time,"localPosition",pos);
		
		if(time>0)
			SoundManager.playLiftDown();
	}
	
	/// <summary>
	/// Drops the cannon two rows over 0.5 s while the lift hides. isAnimating stays true until
	/// funishAnimUpgradeCannon applies the stored upgrade index.
	/// </summary>
	public void upgradeCannon(Cannon cannon, int upgrInd)
	{
		upgrCannon=cannon;
		this.upgrInd=upgrInd;
		
		Vector3 pos=cannon.transform.localPosition;
		pos.y -= Cannon.HEIGHT*2;
		
		HOTween.To(cannon.transform,0.5f,new TweenParms().Prop("localPosition",pos).OnComplete(funishAnimUpgradeCannon));
		hideLift(0.5f);
		isAnimating=true;
	}
	
	/// <summary>
	/// Applies the upgrade only after the drop, then tweens the cannon back to its cell's stored
	/// position with the lift. It reopens the upgrade menu if the cannon is the podval cannon.
	/// </summary>
	private void funishAnimUpgradeCannon()
	{
		SoundManager.playUpgradeCannon();
		isAnimating=false;
		upgrCannon.setUpgrade(upgrInd);
		Vector3 pos=new Vector3(upgrCannon.cell.pos.x,upgrCannon.cell.pos.y,upgrCannon.transform.localPosition.z);
		
		HOTween.To(upgrCannon.transform,0.5f,new TweenParms().Prop("localPosition",pos));
		showLift(0.5f,false,false);
		SoundManager.playSteam();
		
		addPar();
		showUpgrade();
	}
	
	private void showUpgrade()
	{
		if(upgrCannon.isPodval)
		{
			level.bottomMenu.hideAll();
			level.bottomMenuUpgr.show(upgrCannon);
		}
	}
	
	private void addPar()
	{
		particlesPodval.Play();
	}
	
	public bool isEyeActive()
	{
		return eyeState==1 || eyeState==2 || eyeState==3;
	}
	
	/// <summary>
	/// Aims the pupil at the pointer only while firing (state 2). In other states the target equals
	/// the parent's position, so dx = dy = 0. The pupil then eases back toward x 0 by a tenth of
	/// the gap per frame, and its x scale returns toward 1. Beyond distance 20 the pupil eases
	/// toward x 20 with x scale 0.5. The lens effect follows the pupil in x and y.
	/// </summary>
	private void mover()
    {
        if (eyeState == EyeState.NOT_ACTIVE)
        {
            return;
        }
		Vector3 mPos=head.transform.InverseTransformPoint(MousePos.pos);
		if(eyeState!=2)
		{
			mPos=eyeEyeParent.localPosition;
		}
		float dy=mPos.y - eyeEyeParent.localPosition.y;
		float dx=mPos.x - eyeEyeParent.localPosition.x;
		float a=Mathf.Atan2(dy, dx) / Utilites.RAD_TO_DEG;
		eyeEyeParent.eulerAngles= new Vector3(0, 0, a);
		
		Vector3 p=eyeEye.localPosition;
		Vector2 s=new Vector2(1,1);
		float d=20;
		float l=Mathf.Abs(Mathf.Sqrt(dx*dx+dy*dy));
		if(l>d)
		{
			p.x+=(d-p.x)/10f;
			
			s.x=0.5f;
		}
		else
		{
			p.x+=(l-p.x)/10f;
			s.x=0.5f+((d-p.x)/d)/2f;
		}
		eyeEye.localPosition=p;
		eyeEye.GetComponent<exSprite>().scale=s;
		
		p=eyeEye.position;
		p.z=eyeLensEff.transform.position.z;
		eyeLensEff.transform.position=p;
	}
	
	/// <summary>
	/// Adds a hit spark on the tower's side facing the enemy, 10–40 units out and mirrored for the
	/// left side. The spark's height depends on the enemy type and is clamped to the tower's
	/// height, (floorsCount + 1) * HEIGHT. At most 4 sparks exist at once; the AutoRemoveObject
	/// callback frees a slot.
	/// </summary>
	public void addEffectRicoshet(Enemy en)
	{
		if(ricoshetCount>=4)return;
		ricoshetCount++;
		
		GameObject go=Instantiate(level.rastFactory.instRicoshet1Small) as GameObject;
		MovieClip mc=go.GetComponent<MovieClip>();
		
		float top=0;
		float bottom=top+(floorsCount+1)*Cannon.HEIGHT;
		float x=Utilites.randomNumber(10,40);
		if(en.side=="left")x*=-1;
		float y=Utilites.randomNumber(top,bottom);
		if(en is Unit1 || en is Unit2 || en is Tanket || en is Tank1 || en is Tank2 || en is Car || en is TeslaCar || en is ArmoredBug)
		{
			y=Utilites.randomNumber(0,Cannon.HEIGHT)+en.levelY-transform.localPosition.y+ 60;
		}
		else
		if(en is Car)
		{
			y=Utilites.randomNumber(Cannon.HEIGHT,Cannon.HEIGHT*2.5f)+en.levelY-transform.localPosition.y + 100;
			
		}
		else
		if(en is Tank3)
		{
			y=Utilites.randomNumber(Cannon.HEIGHT,Cannon.HEIGHT*2.5f)+en.levelY-transform.localPosition.y + 60;
		}
		else
		if(en is Tank4)
		{
			y=Utilites.randomNumber(Cannon.HEIGHT*2,Cannon.HEIGHT*3)+en.levelY-transform.localPosition.y + 60;
		}
		else
		if(en is Walker1)
		{
			y=Utilites.randomNumber(Cannon.HEIGHT*2,Cannon.HEIGHT*3);
		}
		else
		if(en is Walker2)
		{
			y=Utilites.randomNumber(Cannon.HEIGHT*2+50,Cannon.HEIGHT*3+50);
		}
		else
		if(en is Artillery)
		{
			y=Utilites.randomNumber(Cannon.HEIGHT*1.2f,Cannon.HEIGHT*2.5f)+en.levelY-transform.localPosition.y+ 70;
		}
		else
		if(en is Airplane)
		{
			Vector3 localAircraftPos = transform.InverseTransformPoint(en.transform.position);
			y= localAircraftPos.y -Utilites.randomNumber(-50,-20);
		}
		else
		if(en is Helicopter)
		{
			y=Utilites.randomNumber(en.y-30,en.y+30)-transform.localPosition.y;
		}
		else
		if(en is Balloon || en is Aerostat)
		{
			y=Utilites.randomNumber(en.y+20,en.y+40)-transform.localPosition.y-40;
		}
		else
		if(en is Airship)
		{
			y=Utilites.randomNumber(en.y-50,en.y-80)-transform.localPosition.y;
		}
		
		y=Utilites.clamp(y,top,bottom);
		
		mc.transform.parent=transform;
		mc.transform.localPosition=new Vector3(x,y,-5);
		
		AutoRemoveObject ar=mc.gameObject.AddComponent<AutoRemoveObject>();
		ar.onComplete=onRicoshetRemove;
	}
	
	private void onRicoshetRemove()
	{
		ricoshetCount--;
	}
	
	/// <summary>
	/// Tween callback from growUp; the new floor's shelves appear only after the head stops rising,
	/// and growUp is allowed again.
	/// </summary>
	private void animPolki()
	{
		curFloorGrow.transform.FindChild("polka left").gameObject.SetActive(true);
		curFloorGrow.transform.FindChild("polka right").gameObject.SetActive(true);
		state=0;
	}
	
	/// <summary>
	/// Turns the pointer into a cell. Column = floor((x - offsetX) / WIDTH), and row = floor((y -
	/// offsetY) / HEIGHT) + 1. So a point half a row above offsetY is row 1, and one just below it
	/// is row 0. Within 30 units of the podval slot the pointer snaps to (0,1). During a drag the
	/// column is clamped to 0–2 and the row to floorsCount. Side columns can never target row 0.
	/// </summary>
	private void updateCannonsMove()
	{
		Vector3 mPos=transform.InverseTransformPoint(MousePos.pos);
        int c = Mathf.FloorToInt((mPos.x - offsetX) / Cannon.WIDTH);
        int r = Mathf.FloorToInt((mPos.y - offsetY) / Cannon.HEIGHT) + 1;

        float edgeSize=30;

        if ((r == 0 && c == 0 && mPos.x + edgeSize >= offsetX + Cannon.WIDTH) ||
            (r == 0 && c == 1 && mPos.x - edgeSize <= offsetX + Cannon.WIDTH * 2) ||
            (r == -1 && c == 1 && mPos.y + edgeSize >= offsetY - Cannon.HEIGHT))//если в районе подвала
        {
            r = 0;
            c = 1;
        }
		
		if(cannonToMove)
		{
			if(c<0)
			{
				c=0;
			}
			else
			if(c>2)
			{
				c=2;
			}
			
			if(r>floorsCount)
			{
				r=floorsCount;			
			}
			else
			if(r<1)
			{
				if(c==0 || c==2)
				{
					r=1;//так нельзя бегать в подвал
				}
			}
		}
		if(r==floorsCount+1)
		{
			r=floorsCount;	
		}
		else
		if(r==0)
		{
			if(c==0 || c==2)
			{
			   r=1;
			}
		}
		
		
		// A press picks the cannon at the pointer's cell, and on touch devices only with one
		// finger. While held, a path preview is drawn each frame. On release a valid path moves
		// the cannon; otherwise the tap selects it. Either way the drag ends and the preview
		// clears.
		if(Input.GetMouseButtonDown(0)&& !cannonToMove)
		{
			if(!Utilites.isTouchDevice || (Utilites.isTouchDevice && Input.touchCount==1))
			{
				for (int a = 0; a < cannons.Count; a++) 
				{
					Cannon c0=cannons[a];
					if(c0.row==r && c0.col==c)
					{
						downRow=r;
						downCol=c;
						cannonToMove=c0;
						break;
					}
				}
			}
		}
		else
		{
			if(cannonToMove)
			{
				if(Input.GetMouseButtonUp(0))
				{
                    List<int> arr = cannonPath.drawPath(downRow, downCol, r, c);
                    if (arr != null)
                    {
                        cannonToMove.moveTo(arr);
                    }
                    else
                    {
                        level.selectCannon(cannonToMove);
                    }
                    cannonToMove = null;
					cannonPath.clearPath();
				}
				else
				{
					cannonPath.drawPath(downRow, downCol, r, c);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Two presses within clickTime (0.2 s) toggle the zoom. A new toggle is blocked until
	/// resetScaleState clears scaleState.
	/// </summary>
	private void updateDoubleTap()
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(Input.touchCount==1 || Utilites.currentPlatform==CurrentPlatform.STANDALONE_AND_EDITOR)
			{
				currentTime=Time.time;
				if(currentTime-lastClickTime<clickTime)
				{
					if(scaleState!=1 && !zoomed)
					{
						zoomIn();
					}
					else
					if(scaleState!=-1)
					{
						zoomOut();
					}
				}
				lastClickTime=currentTime;
			}
		}
	}
	
	/// <summary>
	/// The distance between two fingers sets the baseline when the second finger lands. A change of
	/// more than 5 pixels zooms in or out and moves the baseline, so a long pinch can trigger
	/// repeatedly.
	/// </summary>
	private void updateZoom()
	{
		if(Input.touchCount>=2 )
		{
			Vector2 fin = Input.GetTouch(0).position;
			Vector2 lin = Input.GetTouch(1).position;
			float dist=Vector2.Distance(fin,lin);
			
			if(lastTouchCount<2)
			{
				deafultDist=dist;
			}
			float dif=(dist-deafultDist);
			if(dif>5 && scaleState!=1)
			{
				zoomIn();
				deafultDist=dist;
			}
			if(dif<-5 && scaleState!=-1)
			{
				zoomOut();
				deafultDist=dist;
			}
				
		}
		lastTouchCount=Input.touchCount;
	}
	
	/// <summary>
	/// Scales the main container to 1.4 and moves it to y 80 over 0.5 s; zoomOut returns it to
	/// scale 1 and the level's stored y.
	/// </summary>
	private void zoomIn()
	{
		zoomed=true;
		scaleState=1;
		Vector3 scale=new Vector3(maxScale,maxScale,1);
		Vector3 pos=new Vector3(0,80,level.mainContainer.transform.position.z);
		HOTween.To(level.mainContainer,0.5f,new TweenParms().Prop("localScale",scale).Prop("position",pos).OnComplete(resetScaleState).Ease(EaseType.EaseOutBack));
	}
	
	private void zoomOut()
	{
		zoomed=false;
		scaleState=-1;
		Vector3 scale=new Vector3(minScale,minScale,1);
		Vector3 pos=new Vector3(0,level.mainContainerY,level.mainContainer.transform.position.z);
		HOTween.To(level.mainContainer,0.5f,new TweenParms().Prop("localScale",scale).Prop("position",pos).OnComplete(resetScaleState).Ease(EaseType.EaseOutBack));
	}
	
	private void resetScaleState()
	{
		scaleState=0;
	}
	
	/// <summary>
	/// Called when the podval cannon moves away: the light fades, the lift lowers, the upgrade menu
	/// closes and the buy arrow shows again if under the cannon limit.
	/// </summary>
	public void onCannonLeavePodval()
	{
		HOTween.To(podvalLightStatic.GetComponent<exSprite>(),0.5f,"color",new Color(1,1,1,0f));
		hideLift(0.5f);
		btArrowUp.gameObject.SetActive(level.levelManager.maxCannonsCount>level.tower.cannons.Count);
		level.bottomMenuUpgr.hideAll();
	}
	
	/// <summary>
	/// Mirrors onCannonLeavePodval: the light is raised to half alpha, the lift rises quickly and
	/// the buy arrow hides while the slot is taken.
	/// </summary>
	public void onCannonEnterPodval(Cannon c)
	{
		HOTween.To(podvalLightStatic.GetComponent<exSprite>(),0.5f,"color",new Color(1,1,1,0.5f));
		showLift(0.2f,false,true);
		btArrowUp.gameObject.SetActive(false);
	}
}
