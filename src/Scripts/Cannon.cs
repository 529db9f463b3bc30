/*
 * Runs one turret block in the tower grid. It reads tier stats from per-tier ArrayLists, picks and
 * aims at enemies, runs a fire-and-reload state machine, and slides the block between cells. Two
 * update paths share state. Update runs every render frame: it moves the block, keeps a target,
 * turns the turret (setting canFire), refills ammo and pulses the upgrade icons. UpdateCannon,
 * subscribed to the turret clip's onEnterFrame, steps the shooting states once per animation
 * frame. Damage is reserved on the target's preHealth when a shot starts and handed back if the
 * shot is cancelled. Column 0 serves enemies with negative levelX and column 2 those with positive
 * levelX, while column 1 never fires and only aims straight and reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class Cannon : MonoBehaviour 
{
	/// <summary>
	/// Cell size in the grid: updateMove places the block at tower offset plus col * WIDTH and row
	/// * HEIGHT, getRect uses both as the hit box, and changeCol uses WIDTH to widen the targeting
	/// limit.
	/// </summary>
	public static float WIDTH = 90;
	public static float HEIGHT = 63;
	/// <summary>
	/// Milliseconds the turret keeps its last aim after losing a target before it swings back to
	/// zero; it is also the default reload.
	/// </summary>
	private const float timeToRotate = 3000;
    protected Transform reload_arrow;
    protected Transform bar_bullets;
    protected Transform bar_bullets_bg;
    protected exSprite exp_upgr1;
    protected exSprite exp_upgr2;
    protected exSprite exp_upgr3;

    public exSprite cannonSelect;

    public int totalMoney = 0;

    public int type = (int)WeaponType.WEPN_MACHINE_GUN;
    public Cell cell;

    public bool isAnimating = false;
    public Vector2 animDir = new Vector2();
    /// <summary>
    /// Number of upgrade icons to show minus one, set by setUpgrade: tier 0 gives 0, tier 1 gives
    /// 1, tiers 2 and 3 give 2, tiers 4 and 5 give 3.
    /// </summary>
    protected int upgradeCount = -1;
    public bool isPodval = false;

    // PARAMETRS
    public float health = 100;
    public float money = 100;
    public float minDmg = 1;
    public float maxDmg = 2;
    public float reload = timeToRotate;
    /// <summary>
    /// Magazine size is _bullets + _bulletsAdd; readParams overwrites both from the tier table and
    /// the "bullets" upgrade.
    /// </summary>
    protected int _bullets = 3;
    protected int _bulletsAdd = 3;
    protected float _speed = 2000;
    protected float _distance = 500;
    protected int damage;
    protected bool isCrit;
	
	protected ArrayList upgr;
	/// <summary>
	/// Tier tables, read by position in readParams: [0] health, [1] price, [2] a "min-max" damage
	/// string, [3] shot delay, [4] bullets, [5] reload time, [6] distance. Prices must stay boxed
	/// ints, because getUpgradePrice unboxes them with (int).
	/// </summary>
	protected ArrayList upgr1 = new ArrayList { 100, 100, "50-70", 2000, 3, 3000, 200, 111 }; 
	protected ArrayList upgr2 = new ArrayList { 100, 100, "50-70", 2000, 3, 3000, 200, 222 };
	protected ArrayList upgr3_1 = new ArrayList { 100, 100, "50-70", 2000, 3, 3000, 200, 333 };
	protected ArrayList upgr4_1 = new ArrayList { 100, 100, "50-70", 2000, 3, 3000, 200, 444 };
	protected ArrayList upgr3_2 = new ArrayList { 100, 100, "50-70", 2000, 3, 3000, 200, 333 };
	protected ArrayList upgr4_2 = new ArrayList { 100, 100, "50-70", 2000, 3, 3000, 200, 444 };
    /// <summary>
    /// Extra modifiers of the active tier, copied from one of the modifers1..4_2 tables in
    /// setUpgrade; getIsCrit reads its "critical" entry.
    /// </summary>
    public Hashtable modifers;

    protected Hashtable modifers1;
    protected Hashtable modifers2;
    protected Hashtable modifers3_1;
    protected Hashtable modifers4_1;
    protected Hashtable modifers3_2;
    protected Hashtable modifers4_2;

	/// <summary>
	/// Shooting state: 3 waits at the ready frame, WEPN_PRE_ATTACK plays a shot, 1 counts
	/// speedCounter down between shots, and CannonState.SLOW_SHOOTING is a full magazine reload.
	/// </summary>
	public int state;
	protected int speedCounter;
	public int bulletsCounter;
	protected int reloadCounter;
	
	protected float maxHealth;
	protected float rotationSpeed = 8;
	protected bool canFire;
	public MovieClip twr;
	public Transform twr_base;
	protected Transform bulletPos1;
	protected Transform bulletPos21;
	protected Transform bulletPos2;
	protected Transform bulletPos22;
	protected float maxDtAng = 5;
	protected float minAng = -75;
	protected float maxAng = 75;

	/// <summary>
	/// Slow one-bullet refill used in column 1: the counter grows at a third of the level time rate
	/// until it reaches oneBulletReloadTime, which readParams sets to reload / bullets.
	/// </summary>
	protected int oneBulletReloadCounter = 0;
	protected int oneBulletReloadTime;
	protected int oneBulletReloadSlow = 3;

    protected List<int> xOffsets;
    protected List<string> upgradesNames = new List<string> { "G 1", "G 2", "G 3-1", "G 3-2", "G 4-1", "G 4-2" };
    protected string upgradeName = "MG 1";
    public int upgradeInd;
    public float nextUpgrMinPrice;
    public bool canNextUpgrade;

    public Transform mcCannon;

	/// <summary>
	/// Last column changeCol was run for; updateMove compares it with cell.col so the side switch
	/// runs once per move.
	/// </summary>
	protected int prevCol = -1;
	
    // SPRITE FRAMES
	protected int shootFrame = 3;
	protected int readyShootFrame = 1;
	protected int reloadFrame = 1;

    // IND
    public Level level;
    public Enemy curEnemy;
    /// <summary>
    /// Farthest levelX the cannon will target: about -(distance + 135) in column 0 and +(distance +
    /// 135) otherwise; findEnemy uses it as its starting threshold.
    /// </summary>
    public float minEnemyX;

    protected float deltaTime = 0;

    private int upgrIconsAnimDir = 1;
    private float upgrIconsAlpha;
    /// <summary>
    /// Counts down from timeToRotate in milliseconds once the target is lost; while it is above
    /// zero the turret holds its aim.
    /// </summary>
    private float timeToRotateCounter = 0;
    protected float targetAngle; // угол поворота в данный момент
    protected float dtFireAngle = 3;  // угол, в пределах которого пушка может стрелять
	
	protected float animTime;
	protected float timeToShoot;
	protected float timeAfterShoot;

    public Tower tower;

    public bool isMoving = false;
    private float moveSpeed = 400;

    public Transform bg;

    public int row;
    public int col;

    /// <summary>
    /// Only the size is set here; getRect refreshes the position on each call.
    /// </summary>
    Rect bounds;

    public Cannon()
    {
        bounds = new Rect(0, 0, WIDTH, HEIGHT);
    }

    public float getUpgrParam(string n)
    {
        return Upgrades.getUpgr(upgradeName, n);
    }

    public virtual Vector3 getBulletPos()
    {
        return bulletPos1.position;
    }

    protected virtual Vector3 getBulletPos2()
    {
		return bulletPos2.position;
	}

    /// <summary>
    /// Tier base range plus the flat "dist" bonus of the current upgrade name.
    /// </summary>
    public float distance
    {
        get { return _distance + getUpgrParam("dist"); }
    }

    /// <summary>
    /// The "speed" upgrade is a fraction of the base delay: _speed 2000 with a bonus of 0.1 gives
    /// 2200, and UpdateCannon waits this long minus the animation time between shots.
    /// </summary>
    protected float speed
    {
        get { return _speed + getUpgrParam("speed") * _speed; }
    }

    /// <summary>
    /// Magazine size; with _bullets 3 and _bulletsAdd 1 it is 4.
    /// </summary>
    public int bullets
    {
        get { return Mathf.FloorToInt(_bullets + _bulletsAdd); }
    }

    public float getDamage()
    {
        return damage;
    }

    /// <summary>
    /// Adds the upgrade chance and the tier modifier, then compares it with
    /// Utilites.randomNumber(0, 1). modifers must already be set by setUpgrade, and its "critical"
    /// value must be a boxed float or the cast throws.
    /// </summary>
    public bool getIsCrit()
    {
        float param = getUpgrParam("critical");
        if (modifers.ContainsKey("critical"))
        {
            param += (float)modifers["critical"];
        }

        return Utilites.randomNumber(0, 1) < param;
    }

    public float getScaleX()
    {
        return twr.scaleX;
    }

    /// <summary>
    /// Index order is 0, 1, 3-1, 3-2, 4-1, 4-2. It matches upgradesNames and the setUpgrade switch,
    /// and null comes back for any other index.
    /// </summary>
    public ArrayList getUpgradeParams(int ind)
    {
        switch (ind)
        {
            case 0: return upgr1;
            case 1: return upgr2;
            case 2: return upgr3_1;
            case 3: return upgr3_2;
            case 4: return upgr4_1;
            case 5: return upgr4_2;
        }

        return null;
    }

    /// <summary>
    /// Price is the tier table's price plus the upgrade-name "price" bonus truncated to int, in the
    /// same index order as getUpgradeParams; out-of-range indices give 0.
    /// </summary>
    public int getUpgradePrice(int ind)
    {
		switch (ind)
		{
		case 0: return (int) upgr1[1] + (int) Upgrades.getUpgr(upgradesNames[0], "price");
		case 1: return (int) upgr2[1] + (int) Upgrades.getUpgr(upgradesNames[1], "price");
		case 2: return (int) upgr3_1[1] + (int) Upgrades.getUpgr(upgradesNames[2], "price");
		case 3: return (int) upgr3_2[1] + (int) Upgrades.getUpgr(upgradesNames[3], "price");
		case 4: return (int) upgr4_1[1] + (int) Upgrades.getUpgr(upgradesNames[4], "price");
		case 5: return (int) upgr4_2[1] + (int) Upgrades.getUpgr(upgradesNames[5], "price");
		}

        return 0;
    }

    /// <summary>
    /// Must run once the cell has been assigned, because setUpgrade and changeCol read cell.col.
    /// The child objects named here must exist on the prefab.
    /// </summary>
    public virtual void initialize(Level level)
	{
        reload_arrow = transform.FindChild("reloadArrow").transform;
        bar_bullets = transform.FindChild("bar ammo").transform;
        bar_bullets_bg = transform.FindChild("bar ammo bg").transform;
        exp_upgr1 = transform.FindChild("exp_upgr1").GetComponent<exSprite>();
        exp_upgr2 = transform.FindChild("exp_upgr2").GetComponent<exSprite>();
        exp_upgr3 = transform.FindChild("exp_upgr3").GetComponent<exSprite>();
        cannonSelect = transform.FindChild("cannon select").GetComponent<exSprite>();
        cannonSelect.gameObject.SetActive(false);

        // Subclasses fill the tier tables, modifiers and xOffsets here, and they must be ready
        // before setUpgrade below reads them.
        initializeData();

        this.level = level;
		tower = level.tower;

        // Turns the shared names into per-weapon ones, so "G 1" becomes "MG 1" for a machine gun
        // or "HG 3-1" for a heavy gun. This must happen before setUpgrade looks up prefabs and
        // upgrade values by name.
        string gunPrefix = "M";
        if (this is CannonHeavyGun)
        {
            gunPrefix = "H";
        }
        else if(this is CannonElectroGun)
        {
            gunPrefix = "E";
        }
        else if(this is CannonSawGun)
        {
            gunPrefix = "S";
        }

        for (int i = 0; i < upgradesNames.Count; i++)
        {
            upgradesNames[i] = gunPrefix + upgradesNames[i];
        }
        upgradeName = upgradesNames[0];

        setUpgrade(upgradeInd);

		bulletsCounter = bullets;
        
        // Converts clip length to milliseconds at 25 frames per second: a 10-frame clip gives 400
        // ms, and with shootFrame 3 the shot comes at 120 ms, leaving 280 ms.
        animTime = twr.totalFrames / 25f * 1000;
        timeToShoot = shootFrame / 25f * 1000;
        timeAfterShoot = animTime - timeToShoot;

        changeCol();
	}

    private void showStateInfo()
	{
		bar_bullets.renderer.enabled = true;
		bar_bullets_bg.renderer.enabled = true;
	}

	/// <summary>
	/// The ammo bar stays visible while this cannon is the block being dragged.
	/// </summary>
	public void hideStateInfo()
    {
        if (level.tower.dragBlock != this)
        {
            bar_bullets.renderer.enabled = false;
            bar_bullets_bg.renderer.enabled = false;
        }
	}
	
	// зависимые от типа параметры
	public virtual void initializeData()
	{
	}

    /// <summary>
    /// Loads the active tier table into the stat fields; setUpgrade must assign upgr first.
    /// </summary>
    protected void readParams()
    {
        health = System.Convert.ToSingle(upgr[0]);
        maxHealth = health;
        money = (int)upgr[1];
        _speed = System.Convert.ToSingle(upgr[3]);
        _bullets = (int)upgr[4];
        _bulletsAdd = Mathf.FloorToInt(getUpgrParam("bullets"));
        bulletsCounter = bullets;
        reload = System.Convert.ToSingle(upgr[5]);
        _distance = System.Convert.ToSingle(upgr[6]);
        // A "50-70" entry gives minDmg 50 and maxDmg 70.
        string[] dmg = ((string)upgr[2]).Split('-');
        minDmg = float.Parse(dmg[0]);
        maxDmg = float.Parse(dmg[1]);
        // Example: reload 3000 with 4 bullets gives 750 per bullet in the column-1 trickle refill.
        oneBulletReloadTime = Mathf.FloorToInt(reload / bullets);
    }

    /// <summary>
    /// Switches to tier ind. It replaces the turret prefab and keeps the old facing, works out
    /// which next tier is unlocked and its lowest price, reloads stats and refills the magazine.
    /// </summary>
    public virtual void setUpgrade(int ind)
    {
        upgradeInd = ind;
        upgradeName = upgradesNames[ind];

        // A scaleX of -1 on the old clip is carried over to the new one below.
        float oldScaleX = 1;
        if (mcCannon != null)
        {
            oldScaleX = twr.scaleX;
            Destroy(mcCannon.gameObject);
        }

        mcCannon = (Instantiate(level.rastFactory.getInstCannon(upgradeName)) as GameObject).transform;
        mcCannon.transform.parent = transform;
        mcCannon.transform.localScale = new Vector3(1, 1, 1);
        mcCannon.transform.localPosition = new Vector3(45, -32, -1);
        mcCannon.transform.FindChild("bg").gameObject.SetActive(false);

        twr = mcCannon.transform.FindChild("turr").GetComponent<MovieClip>();
        twr.initialize();
        Utilites.roundPosition(twr.transform);
        twr_base = mcCannon.transform.FindChild("floor").transform;
        Utilites.roundPosition(twr_base);

        // The new clip is a fresh object, so UpdateCannon is hooked to it here and driven by its
        // frames.
        twr.onEnterFrame += new System.EventHandler(UpdateCannon);
		
		bulletPos1 = twr.transform.FindChild("bullet pos");
        if (twr.transform.FindChild("bullet pos 2") != null)
        {
            bulletPos2 = twr.transform.FindChild("bullet pos 2");
        }
        if (twr.transform.FindChild("bullet pos 21") != null)
        {
            bulletPos21 = twr.transform.FindChild("bullet pos 21");
            bulletPos22 = twr.transform.FindChild("bullet pos 22");
        }

        // setMcCannonScaleX(false) flips a clip at scaleX 1, which restores the -1 facing the old
        // clip had.
        if (oldScaleX == -1)
        {
            setMcCannonScaleX(false);
        }

        changeCol();
        stopFire();
        speedCounter = 0;

        // The electro gun fires on its last frame.
        if (type == (int)WeaponType.WEPN_ELECTRO_GUN)
        {
            shootFrame = twr.totalFrames;
        }

        // Challenge levels use the level manager's unlock limits. Elsewhere the saved unlock list
        // of this weapon type sets them: ind2 is the highest tier reached on the "-2" branch and
        // ind1 on the "-1" branch.
        int ind1 = level.levelManager.maxUpgradeIndex1;
        int ind2 = level.levelManager.maxUpgradeIndex2;

        if (!Level.isChallenge)
        {
            List<string> saves;

            if (this is CannonMachineGun)
            {
                saves = Saves.curSaves.upgrMachineGunIndex;
            }
            else if (this is CannonHeavyGun)
            {
                saves = Saves.curSaves.upgrHeavyGunIndex;
            }
            else if (this is CannonSawGun)
            {
                saves = Saves.curSaves.upgrSawsIndex;
            }
            else
            {
                saves = Saves.curSaves.upgrLightningIndex;
            }

            // IndexOf matches whole entries: a list holding "1", "2" and "3-2" gives ind2 = 3 and,
            // with no "3-1", ind1 = 2.
            if (saves.IndexOf("4-2") > -1)
            {
                ind2 = 4;
            }
            else if (saves.IndexOf("3-2") > -1)
            {
                ind2 = 3;
            }
            else if (saves.IndexOf("2") > -1)
            {
                ind2 = 2;
            }
            else if (saves.IndexOf("1") > -1)
            {
                ind2 = 1;
            }
            else
            {
                ind2 = 0;
            }

            // Same ladder for the "-1" branch; "2" and "1" count for both branches.
            if (saves.IndexOf("4-1") > -1)
            {
                ind1 = 4;
            }
            else if (saves.IndexOf("3-1") > -1)
            {
                ind1 = 3;
            }
            else if (saves.IndexOf("2") > -1)
            {
                ind1 = 2;
            }
            else if (saves.IndexOf("1") > -1)
            {
                ind1 = 1;
            }
            else
            {
                ind1 = 0;
            }
        }

        // The tiers form a tree: 0 leads to 1, 1 leads to 2 (3-1) or 3 (3-2), 2 leads to 4 and 3
        // leads to 5. canNextUpgrade needs the next tier unlocked on a matching branch.
        switch (upgradeInd)
        {
            case 0:
                upgr = upgr1;
                modifers = modifers1;
                nextUpgrMinPrice = getUpgradePrice(1);
                canNextUpgrade = ind1 > 1 || ind2 > 1;
                upgradeCount = 0;
                break;
            case 1:
                upgr = upgr2;
                modifers = modifers2;
                nextUpgrMinPrice = getUpgradePrice(2);
                float tempPrice = getUpgradePrice(3);
                canNextUpgrade = ind1 > 2 || ind2 > 2;
                // nextUpgrMinPrice is the cheaper of the two branch prices, or the 3-2 price when
                // the 3-1 branch is still locked.
                if (tempPrice < nextUpgrMinPrice || ind1 <= 2)
                {
                    nextUpgrMinPrice = tempPrice;
                }
                upgradeCount = 1;
                break;
            case 2:
                upgr = upgr3_1;
                modifers = modifers3_1;
                nextUpgrMinPrice = getUpgradePrice(4);
                canNextUpgrade = ind1 > 3;
                upgradeCount = 2;
                break;
            case 3:
                upgr = upgr3_2;
                modifers = modifers3_2;
                nextUpgrMinPrice = getUpgradePrice(5);
                canNextUpgrade = ind2 > 3;
                upgradeCount = 2;
                break;
            case 4:
                upgr = upgr4_1;
                modifers = modifers4_1;
                nextUpgrMinPrice = 0;
                canNextUpgrade = false;
                upgradeCount = 3;
                break;
            case 5:
                upgr = upgr4_2;
                modifers = modifers4_2;
                nextUpgrMinPrice = 0;
                canNextUpgrade = false;
                upgradeCount = 3;
                break;
        }

        readParams();

        // Leaves the cannon ready and fully loaded after any tier change.
        state = 3;
        bulletsCounter = bullets;

        updateUpgradeIcons();
        updateState();
	}
	
	/// <summary>
	/// Runs only when there is no target; Unity's bool test treats a destroyed Enemy as none.
	/// </summary>
	public void findEnemy()
	{
		if (!curEnemy)
		{
            Enemy targetEnemy = null;
			Enemy availEnemy = null;
			float tempEnemyX = minEnemyX;
			float tempAvailEnemyX = minEnemyX;

            for (int enemInd = 0; enemInd < level.enemies.Count; enemInd++)
			{
                Enemy enemy = level.enemies[enemInd];
                if (!enemy.isActive)
                {
                    continue;
                }

				// The heavy gun skips air enemies.
				bool isEnemyTargetable = type != (int)WeaponType.WEPN_HEAVY_GUN || !enemy.isAir;
				if (isEnemyTargetable && enemy.alive && enemy.preAlive && canShootEnemy(enemy))
				{
                    // Only enemies on the cannon's side count, so column 1 never finds a target.
                    if (enemy.levelX < 0 && cell.col == 0 || enemy.levelX > 0 && cell.col == 2)
                    {
                        float forward = enemy.getForward();
                        // Keeps the enemy whose forward point is nearest to the tower, starting
                        // from minEnemyX: the largest forward in column 0 and the smallest in
                        // column 2.
                        if ((cell.col == 0 && forward > tempEnemyX) || (cell.col == 2 && forward < tempEnemyX))
                        {
                            targetEnemy = enemy;
                            tempEnemyX = forward;
                        }
                        // Tracks the nearest enemy that is not a Parashutist separately, so a
                        // parachutist is chosen only when nothing else is in reach.
                        if (!(enemy is Parashutist))
                        {
                            if ((cell.col == 0 && forward > tempAvailEnemyX) || (cell.col == 2 && forward < tempAvailEnemyX))
                            {
                                availEnemy = enemy;
                                tempAvailEnemyX = forward;
                            }
                        }
                    }
				}
			}

            if (availEnemy != null && targetEnemy is Parashutist)
            {
                curEnemy = availEnemy;
            }
            else if (targetEnemy != null)
            {
                curEnemy = targetEnemy;
            }
		}
	}
	
	/// <summary>
	/// Parachutists can be shot only once their y falls to -level.leftBound.y - 180 or below. Any
	/// enemy must also lie within minAng..maxAng, ±75 degrees from the turret's forward direction.
	/// </summary>
	protected bool canShootEnemy(Enemy e)
	{
		float ang = 0;
        if (e is Parashutist)
        {
            if (e.y > -level.leftBound.y - 180)
                return false;
        }

		ang = getAngToEnemy(e);
		return ang >= minAng && ang <= maxAng;
	}
	
	/// <summary>
	/// Called per animation frame of the turret clip. It plays the shot (WEPN_PRE_ATTACK), waits
	/// the shot delay (state 1) and waits for the ready frame (state 3). The order of the three
	/// blocks lets a state change take effect within the same frame.
	/// </summary>
	public virtual void UpdateCannon(object sender, System.EventArgs e)
	{
        if (level.state != GameState.GAME)
			return;
 
        // Frame length in seconds; state 1 subtracts it from speedCounter.
        deltaTime = 1f / twr.fps;

        // The clip returns to reloadFrame after a shot. An empty magazine then starts a full
        // reload, otherwise the cannon waits speed minus the animation time.
        if (state == (int)WeaponState.WEPN_PRE_ATTACK)
        {
            if (twr.currentFrame == reloadFrame)
            {
                twr.stop();
                if (bulletsCounter <= 0)
                {
                    state = CannonState.SLOW_SHOOTING;
                    reloadCounter = (int)reload;
                }
                else
                {
                    state = 1;
                    speedCounter = (int)(speed - animTime);
                }
            }
            // The shot goes off on its frame, and the magazine drops by one.
            if (twr.currentFrame == shootFrame)
            {
                shoot();
                bulletsCounter--;
            }
        }

        if (state == 1)
        {
            // At 25 fps each frame subtracts floor(0.04 * 1100) = 44 from speedCounter.
            speedCounter -= Mathf.FloorToInt(deltaTime * 1100);
            if (speedCounter <= 0)
            {
                state = 3;
                twr.play();
            }
        }

        // Column 1 rewinds the clip frame by frame to the ready pose, while the side columns play
        // forward to it.
        if (state == 3)
        {
            if (cell.col != 1)
            {
                twr.play();
            }
            else if (twr.currentFrame > 1)
            {
                twr.prevFrame();
            }

            if (twr.currentFrame == readyShootFrame)
            {
                twr.stop();

                // A shot starts only when rotateToPoint reported the aim within dtFireAngle, the
                // block is on a side column and not moving, and the target is alive. Damage is
                // reserved before the clip plays on.
                if (canFire && cell.col != 1 && !isAnimating && curEnemy && curEnemy.alive)
                {
                    state = (int)WeaponState.WEPN_PRE_ATTACK;
                    generateDamage();
                    twr.gotoAndPlay(readyShootFrame + 1);
                }
            }
        }
    }

    /// <summary>
    /// Per render frame. On game over or help screens it keeps finishing moves and levels the
    /// turret. Otherwise it retargets, turns the turret and runs reload, ammo bar and icon updates.
    /// </summary>
    public virtual void Update()
    {
        // No return here: control falls through and the GAME check below ends the frame for these
        // states.
        if (level.state == GameState.GAME_OVER || level.state == GameState.HELP)
        {
            updateMove();
            rotateToZero();
            if(twr.currentFrame == readyShootFrame)
            {
                twr.stop();
            }
        }

        if (level.state != GameState.GAME)
            return;

        updateMove();

        // The target is not swapped while reloading or mid-shot.
        if (state != CannonState.SLOW_SHOOTING && state != (int)WeaponState.WEPN_PRE_ATTACK) // если пушка не перезаряжается и не стреляет
        {
            if (!curEnemy || !curEnemy.alive || !curEnemy.preAlive)
            {
                curEnemy = null;
                findEnemy();
            }
        }

        if (curEnemy != null && state != (int)WeaponState.WEPN_PRE_ATTACK)
        {
            // Drops a target that has moved past the range limit on the cannon's side.
            if ((cell.col == 0 && curEnemy.levelX < minEnemyX) || (cell.col == 2 && curEnemy.levelX > minEnemyX))
            {
                curEnemy = null;
                findEnemy();
            }
        }

        updateRotation();
        updateState();
        drawBullets();
        updateUpgradeIcons();
	}

    /// <summary>
    /// Runs the full reload, the column-1 trickle refill and the timed side-column refill. The
    /// local deltaTime hides the field that UpdateCannon uses.
    /// </summary>
    public void updateState()
    {
        float deltaTime = 0f;
        reload_arrow.renderer.enabled = false;

        if (state == CannonState.SLOW_SHOOTING) //если перезаряжается
        {
            deltaTime = Level.deltaTime; //время прошедшее с последнего обновления

            // Column 1 reloads twice as fast, and the tower "speed" upgrade adds its fraction on
            // top: a bonus of 0.5 turns 10 into 15.
            if (cell.col == 1)
            {
                deltaTime *= 2;
            }
            deltaTime += deltaTime * Upgrades.getUpgr("TOWER", "speed"); 

            reloadCounter -= (int)deltaTime;
            reload_arrow.renderer.enabled = true;
            reload_arrow.Rotate(0, 0, -deltaTime / 2);

            // The magazine fills in proportion: reload 3000 with 1500 left gives 0.5, so 3 of 6
            // bullets.
            float reloadState = 1 - ((float)reloadCounter / reload);

            bulletsCounter = Mathf.FloorToInt(bullets * reloadState);
            if (reloadCounter <= 0)
            {
                state = 1; //то он снова стреляет
                // After a reload the next shot waits at most 1000.
                speedCounter = (int)(speed < 1000 ? speed : 1000); //если big speed, то можно отключить задержку
                bulletsCounter = bullets;
            }
        }
        else
        {
            // In column 1 one bullet comes back each time the counter reaches oneBulletReloadTime,
            // with time running at a third of the level rate.
            if (cell.col == 1 && bulletsCounter < bullets)
            {
                deltaTime = Level.deltaTime / oneBulletReloadSlow; //время прошедшее с последнего обновления	
                deltaTime += deltaTime * Upgrades.getUpgr("TOWER", "speed"); 

                oneBulletReloadCounter += (int)deltaTime;

                reload_arrow.renderer.enabled = true;
                reload_arrow.Rotate(0, 0, -deltaTime / 2);

                if (oneBulletReloadCounter >= oneBulletReloadTime)
                {
                    bulletsCounter++;
                    oneBulletReloadCounter = 0;
                }
            }
            else
            {
                // On the side columns one bullet is added every "reload" upgrade interval as timed
                // by level.everySeconds.
                if (level.everySeconds(getUpgrParam("reload")) && bulletsCounter < bullets)
                {
                    bulletsCounter++;
                    if (bulletsCounter > bullets)
                    {
                        bulletsCounter = bullets;
                    }
                }
                reload_arrow.renderer.enabled = false;
                oneBulletReloadCounter = 0;
            }
        }
    }
    /// <summary>
    /// Pulses the upgrade icons while the next tier is unlocked, affordable and below tier 4. The
    /// `upgrIconsAlpha &gt; 0` term lets a pulse fade to zero before the icons hide.
    /// </summary>
    private void updateUpgradeIcons()
    {
        bool show = (canNextUpgrade && level.money >= nextUpgrMinPrice) && upgradeInd < 4 || upgrIconsAlpha > 0;
        exp_upgr1.renderer.enabled = show;
        exp_upgr2.renderer.enabled = show && upgradeCount > 0;
        exp_upgr3.renderer.enabled = show && upgradeCount > 1;
        
        if (show)
        {
            // Alpha changes by 2 per second, so it rises from 0 to 1 in half a second and falls
            // back in the other half.
            upgrIconsAlpha += upgrIconsAnimDir * 2f * Time.deltaTime;
            if (upgrIconsAnimDir == 1 && upgrIconsAlpha >= 1)
            {
                upgrIconsAnimDir = -1;
            }
            if (upgrIconsAnimDir == -1 && upgrIconsAlpha <= 0)
            {
                upgrIconsAnimDir = 1;
            }
            if (upgrIconsAlpha < 0)
                upgrIconsAlpha = 0;

            exp_upgr1.color = new Color(exp_upgr1.color.r, exp_upgr1.color.g, exp_upgr1.color.b, upgrIconsAlpha);
            exp_upgr2.color = exp_upgr1.color;
            exp_upgr3.color = exp_upgr1.color;
        }
    }

    /// <summary>
    /// While the block is moving on a side column, rotation is frozen.
    /// </summary>
    protected virtual void updateRotation() // вращение пушки
    {
		if (isAnimating && cell.col != 1)
		{
			 return;
		}
        
        if (cell.col == 1 || state == CannonState.SLOW_SHOOTING)
        {
            rotateToZero();
        }
        else if (curEnemy)
        {
            // Seeing a target restarts the hold timer, so after losing it the turret keeps its aim
            // for timeToRotate milliseconds.
            timeToRotateCounter = timeToRotate;
            rotateToPoint(curEnemy.target.position.x, curEnemy.target.position.y, rotationSpeed);

            // A target outside ±75 degrees is dropped. If its shot is between the ready and shoot
            // frames, the reserved damage goes back to preHealth.
            if (targetAngle < minAng || targetAngle > maxAng)
            {
                if (curEnemy && curEnemy.alive && twr.currentFrame > readyShootFrame && twr.currentFrame <= shootFrame)
                {
                    curEnemy.preHealth += damage;
                }
                curEnemy = null;
            }
        }
        else if (timeToRotateCounter > 0)
        {
            timeToRotateCounter -= Time.deltaTime * 1000;
        }
        else
        {
            rotateToZero();
        }
    }

    /// <summary>
    /// Aims at a point 5 units ahead along the facing at the same height, which gives angle 0, at a
    /// third of the normal turn speed.
    /// </summary>
    protected void rotateToZero()
    {
        Vector3 zero = twr.transform.position;
        zero.x += 5 * twr.scaleX;
        rotateToPoint(zero.x, zero.y, rotationSpeed / 3);
    }

    /// <summary>
    /// Turns the turret toward a point by at most maxRotationSpeed degrees per 1/60 s. It sets
    /// targetAngle and canFire, the latter from the gap measured before this step.
    /// </summary>
    protected void rotateToPoint(float toX, float toY, float maxRotationSpeed)
    {
        targetAngle = getAngToPoint(toX, toY) * twr.scaleX;

        float curAngle = twr.transform.localRotation.eulerAngles.z;
        // Euler z comes as 0..360, and this maps it to -180..180 so it can be compared with
        // targetAngle.
        if (curAngle > 180)
        {
            curAngle -= 360;
        }

        float dt = targetAngle - curAngle;
        canFire = Mathf.Abs(dt) <= dtFireAngle;

        // Example: target 20, current 0, speed 8 at 60 fps gives a step of 8, so the turret
        // reaches 8 and canFire stays false until the gap is 3 or less.
        dt = Utilites.clamp(dt, -maxRotationSpeed, maxRotationSpeed);
        dt *= Time.deltaTime * 60;

        // Stops the step at the target instead of passing it.
        if (dt < 0 && ((curAngle + dt) < targetAngle))
        {
            dt = targetAngle - curAngle;
        }
        if (dt > 0 && ((curAngle + dt) > targetAngle))
        {
            dt = targetAngle - curAngle;
        }
        // The final angle stays within minAng..maxAng. Rotation is rebuilt from identity so the
        // angle is absolute.
        float newAngle = Utilites.clamp(curAngle + dt, minAng, maxAng);
        twr.transform.rotation = Quaternion.identity;
        twr.transform.Rotate(0, 0, newAngle);
    }
	
	protected float getAngToEnemy(Enemy e)
	{
		return getAngToPoint(e.target.position.x, e.target.position.y);
	}

	/// <summary>
	/// Multiplying dx by scaleX measures the angle from the turret's own forward direction, so 0
	/// means straight ahead whichever way it faces.
	/// </summary>
	protected float getAngToPoint(float toX, float toY)
	{
		Vector3 p = twr.transform.position;
		float dy = (toY - p.y);
        float dx = (toX - p.x) * twr.scaleX;	
		
		return Mathf.Atan2(dy, dx) / Utilites.RAD_TO_DEG;
	}
	
	/// <summary>
	/// Bar width is the loaded fraction, clamped to 0..1: 2 of 6 bullets gives 0.33.
	/// </summary>
	protected void drawBullets()
	{
        float value = Utilites.clamp(bulletsCounter / (float)bullets, 0, 1);
        bar_bullets.GetComponent<exSprite>().scale = new Vector2(value, 1);
	}
	
	/// <summary>
	/// Works out one shot's damage and reserves it on the target's preHealth. curEnemy must be set,
	/// which UpdateCannon checks before calling.
	/// </summary>
	protected void generateDamage()
	{
        // Example: a roll of 60 with a damage bonus of 0.1 gives 60 + 6 = 66, and a crit doubles
        // it to 132.
        damage = Utilites.randomInt(minDmg, maxDmg + 1);
        damage += Mathf.CeilToInt(damage * getUpgrParam("damage"));

        // критический
		isCrit = getIsCrit();
		if (isCrit)
		{
            damage *= 2;
		}

        // Armor is raised by the "armor" upgrade fraction: armor 10 with 0.5 removes 15. The
        // result never goes below zero.
        damage -= (int)(curEnemy.armor + curEnemy.armor * getUpgrParam("armor"));

        if (damage < 0)
        {
            damage = 0;
        }

        if (curEnemy) // дополнительная проверка на null
        {
            curEnemy.preHealth -= damage;
        }
	}
	
	protected virtual void shoot()
	{
    }
	
	/// <summary>
	/// Rearranges the block for its current column: facing, turret offset, icon and reload-arrow
	/// positions and range limit. It cancels any shot in progress.
	/// </summary>
	protected void changeCol() // при смене ячейки
	{
		// Recorded first so updateMove does not call this again for the same column.
		prevCol = cell.col;
        
        if(state != CannonState.SLOW_SHOOTING)
        {
            state = 3;
        }

        // A shot between the ready and shoot frames has reserved damage but not fired, so the clip
        // goes back to the ready frame and the damage is returned.
        if (twr.currentFrame > readyShootFrame && twr.currentFrame <= shootFrame)
        {
            twr.gotoAndStop(readyShootFrame);
            if (curEnemy && curEnemy.alive)
            {
                curEnemy.preHealth += damage;
            }
        }
		
        // With distance 500 the limit is -635 in column 0 and 635 otherwise.
        minEnemyX = cell.col == 0 ? -distance - WIDTH * 1.5f : distance + WIDTH * 1.5f;

        if(cell.col == 0)
        {
            setMcCannonScaleX(false);
            // With twr_base at local x 10, dx is 38 and the turret slides 38 to the left over 0.3
            // s; the icons and reload arrow move to x 72.
            float dx = 45 + twr_base.localPosition.x - 17;
            Vector3 pos = mcCannon.localPosition;
            pos.x -= dx;
            HOTween.To(mcCannon.transform, 0.3f, "localPosition", pos);
            Utilites.setLocalPosX(exp_upgr1.transform, 72);
            Utilites.setLocalPosX(exp_upgr2.transform, 72);
            Utilites.setLocalPosX(exp_upgr3.transform, 72);
            pos = reload_arrow.localPosition;
            pos.x = 72;
            reload_arrow.localPosition = pos;
        }
        else if(cell.col == 2)
        {
            setMcCannonScaleX(true);
            // With twr_base at local x 10, dx is 18 and the turret slides right; the icons and
            // reload arrow move to x 18.
            float dx = 73 - (45 + twr_base.localPosition.x);
            Vector3 pos = mcCannon.localPosition;
            pos.x += dx;
            HOTween.To(mcCannon.transform, 0.3f, "localPosition", pos);
            Utilites.setLocalPosX(exp_upgr1.transform, 18);
            Utilites.setLocalPosX(exp_upgr2.transform, 18);
            Utilites.setLocalPosX(exp_upgr3.transform, 18);
            pos = reload_arrow.localPosition;
            pos.x = 18;
            reload_arrow.localPosition = pos;
        }
        else
        {
            // The middle column never shoots, so the target is cleared and the turret is centred
            // at x 45.
            curEnemy = null;

            int offset = xOffsets[upgradeInd];
            if (mcCannon.transform.localScale.x == 1)
            {
                offset = (int)(Cannon.WIDTH - offset);
            }

            Vector3 pos = mcCannon.localPosition;
            pos.x = 45;
            HOTween.To(mcCannon.transform, 0.3f, "localPosition", pos);
        }
	}

    public void fire()
	{
		twr.play();
	}
	
	public void stopFire()
	{
		twr.gotoAndStop(1);
    }

    public void dispose()
    {
        level.DestroyObject(gameObject);
    }

	/// <summary>
	/// Flips the turret, its base and every bullet spawn point only when the facing differs from
	/// the requested one, so repeating the call does nothing.
	/// </summary>
	public void setMcCannonScaleX(bool toRight)
	{
        if ((toRight && twr.scaleX == -1) || (!toRight && twr.scaleX == 1))
        {
            Utilites.setScale(twr.transform, new Vector2(-1, 1));
            Utilites.setScale(twr_base.transform, new Vector2(-1, 1));
            Utilites.flipLocalX(bulletPos1);
            if (bulletPos2 != null)
            {
                Utilites.flipLocalX(bulletPos2);
            }
            if (bulletPos21 != null)
            {
                Utilites.flipLocalX(bulletPos21);
                Utilites.flipLocalX(bulletPos22);
            }
        }
	}

    /// <summary>
    /// Hit box from the block's x to x + WIDTH, and from HEIGHT below its y up to y.
    /// </summary>
    public Rect getRect()
    {
        bounds.x = transform.position.x;
        bounds.y = transform.position.y - HEIGHT;
        return bounds;
    }

    public bool containPoint(Vector3 point)
    {
        return getRect().Contains(point);
    }

    List<int> movePath;

    /// <summary>
    /// The path is a flat list of row, col pairs whose first pair is the cell being left;
    /// updateMove walks it pair by pair.
    /// </summary>
    public void moveTo(List<int> path)
    {
        movePath = path;
        isMoving = true;
        isAnimating = true;
    }

    /// <summary>
    /// Runs changeCol after a column change, then slides the block toward its current cell at
    /// moveSpeed per second.
    /// </summary>
    protected void updateMove()
    {
        if (prevCol != cell.col)
        {
            changeCol();
        }

        if (isMoving)
        {
            // Cells are laid out from the tower offset in WIDTH by HEIGHT steps.
            float targetX = tower.offsetX + col * Cannon.WIDTH;
            float targetY = tower.offsetY + row * Cannon.HEIGHT;

            Vector3 pos = transform.localPosition;
            pos.x = Mathf.MoveTowards(pos.x, targetX, moveSpeed * Time.deltaTime);
            pos.y = Mathf.MoveTowards(pos.y, targetY, moveSpeed * Time.deltaTime);
            transform.localPosition = pos;

            if (pos.x == targetX && pos.y == targetY)
            {
                // On arriving, the block goes on only if this is the last cell or the next one is
                // free. Otherwise it waits here and checks again next frame.
                if (movePath.Count == 2 || tower.cells[movePath[2]][movePath[3]].state == Cell.STATE_FREE)
                {
                    // Drops the cell just reached; the new head of the list becomes the next
                    // destination.
                    movePath.RemoveRange(0, 2);

                    if (movePath.Count > 0)
                    {
                        // The podval cell is row 0, column 1: the tower is told when the block
                        // leaves it and, after it occupies the next cell, when it enters it.
                        if (row == 0 && col == 1) // выходит из подвала
                        {
                            isPodval = false;
                            tower.onCannonLeavePodval();
                        }

                        // The old cell is freed and the next one marked busy before moving, so no
                        // other block can claim it.
                        tower.cells[row][col].state = Cell.STATE_FREE;

                        row = movePath[0];
                        col = movePath[1];
                        tower.cells[row][col].state = Cell.STATE_BUSY;
                        cell = tower.cells[row][col];

                        if (row == 0 && col == 1) // заходит в подвал
                        {
                            isPodval = true;
                            tower.onCannonEnterPodval(this);
                        }
                    }
                    else
                    {
                        // The path is used up; moving stops and the tower records the final cell.
                        isMoving = false;
                        isAnimating = false;
                        tower.moveBlockToCell(this, row, col);
                    }
                }
            }
        }
    }
}
