/*
 * Runs a bottom menu of four buy buttons, each of which pays a cannon type's price from the
 * level's money and adds a new cannon of that type to the tower. initialize must run first, since
 * it stores the level and hooks the button handlers. showForce tweens the panel in and refreshes
 * which buttons are usable, and hideAll tweens it out. Tween callbacks then settle state to
 * visible or hidden, and while shown, Update marks buttons the player cannot afford.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class BottomMenu : MonoBehaviour {
	public BuyButton btMachineGun;
	public BuyButton btHeavyGun;
	public BuyButton btSaws;
	public BuyButton btLightning;
	public int state = 0; // 0 - hidden, 1 - animating, 2 - visible
	public bool isVisible { get { return state != 0; } }
	private Level level;
	private float animTime = 0.5f;

	public void initialize(Level level)
	{
		this.level = level;
		
		btMachineGun.mi.onClick += btMachineGunClick;
		btHeavyGun.mi.onClick += btHeavyGunClick;
		btSaws.mi.onClick += btSawsClick;
		btLightning.mi.onClick += btLightningClick;
		
		initButton(btMachineGun);
		initButton(btHeavyGun);
		initButton(btSaws);
		initButton(btLightning);
		state = 0;
	}
	
	private void initButton(BuyButton bt)
	{
		bt.showUpgtadeIndex = false;
		bt.initialize();
		bt.gotoAndStop(1);
		bt.mi.onMouseDown += btMouseDown;
		bt.mi.onMouseOut += btMouseOut;
	}
	
	/// <summary>
	/// Moves a normal button (1) to pressed (2); other states are left alone, and mouse-out
	/// reverses it.
	/// </summary>
	private void btMouseDown(object sender, EventArgs e)
	{
		BuyButton bt = (sender as MouseInteractive).GetComponent<BuyButton>();
		if (bt.state == 1) bt.state = 2;
	}
	
	private void btMouseOut(object sender, EventArgs e)
	{
		BuyButton bt = (sender as MouseInteractive).GetComponent<BuyButton>();
		if (bt.state == 2) bt.state = 1;
	}
	
	private void btMachineGunClick(object sender, EventArgs e)
	{
		// Buying needs enough money and a button state below 3; 1 is normal, 2 is pressed, and
		// checkForBuy sets 3 when money is short.
		if (level.money >= CannonMachineGun.price  && btMachineGun.state < 3)
		{
			hideAll();

			// minus money
			level.money -= CannonMachineGun.price;
			
			// create cannon
			GameObject instObj = Instantiate(level.tower.instCannon) as GameObject;
			// The cannon is a copy of the tower's cannon prefab with the chosen cannon component
			// added; the other handlers repeat this with their own type and price.
			Cannon cannon = instObj.AddComponent<CannonMachineGun>();

			// add cannon
			level.tower.addCannon(0, 1, cannon);
		}
	}
	
	private void btHeavyGunClick(object sender, EventArgs e)
	{
		if (level.money >= CannonHeavyGun.price && btHeavyGun.state < 3)
		{
			hideAll();
			
			// minus money
			level.money -= CannonHeavyGun.price;
			
			// create cannon
			GameObject instObj = Instantiate(level.tower.instCannon) as GameObject;
			Cannon cannon = instObj.AddComponent<CannonHeavyGun>();
			
			// add cannon
			level.tower.addCannon(0, 1, cannon);
		}
	}
	
	private void btSawsClick(object sender, EventArgs e)
	{
		if (level.money >= CannonSawGun.price  && btSaws.state < 3)
		{
			hideAll();
			
			// minus money
			level.money -= CannonSawGun.price;
			
			// create cannon
			GameObject instObj = Instantiate(level.tower.instCannon) as GameObject;
			Cannon cannon = instObj.AddComponent<CannonSawGun>();
			
			// add cannon
			level.tower.addCannon(0, 1, cannon);
		}
	}
	
	private void btLightningClick(object sender, EventArgs e)
	{
		if (level.money >= CannonElectroGun.price  && btLightning.state < 3)
		{
			hideAll();
			
			// minus money
			level.money -= CannonElectroGun.price;
			
			// create cannon
			GameObject instObj = Instantiate(level.tower.instCannon) as GameObject;
			Cannon cannon = instObj.AddComponent<CannonElectroGun>();

			// add cannon
			level.tower.addCannon(0, 1, cannon);
		}
	}

	/// <summary>
	/// Toggles the menu: a hidden menu is shown, while a visible or animating one is hidden.
	/// </summary>
	public void showBuyButtons()
	{
		if (state == 0)
		{
			showForce();
		}
		else
		{
			hideAll();
		}
	}

	public void showForce()
	{
		// Returns when the menu is already fully shown or the game or level has ended; a menu
		// still animating (state 1) can be shown again.
		if (state == 2 || level.state == GameState.GAME_COMPLETE || level.state == GameState.GAME_OVER ||
			level.state == GameState.LEVEL_COMPLETE) return;

		state = 1;
		// Tweens to y -250 with an overshooting ease, and onShow sets state 2 when it ends.
		Tweener t = HOTween.To(transform, animTime,
		                        new TweenParms()
		                        .Prop("position", new Vector3(0, -250, transform.position.z))
		                        .Ease(EaseType.EaseOutBack)
		                        .OnComplete(onShow));

        btMachineGun.price = CannonMachineGun.price;
        btHeavyGun.price = CannonHeavyGun.price;
        btSaws.price = CannonSawGun.price;
        btLightning.price = CannonElectroGun.price;

        btMachineGun.visible = true;
        btHeavyGun.visible = true;
        btSaws.visible = true;
        btLightning.visible = true;

		updateButtonsState();
	}

	private void onHide()
	{
		state = 0;
	}
	
	private void onShow()
	{
		state = 2;
	}

	public void updateButtonsState()
	{
		bool isChallenge = level.levelManager.isChallenge;
		SavesProfile sp = Saves.curSaves;

		// A button is inactive when the buy-menu hint flag is off, when a challenge level
		// disallows the weapon, or, outside challenges, when its upgrade string holds no "1". For
		// the later three weapons, that last case also needs the level index below 2, 8 or 5; for
		// example, the heavy gun at level index 3 is active without an upgrade.
		if (!HintPanels.buyMenuShow || (!LevelChallengeSettings.machinegun && isChallenge || !isChallenge && sp.upgrMachineGunIndex.IndexOf("1") == -1))
		{
			btMachineGun.state = BottomItemState.INACTIVE;
		}
		else
		{
			btMachineGun.state = 1;
		}

		if (!HintPanels.buyMenuShow || (!LevelChallengeSettings.heavygun && isChallenge || !isChallenge && sp.upgrHeavyGunIndex.IndexOf("1") == -1 && Level.levelIndex < 2))
		{
			btHeavyGun.state = BottomItemState.INACTIVE;
        }
		else
		{
			btHeavyGun.state = 1;
		}

		if (!HintPanels.buyMenuShow || (!LevelChallengeSettings.saws && isChallenge || !isChallenge && sp.upgrSawsIndex.IndexOf("1") == -1 && Level.levelIndex < 8))
		{
			btSaws.state = BottomItemState.INACTIVE;
		}
		else
		{
			btSaws.state = 1;
		}

        if (!HintPanels.buyMenuShow || (!LevelChallengeSettings.lightning && isChallenge || !isChallenge && sp.upgrLightningIndex.IndexOf("1") == -1 && Level.levelIndex < 5))
        {
            btLightning.state = BottomItemState.INACTIVE;
        }
		else
		{
			btLightning.state = 1;
		}
    }

	public void hideAll()
	{
		if (state == 2 || state == 1)
		{
			Tweener t = HOTween.To(transform, animTime,
			                       new TweenParms()
			                       .Prop("position", new Vector3(0, -425, transform.position.z))
			                       .OnComplete(onHide));
			// State stays 1 until the tween ends and onHide sets 0.
			state = 1;
		}
	}

	public void Update()
	{
		if (state == 0) return;

		checkForBuy(btMachineGun);
		checkForBuy(btHeavyGun);
		checkForBuy(btSaws);
		checkForBuy(btLightning);
	}

	/// <summary>
	/// Keeps a button between normal (1) and unaffordable (3) as money changes; a pressed button
	/// (2) that can no longer be afforded also becomes 3.
	/// </summary>
	private void checkForBuy(BuyButton bt)
	{
		if (bt.state == BottomItemState.INACTIVE) return;

		if (level.money < bt.price)
		{
			if (bt.state != 3)
			{
				bt.state = 3;
			}
		}
		else
		{
			if (bt.state == 3)
			{
				bt.state = 1;
			}
		}
	}
}
