/*
 * Runs one enemy in a Unity level: it walks toward a randomized stop point, then loops aim and
 * shoot animation frames that damage the level's health, takes hits with per-cannon miss and bonus
 * modifiers, burns or is slowed under fire and shock timers, and on death pays money, updates
 * saved counters, fades and removes itself. initialize must run first with the Level; it finds the
 * child objects "target", the health bars and the fire and electro effects, sets up the MovieClip
 * and subscribes HandleMcEnemyonEnterFrame. Update moves the enemy, applies damage over time,
 * redraws the health bar and triggers death, while the MovieClip's enter-frame callback advances
 * the animation state machine. Both only act while level.state is GAME or GAME_OVER, and they
 * share state, health, preHealth and alive.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : CollisionObject {
	public EnemyInfo enemyInfo;
	public Transform target;
	
	/// <summary>
	/// Both durations are in milliseconds: Update subtracts 1000 per one-second tick, so 5000 gives
	/// five ticks.
	/// </summary>
	protected const float fireTime = 5000;
	protected const float shockTime = 5000;
	
	private float barHealtX;
	protected exSprite barHealthBg;
	protected exSprite barHealthLine;
	
	protected float dieAlpha = 2;
	
	/// <summary>
	/// Values are percentages and must stay boxed floats, since hit unboxes them with (float) casts
	/// and an int would throw. An "Ignore" value is a chance to miss, for example 20 gives a 20%
	/// miss chance, and an "Add" value is a bonus share of damage, for example gunAdd 25 on damage
	/// 10 adds floor(2.5) = 2.
	/// </summary>
	public Hashtable modifers = new Hashtable() {
					{"gunIgnore", 0f}, {"heavyIgnore", 0f}, {"sawIgnore", 0f}, {"lightIgnore", 0f},
					{"gunAdd", 0f}, {"heavyAdd", 0f}, {"sawAdd", 0f}, {"lightAdd", 0f},};
	
	//stats
	public bool isAir;
	/// <summary>
	/// Kept at or below health by Update, lowered by hit for bonus damage and raised back by a
	/// miss; preAlive reads it.
	/// </summary>
	public float preHealth;
	public bool isActive = true; //false - вытащенный из пула
	/// <summary>
	/// Seconds spent with preHealth at or below zero; once it passes 2.5 while still alive, Update
	/// copies health back into preHealth and resets this.
	/// </summary>
	private float preDeathTime;
	
	public float maxHealth;
	public float armor = 30;
	private float _health = 30;
	public float money = 10;
	public float minDamage = 1;
	public float maxDamage = 1;
	
	public EnemyType enemyType;
	
	/// <summary>
	/// Sign is direction: initialize multiplies it by -scaleX, and the side setter negates it on
	/// each change.
	/// </summary>
	protected float speed = -1;
	public float stopX = 120;
	
	public Rect selectRct;
	
	protected int index;
	public Level level;
	
	/*0 - walk
	 *1 - aim animation
	 *2 - shoot
	 *3 - ?
	 *4 - die			
	 */
	public int state;

	//корридор
	public int line = 1; //-1, 0, 1
	public bool alive = true;
	
	protected MovieClip mcEnemy;
	protected List<MovieClip> effects = new List<MovieClip>();
	
	
	//animation frames
	protected int walk1 = -1;
	protected int walk2 = -1;
	protected int aim1 = -1;
	protected int aim2 = -1;
	protected int shootFrame = -1;
	protected int shoot1 = -1;
	protected int shoot2 = -1;
	protected int die1 = -1;
	protected int die2 = -1;
	
	/// <summary>
	/// Milliseconds between shots; updateAnimation reloads reloadCounter from it.
	/// </summary>
	protected float shootSpeed = 2000;
	protected int reloadCounter;
    protected string _side = "right";
	
	protected List<MovieClip> shockEffs = new List<MovieClip>();
	protected List<MovieClip> fireEffs = new List<MovieClip>();
	
	protected MovieClip fireMc;
	protected MovieClip shockMc;
	
	protected bool isFire;
	protected bool isShock;
	
	//эффекты
	protected float shockSlow = 0.25f;
	//---
	protected float fireDamage = 10;
	protected float shockDamage = 7;
	/// <summary>
	/// Multiplier on shockDamage for each shock tick.
	/// </summary>
	public float shockKof = 1;
	protected float fireTimeCounter;
	protected float shockTimeCounter;
	
	public bool preAlive { get { return preHealth > 0; } }
	public float health {
		get { 
			return _health; 
		}
		set {
			_health = value;
		}
	}
	
	/// <summary>
	/// Stops shoot from firing more than once while the clip stays on shootFrame; it is cleared
	/// whenever state is not 2.
	/// </summary>
	bool wasShoot;
	
	/// <summary>
	/// Each read draws a new random value between minDamage and maxDamage.
	/// </summary>
	public float damage {
		get {
			return UnityEngine.Random.Range(minDamage, maxDamage);
		}
	}
	/// <summary>
	/// Switching side mirrors the sprite through scaleX and negates speed and stopX together;
	/// setting the same side again changes nothing.
	/// </summary>
	public virtual string side {
		get {
			return _side;
		}
		set {
			if (side != value) {
				scaleX *= -1;
				speed*= -1;
				stopX*= -1;
			}
			_side = value;
		}
	}
	
	/// <summary>
	/// Health as of the last drawHealth call; both the health bar timer and the damage number in
	/// hit compare against it.
	/// </summary>
	float lastHealth;
	float drawHealthCounter;
	
	/// <summary>
	/// Mirrors the sprite tree, then moves the health bar so it stays on screen: at scale 1 it sits
	/// at barHealtX, otherwise at -barHealtX minus its width. target's local x is negated, and
	/// selectRct.x is mirrored when its sign differs from the new scale, for example -20 with value
	/// 1 becomes -20 + 40 = 20.
	/// </summary>
	public override float scaleX {
		get {
			return sp.scale.x;
		}
		set {
			if (sp.scale.x != value) {
				setScale(sp, value);
				float x = scaleX==1 ? barHealtX : -barHealtX-barHealthBg.width;
				Utilites.setLocalPosX(barHealthBg.transform, x);
				Utilites.setLocalPosX(barHealthLine.transform, x+1);
				target.localPosition = new Vector3(-target.localPosition.x, target.localPosition.y, target.localPosition.z);
				//селекшн
				selectRct.x+=Mathf.Abs(selectRct.x)*2*value;
			}
		}
	}
	//устанавливает масштаб объектов и его дочерних объектов
	protected virtual void setScale(exSprite sprite, float sx) {
		// The bars are skipped here because the scaleX setter positions them itself.
		if (sprite==barHealthBg || sprite == barHealthLine) {
			return;
		}
		// The offset is negated on every call, so the tree must only be rescaled when the sign
		// actually changes, as the scaleX guard ensures.
		sprite.offset = new Vector2(sprite.offset.x*-1, sprite.offset.y);
		sprite.scale = new Vector2(Mathf.Abs(sprite.scale.x)*sx, sprite.scale.y);
		// Child sprites are mirrored around the parent: local x is negated and the z rotation r
		// becomes -r through a rotation of -2r.
		if (sprite!=sp) {
			Vector3 lp = sprite.transform.localPosition;
			lp.x *= -1;
			sprite.transform.localPosition = lp;
			sprite.transform.Rotate(0, 0, -2*sprite.transform.localEulerAngles.z);
		}
		for(int i=0;i<sprite.transform.childCount;i++) {
			exSprite s = sprite.transform.GetChild(i).GetComponent<exSprite>();
			if (s!=null) {
				setScale(s, sx);
			}
		}
	}
	
	public float getBottom() {
		return transform.localPosition.y;			
	}
		
	public float getForward() {
		return transform.localPosition.x;	
	}
	
	public float globalX { get { return transform.position.x; } }
	public float globalY { get { return transform.position.y; } }
	
	public virtual float levelX {
		get {
			return transform.localPosition.x;	
		}
	}
	public virtual float levelY {
		get {
			return transform.localPosition.y;	
		}
	}	
	
