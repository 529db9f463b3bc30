/*
 * Shows the upgrade-or-sell menu for one cannon and takes its money. show works out the next
 * upgrade indices from the cannon's upgradeInd, prices and enables the buttons, and slides the
 * menu up; when the tween completes, onShow sets state 2. Update keeps the buttons' affordability
 * current while a cannon is held. A click acts only in state 2: it pays, starts hideAll and hands
 * the work to the tower. hideAll slides the menu down, and onHide returns state to 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

// The basement menu for the cannon standing on the lift: upgrade it (one branch, or two after the
// second level) for money, within what the laboratory (or the challenge level) allows, or sell it.
public class BottomUpgradeMenu : MonoBehaviour {
	public BuyButton btUpgrade1;
	public BuyButton btUpgrade2;
	public BuyButton btSell;
	public int state = 0; // 0 - hidden, 1 - animating, 2 - visible
	private Level level;
	private Cannon cannon;
	private int upgrInd1, upgrInd2;
	private float animTime = 0.5f;

	public void initialize(Level level)
	{
		this.level = level;

		// Each initialize call adds these handlers again, so it is meant to run once and before
		// any show.
		btUpgrade1.mi.onClick += btUpgrade1Click;
		btUpgrade2.mi.onClick += btUpgrade2Click;
		btSell.mi.onClick += btSellClick;

		initButton(btUpgrade1);
		initButton(btUpgrade2);
		initButton(btSell);
		state = 0;
	}

	private void initButton(BuyButton bt)
	{
		bt.showUpgtadeIndex = true;
		bt.initialize();
		bt.gotoAndStop(1);
	}

	public void show(Cannon cannon)
	{
		// Once the level has ended, no menu opens.
		if (level.state == GameState.GAME_OVER || level.state == GameState.LEVEL_COMPLETE || level.state == GameState.GAME_COMPLETE) return;

		this.cannon = cannon;

		// the upgrade tree: 0 -> 1 -> 2 (3-1) -> 4 (4-1), or 1 -> 3 (3-2) -> 5 (4-2)
		upgrInd1 = -1;
		upgrInd2 = -1;
		// For example, upgradeInd 1 offers 2 on the first button and 3 on the second; upgradeInd 3
		// offers only 5 on the second; 4, 5 or higher leave both at -1, hidden.
		if (cannon.upgradeInd == 0) upgrInd1 = 1;
		else if (cannon.upgradeInd == 1) { upgrInd1 = 2; upgrInd2 = 3; }
		else if (cannon.upgradeInd == 2) upgrInd1 = 4;
		else if (cannon.upgradeInd == 3) upgrInd2 = 5;

		setButton(btUpgrade1, upgrInd1);
		setButton(btUpgrade2, upgrInd2);
		// The sale pays half of everything spent, in integer division: totalMoney 151 sells for
		// 75.
		btSell.price = cannon.totalMoney / 2;
		btSell.visible = true;
		btSell.state = 1;

		// A show while already visible only refreshes the buttons; otherwise the menu tweens up to
		// y -250.
		if (state != 2) {
			state = 1;
			HOTween.Kill(transform);
			HOTween.To(transform, animTime, new TweenParms()
			           .Prop("position", new Vector3(0, -250, transform.position.z))
			           .Ease(EaseType.EaseOutBack)
			           .OnComplete(onShow));
		}
	}

	void setButton(BuyButton bt, int ind)
	{
		bt.visible = ind > -1;
		if (ind == -1) return;
		bt.price = cannon.getUpgradePrice(ind);
		// State 1 means allowed and affordable, 3 means allowed but too dear, and INACTIVE means
		// the upgrade is not allowed.
		bt.state = isAllowed(ind) ? (level.money >= bt.price ? 1 : 3) : BottomItemState.INACTIVE;
	}

	// as Cannon.setUpgrade reads it: the highest upgrade of each branch bought in the laboratory
	bool isAllowed(int ind)
	{
		int ind1 = level.levelManager.maxUpgradeIndex1;
		int ind2 = level.levelManager.maxUpgradeIndex2;
		// Challenge levels keep the level manager's limits; otherwise the cannon type's saved
		// laboratory list decides, and any type not matched uses the lightning list.
		if (!Level.isChallenge) {
			List<string> saves = cannon.type == (int)WeaponType.WEPN_MACHINE_GUN ? Saves.curSaves.upgrMachineGunIndex :
				cannon.type == (int)WeaponType.WEPN_HEAVY_GUN ? Saves.curSaves.upgrHeavyGunIndex :
				cannon.type == (int)WeaponType.WEPN_SAW ? Saves.curSaves.upgrSawsIndex : Saves.curSaves.upgrLightningIndex;
			ind1 = branchIndex(saves, "4-1", "3-1");
			ind2 = branchIndex(saves, "4-2", "3-2");
		}

		// Trace: saves hold "3-1" but not "4-1", so ind1 is 3; index 2 is allowed (3 > 2), index 4
		// is not (3 > 3 fails). Index 1 needs either branch above 1, that is, "2" bought.
		if (ind == 1) return ind1 > 1 || ind2 > 1;
		if (ind == 2) return ind1 > 2;
		if (ind == 3) return ind2 > 2;
		if (ind == 4) return ind1 > 3;
		return ind2 > 3;
	}

	int branchIndex(List<string> saves, string up4, string up3)
	{
		// The highest purchase is checked first, so a list holding both "3-1" and "4-1" gives 4.
		if (saves.IndexOf(up4) > -1) return 4;
		if (saves.IndexOf(up3) > -1) return 3;
		if (saves.IndexOf("2") > -1) return 2;
		if (saves.IndexOf("1") > -1) return 1;
		return 0;
	}

	private void btUpgrade1Click(object sender, EventArgs e)
	{
		upgrade(btUpgrade1, upgrInd1);
	}

	private void btUpgrade2Click(object sender, EventArgs e)
	{
		upgrade(btUpgrade2, upgrInd2);
	}

	void upgrade(BuyButton bt, int ind)
	{
		// Payment only goes through when the menu is fully shown, the slot exists, the button is
		// neither too dear nor locked, the money is there and the tower is not animating.
		if (state != 2 || ind == -1 || bt.state >= 3 || level.money < bt.price || level.tower.isAnimating) return;

		level.money -= bt.price;
		// totalMoney grows with each upgrade, so a later sale refunds half of it as well.
		cannon.totalMoney += bt.price;
		hideAll();
		level.tower.upgradeCannon(cannon, ind);
	}

	private void btSellClick(object sender, EventArgs e)
	{
		if (state != 2 || btSell.state >= 3 || level.tower.isAnimating) return;

		level.money += btSell.price;
		hideAll();
		level.tower.removeCannon(cannon);
		// Dropping the cannon stops Update from refreshing the buttons.
		cannon = null;
	}

	public void hideAll()
	{
		// Both visible and mid-animation menus slide down to y -425; state stays 1 until onHide
		// sets 0.
		if (state == 2 || state == 1)
		{
			HOTween.Kill(transform);
			HOTween.To(transform, animTime, new TweenParms()
			           .Prop("position", new Vector3(0, -425, transform.position.z))
			           .OnComplete(onHide));
			state = 1;
		}
	}

	private void onHide()
	{
		state = 0;
	}

	private void onShow()
	{
		state = 2;
	}

	public void Update()
	{
		if (state == 0 || cannon == null) return;

		checkForBuy(btUpgrade1);
		checkForBuy(btUpgrade2);
	}

	private void checkForBuy(BuyButton bt)
	{
		if (!bt.visible || bt.state == BottomItemState.INACTIVE) return;

		// The button flips between 1 and 3 as money changes; a button in state 2 is left alone
		// unless money drops below the price.
		if (level.money < bt.price) bt.state = 3;
		else if (bt.state == 3) bt.state = 1;
	}
}