//ослепление
	public virtual void fireUp() {
		// Burning a burning or dead enemy does nothing, so a second hit does not restart the
		// timer.
		if (isFire || health<=0) {
			return;
		}
		
		foreach(MovieClip mc in fireEffs) {
			mc.gameObject.SetActive(true);	
		}
		
		isFire = true;
		// With fireTime 5000 and fireDamage 10, a burn deals five ticks of 10, 50 in total.
		fireTimeCounter = fireTime;
	}
	
	void removeFire() {
		if (!isFire) {
			return;			
		}
		
		isFire = false;
		foreach(MovieClip mc in fireEffs) {
			mc.gameObject.SetActive(false);	
		}
	}
	
//заморозка
	public virtual void shockUp(bool force) {
		if (isShock || health<=0) {
			return;
		}
		
		foreach(MovieClip mc in shockEffs) {
			mc.gameObject.SetActive(true);	
		}
		
		isShock = true;
		shockTimeCounter = shockTime;
		// A forced shock lasts 10000 ms, ten ticks of shockDamage times shockKof instead of five.
		if (force) {
			shockTimeCounter+=shockTime;
		}
	}
	
	void removeShock() {
		if (!isShock) {
			return;
		}
		
		isShock = false;
		foreach(MovieClip mc in shockEffs) {
			mc.gameObject.SetActive(false);	
		}		
	}
	
	public void addEffect(MovieClip rast) {
		rast.transform.parent = transform;
		effects.Add(rast);
	}
	
	public void removeEffect(MovieClip rast) {
		Destroy(rast.gameObject);
		
		// rast must be in effects; otherwise IndexOf gives -1 and RemoveAt throws.
		int index = effects.IndexOf(rast);
		effects.RemoveAt(index);
	}
	
	/// <summary>
	/// Only the attached effects are paused, not the enemy's own clip.
	/// </summary>
	public void pauseAnimations() {
		for(int i=0;i<effects.Count;i++) {
			effects[i].stop();	
		}
	}
	
	public void resumeAnimations() {
		for(int i=0;i<effects.Count;i++) {
			effects[i].play();	
		}
	}
	
	public virtual void initParams () {
	}
	//созадние и настройка
	public virtual void initialize(Level level) {
		// Runs first so subclasses can set frame ranges and stats, including health, before
		// maxHealth and the walk frame are taken from them.
		initParams();
		enemyInfo = EnemiesInfo.getEnemyInfoByType(enemyType);
		// These children must exist, or FindChild returns null and the following calls throw.
		target = transform.FindChild("target").transform;
		barHealthBg = transform.FindChild("bar health bg").GetComponent<exSprite>();
		barHealthLine = transform.FindChild("bar health line").GetComponent<exSprite>();
		barHealtX = barHealthBg.transform.localPosition.x;
		
		//ищем ослепление и замедление
		for(int i=0;i<transform.childCount; i++) {
			Transform trans = transform.GetChild(i);
			// The names are matched exactly, including the two spaces in "enemy  fire". Effects
			// start hidden and at a random frame, so several burning enemies do not animate in
			// sync.
			if (trans.name == "enemy electro" || trans.name == "enemy  fire") {
				trans.gameObject.SetActive(false);
				MovieClip mc = trans.GetComponent<MovieClip>();
				mc.initialize();
				Utilites.setLocalPosZ(mc.transform, -0.001f);
				mc.gotoAndPlay(UnityEngine.Random.Range(1, mc.totalFrames-1));
				if (trans.name == "enemy  fire") {
					fireEffs.Add(mc);
				} else {
					shockEffs.Add(mc);
				}
			}
		}
		
		this.level = level;
		mcEnemy = GetComponent<MovieClip>();
		if (mcEnemy!=null) {
			mcEnemy.initialize();
			if (mcEnemy.totalFrames>0) {
				mcEnemy.loop = false;
				// The integer Random.Range excludes walk2, so the walk starts somewhere in [walk1,
				// walk2).
				int frame = UnityEngine.Random.Range(walk1, walk2);
				mcEnemy.gotoAndPlay(frame);
			}
			
			// From here on updateAnimation runs once per clip frame.
			mcEnemy.onEnterFrame += HandleMcEnemyonEnterFrame;
		}
		
		// Whatever health initParams set becomes the full-bar reference.
		maxHealth = health;
		preHealth = health;
		
		// Adds a random shift scaled by the facing, so enemies stop at slightly different places.
		stopX+=Utilites.randomInt(-10, 40)*scaleX;
		// Places the enemy off the level's enemy edge, using the sprite's left bound plus 30, on
		// the side set by scaleX.
		x = -(level.enemyX-(GetComponent<exSprite>().boundingRect.xMin+30))*scaleX;
		// With the default speed of -1 this yields speed equal to scaleX.
		speed*=-scaleX;
		
		drawHealth();
		
	}

	/// <summary>
	/// Skipped outside play, so animation and shooting freeze while paused.
	/// </summary>
	void HandleMcEnemyonEnterFrame(object sender, EventArgs e) {
		if (level.state != GameState.GAME && level.state!=GameState.GAME_OVER)
			return;
		
		updateAnimation();
	}

	protected void drawCollideRadius() {
		foreach(CollideCircle cc in collideRadiuses) {
			cc.draw();
		}
	}
	
	/// <summary>
	/// The order matters: damage over time and movement first, then health is clamped to zero
	/// before the bar is drawn, then death is checked, and preHealth is pulled down last.
	/// </summary>
	public override void Update () {
		if (level.state != GameState.GAME && level.state!=GameState.GAME_OVER)
			return;
		
		if (preHealth <= 0) {
			preDeathTime+=Time.deltaTime;
		}
		
		if (preDeathTime > 2.5f && alive) {
			Debug.LogWarning("ALIVE ENEMY! "+name+";"+preHealth+";"+health);
			preHealth = health;
			preDeathTime = 0;
		}
		
		base.Update();
		
		//fire
		if (isFire && level.everySeconds(1)) {
			// Each one-second tick costs fireDamage and 1000 ms of burn time; at zero the effect
			// is removed.
			health-=fireDamage;
			fireTimeCounter-=1000;
			if (fireTimeCounter<=0) {
				removeFire();
			}
		}

		//shock
		if (isShock && level.everySeconds(1)) {
			health-=shockDamage*shockKof;
			shockTimeCounter-=1000;
			if (shockTimeCounter<=0) {
				removeShock();
			}
		}
		
		updateMove();
		// Clamped so the bar fraction in drawHealth never goes negative.
		if (health<0) {
			health = 0;	
		}
		drawHealth();
		drawEffects();
		
		// Deaths from fire or shock pass no bullet, so die records no bullet-specific counters.
		if (health<=0 && alive) {
			die(null);
			return;
		}
		
		if (preHealth>health) {
			preHealth = health;	
		}
		
		if (Input.GetKeyDown(KeyCode.LeftControl)) {
			drawCollideRadius();
		}
	}
	
	protected virtual void drawEffects() {
		// Walks backwards because removeEffect shrinks the list. A paused clip has finished and is
		// destroyed, and the others get z offsets by index, -0.01 for the first and -0.02 for the
		// second.
		for(int i=effects.Count-1; i>=0; i--) {
			MovieClip rast = effects[i];
			if (rast.paused) {
				removeEffect(rast);
			} else {
				Utilites.setLocalPosZ(rast.transform, -0.01f*i -0.01f);
			}
		}
	}
		
	
	protected virtual void updateMove() {
		// Sets the walk frame rate, 25 normally and 50 * 0.25 = 12.5 while shocked.
		fps = 25;
		if (state == 0) {
			float posX = x;
			// "Before the stop" means x is still short of stopX in the walking direction: below it
			// on the left side, above it on the right.
			bool beforeStop = (side == "left" && posX < stopX) || (side == "right" && posX > stopX);
			
			// After passing stopX the enemy keeps moving at half speed until the walk cycle
			// reaches walk2, so it does not freeze mid-stride, and only then switches to aiming.
			if (beforeStop || mcEnemy.currentFrame < walk2) {
				// Speed is in units per 1/24 second, so speed 1 with deltaTime 0.02 gives 0.02 *
				// 1000 / 24 ≈ 0.83, or about 0.21 while shocked.
				float step = speed * Time.deltaTime*1000/24;
				if (isShock) {
					step*=shockSlow;
					fps = 50*shockSlow;
				}
				if (!beforeStop) {
					step /= 2;
				}
				x+= step;
			} else {
				state = 1;
			}
		} 
	}
	
	/// <summary>
	/// State machine: walking loops walk1..walk2, aiming waits for aim2 or is skipped when there
	/// are no aim frames, shooting loops from shoot1 and fires at shootFrame, reloading holds on
	/// shoot1 until reloadCounter allows another shot, and dying clamps to die2 and fades.
	/// </summary>
	protected virtual void updateAnimation() {
		mcEnemy.play();
		if (state == 0) {
			if (walk2 != -1) {
				if (mcEnemy.currentFrame >= walk2+1) {
					mcEnemy.gotoAndPlay(walk1);
				}
			}
		}
		
		if (state == 1) {
			if (aim1 != -1) {
				if (mcEnemy.currentFrame >= aim2) {
					state = 2;
				}
			} else {
				state = 2;	
			}
		}
		
		// Restarts at shoot1 once the clip passes shoot2 or wraps to frame 1; landing on shoot1 or
		// frame 1 ends the shot and moves to state 3.
		if (state == 2) {
			if (shoot2 != -1) {
				if (mcEnemy.currentFrame >= shoot2+1 || mcEnemy.currentFrame == 1) {
					mcEnemy.gotoAndPlay(shoot1);
				}	
				
			}
			if (mcEnemy.currentFrame == shootFrame && !wasShoot)  {
				wasShoot = true;
				shoot();
			}
			if (mcEnemy.currentFrame == shoot1 || mcEnemy.currentFrame == 1) {
				state = 3;
			}
		} else {
			wasShoot = false;
		}
		
		// Converts one clip frame to milliseconds, for example fps 25 gives 40 ms, so reload time
		// follows animation frames rather than real time.
		int deltaTime = Mathf.RoundToInt(1/mcEnemy.fps * 1000);
		reloadCounter-=deltaTime;
		
		if (state == 3) {
			if (mcEnemy.currentFrame >= shoot1) {
				stopShootAnimation();
			}
			// A shocked enemy waits until reloadCounter falls below -shootSpeed * (1 - shockSlow),
			// which is -1500 by default, so a shot takes 3500 ms instead of 2000.
			if ((reloadCounter <= 0 && !isShock) || (reloadCounter<-shootSpeed*(1-shockSlow))) {
				state = 2;
				playShootAnimation();
				reloadCounter = (int)shootSpeed;
			}
		}
		
		if (state==4) {
			if (mcEnemy.currentFrame >= die2 && die2 > -1) {
				mcEnemy.gotoAndStop(die2);
			}
			
			if (mcEnemy.currentFrame == die2 || die2 == -1) {
				// dieAlpha starts at 2 and drops by 1.5 * Time.deltaTime on each clip frame; the
				// enemy is disposed once it reaches zero.
				sp.color = new Color(1,1,1, dieAlpha);
				dieAlpha-=1.5f*Time.deltaTime;
			}
			if (dieAlpha<=0) {
				dispose();	
			}
		}
	}
	
	protected virtual void stopShootAnimation () {
		mcEnemy.gotoAndStop(shoot1);
		mcEnemy.stop();
	}
	
	protected virtual void playShootAnimation() {
			mcEnemy.gotoAndPlay(shoot1+1);
	}
	
		
	protected void drawHealth() {
		bool drawTime = false;
		if (alive) {
			// Any drop in health since the last call shows the bar for 1500 units of
			// Level.deltaTime.
			if (health<lastHealth) {
				drawHealthCounter = 1500;
			}
			drawTime = drawHealthCounter>0;
			
			if (drawTime) {
				// The bar is only rescaled below full health, so a full bar keeps its authored
				// scale.
				float frac = health/maxHealth;
				if (frac<1) {
					barHealthLine.scale = new Vector2(frac, 1);
				}
				drawHealthCounter-=Level.deltaTime;
			}
			
			lastHealth = health;
		}
		
		// Both bars are hidden once dead or when the timer has run out.
		barHealthBg.renderer.enabled = alive && drawTime;
		barHealthLine.renderer.enabled = alive && drawTime;
	}
	
	public virtual void shoot() {
		// The damage property rolls again on each read, so the saved statistic and the health
		// taken from the level come from separate draws.
		Saves.curSaves.towerDamage+=Mathf.FloorToInt(damage);
		level.health-=damage;
		level.tower.addEffectRicoshet(this);
		SoundManager.playEnemyShoot(this);
	}	
	
	/// <summary>
	/// Returns false if already dead or on a miss, and true otherwise, including dummy hits that
	/// change nothing.
	/// </summary>
	public bool hit (float damage, Bullet bullet, bool isFireUp, bool isShockUp, bool isCritical, bool isDummy = false) {
		if (!alive) {
			return false;	
		}
		
		bool miss = false;
		int add = 0;
		Cannon cannon = bullet.cannon;
		// BulletEye hits count as cannon-less: no modifiers apply and the number is shown red.
		if (bullet is BulletEye) {
			cannon = null;
		}
		if (cannon is CannonMachineGun) {
			if ((float)modifers["gunIgnore"]>0) {
				miss = UnityEngine.Random.Range(0,1f)<(float)modifers["gunIgnore"]/100;	
			}
			add = Mathf.FloorToInt((float)modifers["gunAdd"]/100*damage);
		} else if (cannon is CannonHeavyGun) {
			if ((float)modifers["heavyIgnore"]>0) {
				miss = UnityEngine.Random.Range(0,1f) < (float)modifers["heavyIgnore"]/100;
			}
			add =  Mathf.FloorToInt((float)modifers["heavyAdd"]/100*damage);
		} else if (cannon is CannonSawGun) {
			//если от циркулярки приходит крит то увеличиваем урон еще в 2 раза
			//а если есть заморозка то удар просто считается критом
			if (isShock) {
				// A saw hit on a shocked enemy is forced critical: preHealth loses the original
				// damage and damage doubles before sawAdd is computed. A shocked enemy never rolls
				// sawIgnore.
				if (!isCritical) {
					isCritical = true;
					preHealth-=damage;
					damage*=2;
				}
			} else if ((float)modifers["sawIgnore"]>0) {
				miss = UnityEngine.Random.Range(0,1f)<(float)modifers["sawIgnore"]/100;
			}
			add = Mathf.FloorToInt((float)modifers["sawAdd"]/100*damage);
		} else if (cannon is CannonElectroGun) {
			if ((float)modifers["lightIgnore"]>0) {
				miss = UnityEngine.Random.Range(0,1f) < (float)modifers["lightIgnore"]/100;
			}
			add = Mathf.FloorToInt((float)modifers["lightAdd"]/100*damage);
		}
		
		// A miss adds the damage back to preHealth and leaves health untouched.
		if (miss && alive) {
			preHealth+=damage;
			if (isAir) {
				AutoRemoveText txt = (Instantiate(level.rastFactory.autoRemoveText) as GameObject).GetComponent<AutoRemoveText>();
				txt.initialize("ignore", 1300);
				
				// The label is set to "miss" inside this branch, so the "ignore" text passed to
				// initialize is replaced.
				if (isAir) {
					txt.textField.text = "miss";
				}
				txt.transform.position = new Vector3(barHealthBg.transform.position.x + barHealthBg.width/2,
													barHealthBg.transform.position.y + 5,
													transform.position.z );
				txt.transform.parent = transform.parent;
				
				txt.textField.fontInfo = txt.fonts[5];
				txt.color = new Color(1,0,0,1);
				
			}
			
			return false;
		} else {
			if (!isDummy) {
				health-=(damage+add);
				// preHealth only takes the bonus here; the base damage is not subtracted from it
				// in this method.
				preHealth-=(add);
				if (isFireUp) {
					fireUp();
				}
				if (isShockUp) {
					shockUp(false);
				}
				
				if (damage+add > 0) {
					// The number shown is all health lost since lastHealth was last set, for
					// example lastHealth 30 after a 10 + 2 hit shows 12.
					float d = lastHealth-health;
					
					AutoRemoveText txt = (Instantiate(level.rastFactory.autoRemoveText) as GameObject).GetComponent<AutoRemoveText>();
					txt.initialize(Mathf.FloorToInt(d).ToString(), 1300);
					txt.textField.fontInfo = txt.fonts[5];
					txt.textField.scale = new Vector2(0.9f,0.9f);
					txt.transform.position = new Vector3(barHealthBg.transform.position.x + barHealthBg.width/2,
														barHealthBg.transform.position.y + 5,
														transform.position.z );
					txt.transform.parent = transform.parent;
					// Critical hits are purple with a black outline, cannon-less hits are red, and
					// cannon hits are yellow, red against the enemy's weaknessFrom and blue
					// against its defenseFrom.
					if (cannon == null || isCritical) {
						if (isCritical) {
							txt.color = new Color(216/255f, 0, 1, 1);
						} else {
						  	txt.color = new Color(1,0,0,1);
						}
						
						if (isCritical) {
							txt.textField.useOutline = true;
							txt.textField.outlineColor = new Color(0, 0, 0, 1);
							txt.textField.outlineWidth = 1;
						}
					} else {
						Color red = new Color(1,0,0,1);
						Color blue = new Color (0, 100/255f, 180/255f, 1);
						Color yellow = new Color(1, 0.8f, 0, 1);
						txt.color = yellow;
						if (bullet!=null && bullet.cannon!=null) {
							if (bullet.cannon is CannonMachineGun) {
								if (enemyInfo.weaknessFrom == "machinegun") {
									txt.color = red;	
								} else if (enemyInfo.defenseFrom == "machinegun") {
									txt.color = blue;	
								}
							} else if (bullet.cannon is CannonHeavyGun) {
								if (enemyInfo.weaknessFrom == "heavygun") {
									txt.color = red;	
								} else if (enemyInfo.defenseFrom == "heavygun") {
									txt.color = blue;	
								}
							} else if (bullet.cannon is CannonSawGun) {
								if (enemyInfo.weaknessFrom == "saw") {
									txt.color = red;	
								} else if (enemyInfo.defenseFrom == "saw") {
									txt.color = blue;	
								}
							} else if (bullet.cannon is CannonElectroGun) {
								if (enemyInfo.weaknessFrom == "lightning") {
									txt.color = red;	
								} else if (enemyInfo.defenseFrom == "lightning") {
									txt.color = blue;	
								}
							}
						}
						

					}
					
					
				}
				
				
				
				// Only a real, non-dummy hit can kill, and it passes the bullet so die can credit
				// it.
				if (health<=0 && alive) {
					die(bullet);
				}
			}
			return true;
		}
	}
	
	protected virtual void die(Bullet bullet) {
		if (!alive) {
			return;	
		}
		
		// Counters are skipped in challenge mode. Birds only raise their own counter, and other
		// enemies count crits, chain kills past the first link, splash kills of enemies that were
		// not the heavy bullet's target, and saw crit kills on burning or shocked enemies.
		if (!Level.isChallenge) {
			if (!(this is Bird)) {
				Saves.curSaves.enemiesCount++;
				if (bullet!=null) {
					if (bullet.isCritical) {
						Saves.curSaves.enemiesCountCrit++;
					}
					if (bullet is BulletElectroGun1) {
						if (((BulletElectroGun1)bullet).chainInd>1) {
							Saves.curSaves.enemiesCountChain++;
						}
					}
					if (bullet is BulletHeavyGun) {
						if (bullet.target!=this) {
							Saves.curSaves.enemiesCountSplash++;
						}
					}
					if (bullet is BulletSawGun1 && bullet.isCritical) {
						if (isFire) {
							Achivements.critFire = true;
						}
						if (isShock) {
							Achivements.critShock = true;
						}
					}
				} 
			} else {
				Saves.curSaves.enemiesCountBirds++;
			}
		}
		
		// Reward is floored after the upgrade bonus, for example money 10 with an upgrade of 0.25
		// pays 12.
		int add = Mathf.FloorToInt(money + money*Upgrades.getUpgr("TOWER", "moneyEnemy"));
		level.money+=add;
		AutoRemoveText r = level.InstantiateObject(level.rastFactory.autoRemoveText).GetComponent<AutoRemoveText>();
		r.initialize("+"+add, 1000);
		r.textField.anchor = exPlane.Anchor.MidLeft;
		r.textField.fontInfo = r.fonts[1];
		r.textField.scale = new Vector2(0.6f, 0.6f);
		r.color = new Color(1, 167/255f, 2/255f, 1);
		r.transform.parent = level.panelLeft.transform;
		r.transform.localPosition = new Vector3(150, -97, -57.1f);

		// alive is cleared before the death animation, so later hit and die calls return at once
		// while the fade runs.
		alive = false;
		state = 4;
		removeFire();
		removeShock();
		createDieEffect();
		// Without die frames the enemy is disposed immediately; if die1 is past the clip's last
		// frame, the clip is left as it is and state 4 handles the fade.
		if (die1!=-1) {
			if (die1 <= mcEnemy.totalFrames) {
				mcEnemy.gotoAndPlay(die1);
			}
		} else {
			dispose();
		}
		
		SoundManager.playEnemyDie (this, bullet);
	}
	
	protected virtual void createDieEffect() {
		GameObject obj = level.InstantiateObject(level.rastFactory.instExplode);
		obj.transform.parent = mcEnemy.transform.parent;
		// The explosion is placed at the enemy's level position plus the selection rectangle
		// offset, slightly in front of the enemy.
		obj.transform.localPosition = new Vector3(levelX + selectRct.x, levelY + selectRct.y, transform.localPosition.z - 0.01f);
		obj.AddComponent<AutoRemoveObject>();
		level.addEffect(obj.GetComponent<MovieClip>());
	}

	/// <summary>
	/// Puts a second explosion at the target point and returns it to the caller; it only gets a
	/// random tilt on devices that are not low-end.
	/// </summary>
	protected GameObject createAirExplode() {
		GameObject obj = level.InstantiateObject(level.rastFactory.instExplode2);
		obj.transform.position = target.position;
		obj.transform.parent = mcEnemy.transform.parent;
		obj.AddComponent<AutoRemoveObject>();
		level.addEffect(obj.GetComponent<MovieClip>());
		if (!Utilites.isLowDevice()) {
			Utilites.setRotationZ(obj.transform, Utilites.randomNumber(-50, 50));
		}
		
		return obj;
	}
	 
	public virtual void dispose() {
		// Bullets aimed at this enemy are switched to free flight before the enemy leaves
		// level.enemies and its GameObject is destroyed.
		for(int i=0;i<level.bullets.Count;i++) {
			Bullet bullet = level.bullets[i];
			if (bullet.target == this) {
				bullet.isFreeFly = true;	
			}
		}
		level.enemies.Remove(this);
		Destroy(gameObject);
	}
}
