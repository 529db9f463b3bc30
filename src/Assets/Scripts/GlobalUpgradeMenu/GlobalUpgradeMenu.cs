/*
 * Runs the upgrade laboratory screen of the main menu: tabs for the tower and four guns, a tree of
 * upgrade buttons, a detail panel with a buy button, and undo, reset and done buttons. initialize
 * wires every handler and opens the machine-gun tab. selectTab sets pref and upgrIndex, which
 * every later handler reads, then lays out the buttons and simulates a press on the first one.
 * HandleMonMouseDown stores curItem, which updateCurItem and the buy handler dereference.
 * Purchases write into Saves.curSaves through upgrIndex. Update runs a one-time tutorial state
 * machine until its save flag is set, and after that handles the Android back button.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Holoville.HOTween;

public class GlobalUpgradeMenu : MonoBehaviour
{
    public bool isShow;

    public GameObject bgLineDamage, bgLineAmmo, bgLineFireSpeed, bgLineDistance;

    public exSpriteFont txtCurrentResearch;

    public GameObject partsBigInst, smallPartsInst;

    public exButton btShop;
    public PanelShop panelShop;
    public PanelInfo panelResetTp;
    public PanelInfo panelBuyMoreTp;
    public PanelYesNo panelYesNo;

    public exSpriteFont txtFeature1, txtFeature2, txtLockedMax;

    public Transform ipadGear1, ipadGear2;

    /// <summary>
    /// Only indices 0 to 5 are wired by selectTab, so the array must hold at least six buttons; the
    /// loops touch every element, so none may be null.
    /// </summary>
    public UpgrButton[] buttonsUpgr = new UpgrButton[15];
    /// <summary>
    /// One-letter prefix of the open tab as set by selectTab: "b", "m", "h", "l" or "s". It is
    /// joined with a button's nDigits to form keys such as "m2" or "b3-1".
    /// </summary>
    public string pref = "b";

    public Transform btSelector;
    public Transform containerTop, containerBottom;
    public exButtonText btDone,btUndo, btReset;
    public exCheckbox btCurSelected;
    public exCheckbox btTower, btMG, btHG, btEG, btSG;
    public exSprite iconHG, iconEG, iconSG;
    public Transform cornerH;
    public exSpriteBorder cornerB;
    /// <summary>
    /// Set by selectTab and HandleMonMouseDown; updateCurItem and HandleBtBuyUpgradeonClick read it
    /// without a null check, so a tab must be selected first.
    /// </summary>
    UpgrButton curItem;

    public UpgrIcon upgr1Icon, upgr2Icon, upgr3Icon;
    public exSpriteFont txtTowerPoints, textUpgradeName1, textUpgradeName2, textUpgradeDescr, txtDamage, txtAmmo, txtFireSpeed, txtDistance, txtUDamage, txtUAmmo, txtUFireSpeed, txtUDistance;
    public btBuy btBuyUpgrade;
    /// <summary>
    /// Holds the same list object as one of Saves.curSaves' per-tab lists, so adding to it changes
    /// the save profile directly.
    /// </summary>
    public List<string> upgrIndex;
    public MainMenu mainMenu;
    /// <summary>
    /// Total of unseen upgrades over all five tabs, recomputed from zero by updateNewIcons.
    /// </summary>
    public int countNew;

    public void updateAndroidInput() {
    }

    /// <summary>
    /// Tutorial bookkeeping: positions captured at tutorial step 0 so the tutorial can put the
    /// moved objects back at its end.
    /// </summary>
    Vector3 btUpgrPos; 
    Vector3 btBuyPos;
    Vector3 btDonePos;
    Vector3 linePos;
    public HintsCloud hintsCloud;
    public Transform bgUpgrade;
    public AlphaController hintYourMoney;
    /// <summary>
    /// Tutorial step from 0 to 8, advanced only by updateHelp.
    /// </summary>
    int upgrState = 0;
    /// <summary>
    /// Seconds accumulated while the tutorial runs; reset only at steps 4 and 6, so steps 1 and 2
    /// compare against the time since the tutorial started.
    /// </summary>
    float counter;

    /// <summary>
    /// Adds each handler with +=, so every call adds another subscription of each one.
    /// calcNewCannonOpen runs before the first tab is selected, so unlocked guns are already in the
    /// save lists and locked tabs are disabled when the buttons are built.
    /// </summary>
    public void initialize(MainMenu mm)
    {
        mainMenu = mm;

        
        // Only the two known phone camera sizes shift the top and bottom containers; any other
        // size keeps the layout positions.
        if (Utilites.isPhone)
        {
            if(Utilites.cameraSize == Utilites.cameraSizeIPhone)
            {
                Utilites.setLocalPosY(containerTop, -39f);
                Utilites.setLocalPosY(containerBottom, 45f);
            }
            else if(Utilites.cameraSize == Utilites.cameraSizeIPhone5)
            {
                Utilites.setLocalPosY(containerTop,  -63f);
                Utilites.setLocalPosY(containerBottom, 65f);
            }
        }
        
        if (Utilites.isPhone)
        {
            ipadGear1.gameObject.SetActive(false);
            ipadGear2.gameObject.SetActive(false);
        }

        btMG.isChecked = true;
        btTower.onCheckedChange += onTabCheckedChange;
        btMG.onCheckedChange += onTabCheckedChange;
        btHG.onCheckedChange += onTabCheckedChange;
        btEG.onCheckedChange += onTabCheckedChange;
        btSG.onCheckedChange += onTabCheckedChange;

        calcNewCannonOpen();

        // btCurSelected is still null here, so onTabCheckedChange does not return early and
        // selectTab builds the machine-gun view.
        onTabCheckedChange(btMG, null);
        // Every upgrade button must carry a MouseInteractive component; its mouse-down event is
        // the only path into HandleMonMouseDown apart from selectTab's simulated press.
        for (int i = 0; i < buttonsUpgr.Length; i++)
        {
            MouseInteractive mi = buttonsUpgr[i].GetComponent<MouseInteractive>();
            mi.onMouseDown += HandleMonMouseDown;
        }

        btBuyUpgrade.onClick += HandleBtBuyUpgradeonClick;

        btUndo.onClick +=HandleBtUndoonClick;
        btReset.onClick +=HandleBtResetonClick;
        // Done closes the screen; during the tutorial btDoneClick2 is also subscribed, and both
        // handlers run on the same click.
        btDone.onClick += hide;

        panelBuyMoreTp.btOk.onClick += showShop;
        btShop.onClick += showShop;

        updateNewIcons();

        // Runs before each localization of the description; multiline layout is turned off only
        // for Chinese.
        textUpgradeDescr.GetComponent<exSpriteFontAutoSize>().OnBeforeProcessText = onBeforeLocalize;
    }

    void onBeforeLocalize() {
        textUpgradeDescr.useMultiline = !Languages.Instance.isChineseLang();
    }

    /// <summary>
    /// Each call grants "m1" and "b0" again. A gun is granted its first level only once, checked by
    /// "1" in that gun's save list, when levelIndex reaches 3 for heavy, 6 for lightning and 9 for
    /// saws. Below a threshold the tab is locked. Example: levelIndex 7 grants heavy and lightning
    /// if they are missing and locks only the saws tab.
    /// </summary>
    void calcNewCannonOpen()
    {
        int levelIndex = Saves.curSaves.calcLevelIndex();
        Saves.curSaves.addBuyedUpgrade("m", "1");
        Saves.curSaves.addBuyedUpgrade("b", "0");

        if (levelIndex >= 3)
        {
            if (Saves.curSaves.upgrHeavyGunIndex.IndexOf("1") == -1)
            {
                Saves.curSaves.addBuyedUpgrade("h", "1");
                Saves.curSaves.upgrHeavyGunIndex.Add("1");
            }
        }
        else
        {
            setLockedBt(btHG, iconHG);
        }

        if (levelIndex >= 6)
        {
            if (Saves.curSaves.upgrLightningIndex.IndexOf("1") == -1)
            {
                Saves.curSaves.addBuyedUpgrade("l", "1");
                Saves.curSaves.upgrLightningIndex.Add("1");
            }
        }
        else
        {
            setLockedBt(btEG, iconEG);
        }

        if (levelIndex >= 9)
        {
            if (Saves.curSaves.upgrSawsIndex.IndexOf("1") == -1)
            {
                Saves.curSaves.addBuyedUpgrade("s", "1");
                Saves.curSaves.upgrSawsIndex.Add("1");
            }
        }
        else
        {
            setLockedBt(btSG, iconSG);
        }
    }

    /// <summary>
    /// Clears isShow at once; saving, the camera move and the return to the map happen in the
    /// coroutine.
    /// </summary>
    public void hide(object sender, EventArgs e)
    {
        isShow = false;
        StartCoroutine(hideCourutine());
    }

    /// <summary>
    /// Saves before the fade. The 0.6 s wait lets the solid shadow cover the screen before the
    /// camera jumps back to x = 0, y = 0 with its own z. The cannon panel on the map is refreshed
    /// last so it shows the new upgrades.
    /// </summary>
    IEnumerator hideCourutine()
    {
        Saves.save();
        mainMenu.backBg.showShadowSolid();
        
        yield return new WaitForSeconds(0.6f);

        mainMenu.camera.transform.position = new Vector3(0, 0, mainMenu.camera.transform.position.z);

        mainMenu.backBg.hideShadowSolid();

        mainMenu.state = MainMenuState.MAP;

        (mainMenu.map.panelEnc.containerCannons).GetComponent<PanelEncContainerCannons>().updateGUI();

    }

    /// <summary>
    /// Hides the money hint, which only the tutorial shows. It moves bgPodval to this menu's
    /// position with z forced to 0 and refreshes the new-upgrade counters before the fade finishes.
    /// </summary>
    public void show()
    {
        isShow = true;
        StartCoroutine(showCourutine());
        hintYourMoney.gameObject.SetActive(false);

        Vector3 bgPosition = transform.position;
        bgPosition.z = 0;
        mainMenu.bgPodval.position = bgPosition;

        updateNewIcons();
    }

    /// <summary>
    /// Disables the tab checkbox and swaps its icon for the "lock" sprite at 75% scale in grey
    /// (150/255 per channel). calcNewCannonOpen only locks tabs and never unlocks them.
    /// </summary>
    void setLockedBt(exCheckbox bt, exSprite icon)
    {
        Color lockedColor = new Color(150f / 255f, 150f / 255f, 150f / 255f);
        Vector2 lockedScale = new Vector2(0.75f, 0.75f);

        bt.enabled = false;
        icon.SetSprite(icon.atlas, icon.atlas.GetIndexByName("lock"));
        icon.scale = lockedScale;
        icon.color = lockedColor;
    }

    /// <summary>
    /// Sums unseen upgrades over the five tabs and writes the total to the map badge; the badge's
    /// parent is shown only when the total is above zero.
    /// </summary>
    void updateNewIcons()
    {
        countNew = 0;
        countNew += processNewIcons(btMG, "m", Saves.curSaves.upgrMachineGunIndex);
        countNew += processNewIcons(btHG, "h", Saves.curSaves.upgrHeavyGunIndex);
        countNew += processNewIcons(btEG, "l", Saves.curSaves.upgrLightningIndex);
        countNew += processNewIcons(btSG, "s", Saves.curSaves.upgrSawsIndex);
        countNew += processNewIcons(btTower, "b", Saves.curSaves.upgrTowerIndex);

        mainMenu.map.txtCountNew.text = countNew.ToString();
        mainMenu.map.txtCountNew.transform.parent.gameObject.SetActive(countNew > 0);
    }

    /// <summary>
    /// Counts entries of openedUpgrades that start with prefix, are not "b0" and are not yet in
    /// newUpgradesClicked. An entry is skipped while its prerequisite is missing from upgrIndex. It
    /// also shows the tab's "locked icon" child when the count is above zero.
    /// </summary>
    int processNewIcons(exCheckbox bt, string prefix, List<string> upgrIndex)
    {
        int newUpgrCount = 0;
        List<string> openedUpgrades = Saves.curSaves.openedUpgrades;
        List<string> upClicked = Saves.curSaves.newUpgradesClicked;
        for (int i = 0; i < openedUpgrades.Count; i++)
        {
            //find not clicked 
            if(openedUpgrades[i] != "b0")
            {
                if (openedUpgrades[i].IndexOf(prefix) == 0 && upClicked.IndexOf(openedUpgrades[i]) == -1)
                {
                    // Drops the one-letter prefix, so "m3-1" becomes "3-1".
                    string itemID = openedUpgrades[i].Substring(1);

                    // Tower chain: "3-1" needs "1", "3-2" needs "2", and each "4-x" needs the
                    // matching "3-x". Gun chain: "2" needs "1", both "3-x" need "2", and each
                    // "4-x" needs its "3-x". Example: "h3-2" counts only once the heavy list holds
                    // "2".
                    if (prefix == "b")
                    {
                        if (itemID == "3-1" && upgrIndex.IndexOf("1") == -1)
                        {
                            continue;
                        }
                        if (itemID == "3-2" && upgrIndex.IndexOf("2") == -1)
                        {
                            continue;
                        }
                        if (itemID == "4-1" && upgrIndex.IndexOf("3-1") == -1)
                        {
                            continue;
                        }
                        if (itemID == "4-2" && upgrIndex.IndexOf("3-2") == -1)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (itemID == "2" && upgrIndex.IndexOf("1") == -1)
                        {
                            continue;
                        }
                        if (itemID == "3-1" && upgrIndex.IndexOf("2") == -1)
                        {
                            continue;
                        }
                        if (itemID == "3-2" && upgrIndex.IndexOf("2") == -1)
                        {
                            continue;
                        }
                        if (itemID == "4-1" && upgrIndex.IndexOf("3-1") == -1)
                        {
                            continue;
                        }
                        if (itemID == "4-2" && upgrIndex.IndexOf("3-2") == -1)
                        {
                            continue;
                        }
                    }

                    newUpgrCount++;
                }
            }

        }
        bt.transform.FindChild("locked icon").gameObject.SetActive(newUpgrCount > 0);
        return newUpgrCount;
    }

    /// <summary>
    /// Turns off exViewportPosition on the main containers before the camera moves, waits 0.6 s
    /// under the shadow, rebuilds the GUI, and only then points the camera at this menu's x and y.
    /// </summary>
    IEnumerator showCourutine()
    {
        mainMenu.mainContainerTop.GetComponent<exViewportPosition>().enabled = false;
        mainMenu.mainContainerBottom.GetComponent<exViewportPosition>().enabled = false;

        mainMenu.backBg.showShadowSolid();

        yield return new WaitForSeconds(0.6f);

        updateGUI();

        mainMenu.camera.transform.position = new Vector3(transform.position.x, transform.position.y, mainMenu.camera.transform.position.z);

        mainMenu.backBg.hideShadowSolid();
    }

	
	public void updateGUI()
    {
        // The mesh is rebuilt right away so the new points text shows in this frame.
        txtTowerPoints.text = Saves.curSaves.currentTowerPoints.ToString();
        txtTowerPoints.ForceUpdateMesh(txtTowerPoints.meshFilter.mesh);
        updateNewIcons();

        SavesProfile csav = Saves.curSaves;
        // Treated as the default cannon when no tower upgrade is owned and each gun list holds at
        // most one entry, the free level "1" granted by calcNewCannonOpen. In that case reset is
        // disabled and its text drops to 30% alpha.
        bool defaultCannon = (
            csav.upgrTowerIndex.Count == 0 &&
                csav.upgrMachineGunIndex.Count <= 1 &&
                csav.upgrHeavyGunIndex.Count <= 1 &&
                csav.upgrLightningIndex.Count <= 1 &&
                csav.upgrSawsIndex.Count <= 1);
        btReset.enabled = !defaultCannon;
        Color btColor = btReset.GetComponent<exSpriteFont>().topColor;
        btColor.a = defaultCannon ? .3f : 1f;
        btReset.GetComponent<exSpriteFont>().topColor = btColor;
        btReset.GetComponent<exSpriteFont>().botColor = btColor;

    }

    /// <summary>
    /// Reset needs levelIndex above 1 (read after calling calcLevelIndex) and at least 500 tower
    /// points. Below that level the reset info panel opens; with too few points the buy-more panel
    /// opens. The yes handler is removed before it is added, so repeated clicks leave one
    /// subscription.
    /// </summary>
    void HandleBtResetonClick(object sender, EventArgs e)
    {
        Saves.curSaves.calcLevelIndex();
        if (Saves.curSaves.levelIndex > 1)
        {
            if (Saves.curSaves.currentTowerPoints >= 500)
            {
                panelYesNo.show();
                panelYesNo.transform.position = transform.position;
                Utilites.setLocalPosZ(panelYesNo.transform, -70);
                panelYesNo.btYes.onClick -= HandlePanelYesNobtYesonClick;
                panelYesNo.btYes.onClick += HandlePanelYesNobtYesonClick;
            }
            else
            {
                panelBuyMoreTp.show();
                panelBuyMoreTp.transform.position = new Vector3(0, 0, -60);
                panelBuyMoreTp.transform.position = mainMenu.transform.position;
                Utilites.setPosZ(panelBuyMoreTp.transform, -60);
            }

        }
        else
        {
            panelResetTp.show();
            panelResetTp.transform.position = mainMenu.transform.position;
            Utilites.setPosZ(panelResetTp.transform, -60);
            return;
        }
    }

    void showShop(object sender, EventArgs e)
    {
        panelShop.show(mainMenu);
    }

    /// <summary>
    /// Unsubscribes itself first so a later yes on the shared panel does not reset again. It
    /// charges 500 through towerPointsSpend, clears upgrades, and re-grants level-based guns.
    /// selectTab then re-reads upgrIndex from the save before the profile is written.
    /// </summary>
    void HandlePanelYesNobtYesonClick(object sender, EventArgs e) {
        panelYesNo.btYes.onClick -= HandlePanelYesNobtYesonClick;
        Saves.curSaves.towerPointsSpend += 500;
        Saves.curSaves.resetUpgrades();
        calcNewCannonOpen();
        selectTab(btCurSelected);
        updateGUI();

        Saves.save();
    }

    /// <summary>
    /// Reloads the saved profile and discards changes made since the last save. selectTab runs
    /// again so upgrIndex is taken from whatever Saves.curSaves holds after the load.
    /// </summary>
    void HandleBtUndoonClick(object sender, EventArgs e)
    {
        Saves.load();
        selectTab(btCurSelected);
        updateGUI();
    }
    /// <summary>
    /// Stops with the buy-more panel when points are below curItem.price. Otherwise it charges the
    /// price through towerPointsSpend. An "unlocked" item is the base purchase, recorded with
    /// addBuyedUpgrade and shown with big particles on the button. Any other state buys the first
    /// unbought sub-upgrade, shown with small particles on its icon. Both paths append onBuyIndex
    /// to upgrIndex.
    /// </summary>
    void HandleBtBuyUpgradeonClick(object sender, EventArgs e)
    {
        if (Saves.curSaves.currentTowerPoints < curItem.price)
        {
            panelBuyMoreTp.show();
            panelBuyMoreTp.transform.position = mainMenu.transform.position;
            Utilites.setPosZ(panelBuyMoreTp.transform, -60);
            return;
        }

        SoundManager.playUpgradeCannonLaboratory();

        Saves.curSaves.towerPointsSpend += curItem.price;

        if (curItem.state == "unlocked")
        {
            Saves.curSaves.addBuyedUpgrade(pref, curItem.onBuyIndex);

            GameObject particles = Instantiate(partsBigInst) as GameObject;
            particles.AddComponent<AutoRemoveParticleSystem>();
            particles.transform.position = curItem.transform.position;
            // Moves the particles 1 unit nearer on local z so they draw in front of the button.
            Utilites.setLocalPosZ(particles.transform, particles.transform.localPosition.z - 1f);
            particles.particleSystem.Play();
        }
        else
        {
            GameObject particles = Instantiate(smallPartsInst) as GameObject;
            particles.AddComponent<AutoRemoveParticleSystem>();

            // Particles go to the first icon not yet bought, checked in the order 1, 2, 3.
            if (curItem.isUpgr1Bougth == false)
            {
                particles.transform.position = curItem.icon1.transform.position;
            }
            else if (curItem.isUpgr2Bougth == false)
            {
                particles.transform.position = curItem.icon2.transform.position;
            }
            else
            {
                particles.transform.position = curItem.icon3.transform.position;
            }

            Utilites.setLocalPosZ(particles.transform, particles.transform.localPosition.z - 1f);
            particles.particleSystem.Play();
        }

        upgrIndex.Add(curItem.onBuyIndex);
        updateCurItem();
        // All buttons refresh, because buying one can change the state of the buttons whose
        // prevButton points at it.
        for (int i = 0; i < buttonsUpgr.Length; i++)
        {
            buttonsUpgr[i].updateState(this);
        }

        updateGUI();
    }

    /// <summary>
    /// Ignores locked buttons, so the selection and detail panel stay unchanged. Otherwise it
    /// stores the pressed button in the field, fades the other selections out over 0.3 s, and fills
    /// the panel. Stat rows are hidden for the tower tab.
    /// </summary>
    void HandleMonMouseDown(object sender, EventArgs e)
    {
        // The local shadows the field until it is stored in the field below.
        UpgrButton curItem = (sender as MouseInteractive).GetComponent<UpgrButton>();
        if (curItem.state == "locked")
        {
            return;
        }
        this.curItem = curItem;
        updateCurItem();

        for (int i = 0; i < buttonsUpgr.Length; i++ )
        {
            if (buttonsUpgr[i] != curItem)
            {
                buttonsUpgr[i].selection.hide(0.3f);
            }
        }
        curItem.selection.show(0.3f);

        bool isTower = pref == "b";

        txtAmmo.renderer.enabled = !isTower;
        txtDamage.renderer.enabled = !isTower;
        txtDistance.renderer.enabled = !isTower;
        txtFireSpeed.renderer.enabled = !isTower;

        txtUAmmo.renderer.enabled = !isTower;
        txtUDamage.renderer.enabled = !isTower;
        txtUDistance.renderer.enabled = !isTower;
        txtUFireSpeed.renderer.enabled = !isTower;

        bgLineAmmo.renderer.enabled = !isTower;
        bgLineDamage.renderer.enabled = !isTower;
        bgLineDistance.renderer.enabled = !isTower;
        bgLineFireSpeed.renderer.enabled = !isTower;

        // Tower items read their title and description from Upgrades.getUpgrade. The header
        // becomes "Tower Research" with " <nDigits>:" appended, for example " 3-1:".
        if (isTower)
        {
            Upgrade upgr = Upgrades.getUpgrade(pref, curItem.nDigits);
            UILocalize lc = textUpgradeName1.GetComponent<UILocalize>();
            lc.textRight = " " + curItem.nDigits + ":";
            lc.SetKey("Tower Research");
            textUpgradeName2.GetComponent<UILocalize>().SetKey(upgr.title);
            textUpgradeDescr.GetComponent<UILocalize>().SetKey(upgr.description);
        }
        else
        {
            // Reads CannonInfo's ArrayList by position: 0 damage color, 1 fire-speed key, 2 its
            // color, 3 ammo color, 4 distance key, 5 its color, 6 name key, 8 description key, 9
            // damage text, 10 ammo count. Example key: "l2" for lightning item 2.
            string key = pref + curItem.nDigits;
            ArrayList data = CannonInfo.getArr(key);

            txtFireSpeed.GetComponent<UILocalize>().SetKey(data[1] as string);
            txtFireSpeed.topColor = (Color)data[2];
            txtFireSpeed.botColor = (Color)data[2];

            txtAmmo.text = ((int)data[10]).ToString();
            txtAmmo.topColor = (Color)data[3];
            txtAmmo.botColor = (Color)data[3];

            txtDamage.text = data[9] as string;
            txtDamage.topColor = (Color)data[0];
            txtDamage.botColor = (Color)data[0];

            txtDistance.GetComponent<UILocalize>().SetKey(data[4] as string);
            txtDistance.topColor = (Color)data[5];
            txtDistance.botColor = (Color)data[5];

            key = data[6] as string;
            string keyShort = key + "_Short";
            string curCannonName = string.Empty;

            // Any prefix other than "m", "h" or "s" falls through to "Lightning".
            if (pref == "m")
            {
                curCannonName = "Machine Gun";
            }
            else
            {
                if (pref == "h")
                {
                    curCannonName = "Heavy Cannon";
                }
                else
                {
                    if (pref == "s")
                    {
                        curCannonName = "Saw Launcher";
                    }
                    else
                    {
                        curCannonName = "Lightning";
                    }
                }
            }

            textUpgradeName1.GetComponent<UILocalize>().textRight = " " + curItem.nDigits + ":";
            textUpgradeName1.GetComponent<UILocalize>().SetKey(curCannonName);
            textUpgradeName2.GetComponent<UILocalize>().SetKey(keyShort);
            textUpgradeDescr.GetComponent<UILocalize>().SetKey(data[8] as string);
        }

        // Runs the auto-size step now so the new description is fitted in this frame.
        textUpgradeDescr.GetComponent<exSpriteFontAutoSize>().Update();
    }

    /// <summary>
    /// Marks curItem as seen only while its new icon is active, using the key pref + nDigits. It
    /// then refreshes the sub-upgrade icons, the buy button and the price color, and recounts the
    /// new-upgrade badges.
    /// </summary>
    public void updateCurItem()
    {
        if (Saves.curSaves.newUpgradesClicked.IndexOf(pref + curItem.nDigits) == -1)
        {
            if (curItem.newIcon.gameObject.activeSelf)
            {
                Saves.curSaves.newUpgradesClicked.Add(pref + curItem.nDigits);
            }
        }
        curItem.updateState(this);

        string indx = curItem.nDigits;
        // Gun item "1" has only two sub-upgrades, so the third icon is hidden and the other two
        // sit at x 100 and 200 instead of 55 and 155. Tower items show none.
        bool isFirstGun = indx == "1";
        bool isTower = pref == "b";
        upgr1Icon.gameObject.SetActive(!isTower);
        upgr2Icon.gameObject.SetActive(!isTower);
        upgr3Icon.gameObject.SetActive(!isTower && !isFirstGun);

        Utilites.setLocalPosX(upgr1Icon.transform, isFirstGun ? 100f : 55f);
        Utilites.setLocalPosX(upgr2Icon.transform, isFirstGun ? 200f : 155f);

        if (!isTower)
        {
            // The help flag builds up along the chain: icon 1 gets it while the item is locked or
            // not yet bought, icon 2 also when icon 1 is unbought, and icon 3 also when icon 2 is
            // unbought.
            bool isHelpIcon = (curItem.state == "locked" || curItem.state == "unlocked");
            upgr1Icon.setState(curItem.upgr1TextureName, curItem.isUpgr1Bougth, curItem.upgr1.price.ToString(), curItem.upgr1.description, curItem, isHelpIcon);

            isHelpIcon = isHelpIcon || !curItem.isUpgr1Bougth;
            upgr2Icon.setState(curItem.upgr2TextureName, curItem.isUpgr2Bougth, curItem.upgr2.price.ToString(), curItem.upgr2.description, curItem, isHelpIcon);

            if (indx != "1")
            {
                isHelpIcon = isHelpIcon || !curItem.isUpgr2Bougth;
                upgr3Icon.setState(curItem.upgr3TextureName, curItem.isUpgr3Bougth, curItem.upgr3.price.ToString(), curItem.upgr3.description, curItem, isHelpIcon);
            }
        }

        // A bought gun with sub-upgrades still left shows as "upgrade" instead of "bought".
        string btState = curItem.state;
        if (btState == "bought" && isTower == false && !curItem.isAllBought)
        {
            btState = "upgrade";
        }
        btBuyUpgrade.setState(btState, curItem.price);

        // Orange (255, 144, 0) when the price is affordable, red (255, 39, 0) when it is not.
        Color priceColor = curItem.price <= Saves.curSaves.currentTowerPoints ? new Color(255f / 255f, 144f / 255f, 0 / 255f) : new Color(255 / 255f, 39 / 255f, 0 / 255f);
        Utilites.setColor(btBuyUpgrade.txtPrice, priceColor);

        if (btState == "locked")
        {
            this.txtLockedMax.GetComponent<UILocalize>().SetKey("Locked");
        }
        else
        {
            this.txtLockedMax.GetComponent<UILocalize>().SetKey("Max Upgrade");
        }

        updateNewIcons();
    }

    /// <summary>
    /// Pressing the tab that is already open does nothing.
    /// </summary>
    public void onTabCheckedChange(object sender, EventArgs e)
    {
        exCheckbox curTab = sender as exCheckbox;

        if (curTab == btCurSelected)
        {
            return;
        }

        selectTab(curTab);
    }

    /// <summary>
    /// Unchecks the previous tab, checks the new one and tweens the selector to its y over 0.5 s.
    /// pref and upgrIndex start as the tower values and are overwritten for any gun tab. Feature
    /// labels are shown only for guns, and their borders sit at half the text width plus 20; for
    /// example, a width of 120 puts them at ±80.
    /// </summary>
    void selectTab(exCheckbox curTab)
    {
        // Speeds up both gear rotators on each tab change.
        ipadGear1.GetComponent<GearsRotator>().addSpeed = 150;
        ipadGear2.GetComponent<GearsRotator>().addSpeed = 150;

        if (btCurSelected != null) btCurSelected.isChecked = false;
        btCurSelected = curTab;
        btCurSelected.isChecked = true;

        Vector3 btSelectorPos = btSelector.localPosition;
        btSelectorPos.y = btCurSelected.transform.localPosition.y;
        HOTween.To(btSelector, 0.5f, new TweenParms().Prop("localPosition", btSelectorPos));

        pref = "b";
        upgrIndex = Saves.curSaves.upgrTowerIndex;
        txtCurrentResearch.GetComponent<UILocalize>().SetKey("Tower Research");
        if (btCurSelected == btSG)
        {
            pref = "s";
            upgrIndex = Saves.curSaves.upgrSawsIndex;
            txtFeature1.GetComponent<UILocalize>().SetKey("splash wave");
            txtFeature2.GetComponent<UILocalize>().SetKey("more critical chance");
            txtCurrentResearch.GetComponent<UILocalize>().SetKey("Saw Launcher Research");
        }
        else
        {
            if (btCurSelected == btEG)
            {
                pref = "l";
                upgrIndex = Saves.curSaves.upgrLightningIndex;
                txtFeature1.GetComponent<UILocalize>().SetKey("chain damage");
                txtFeature2.GetComponent<UILocalize>().SetKey("more shock chance");
                txtCurrentResearch.GetComponent<UILocalize>().SetKey("Lightning Coil Research");
            }
            else
            {
                if (btCurSelected == btHG)
                {
                    pref = "h";
                    upgrIndex = Saves.curSaves.upgrHeavyGunIndex;
                    txtFeature1.GetComponent<UILocalize>().SetKey("more damage");
                    txtFeature2.GetComponent<UILocalize>().SetKey("splash damage");
                    txtCurrentResearch.GetComponent<UILocalize>().SetKey("Heavy Cannon Research");
                }
                else
                {
                    if (btCurSelected == btMG)
                    {
                        pref = "m";
                        upgrIndex = Saves.curSaves.upgrMachineGunIndex;
                        txtFeature1.GetComponent<UILocalize>().SetKey("more fire speed");
                        txtFeature2.GetComponent<UILocalize>().SetKey("more damage");
                        txtCurrentResearch.GetComponent<UILocalize>().SetKey("Machine Gun Research");
                    }
                }
            }
        }

        bool isGun = pref != "b";
        txtFeature1.gameObject.SetActive(isGun);
        txtFeature2.gameObject.SetActive(isGun);

        if (isGun)
        {
            txtFeature1.ForceUpdateMesh(txtFeature1.meshFilter.mesh);
            txtFeature2.ForceUpdateMesh(txtFeature2.meshFilter.mesh);

            float w = txtFeature1.boundingRect.width / 2f + 20f;
            Utilites.setLocalPosX(txtFeature1.transform.FindChild("borderLeft"), -w);
            Utilites.setLocalPosX(txtFeature1.transform.FindChild("borderRight"), w);

            w = txtFeature2.boundingRect.width / 2f + 20f;
            Utilites.setLocalPosX(txtFeature2.transform.FindChild("borderLeft"), -w);
            Utilites.setLocalPosX(txtFeature2.transform.FindChild("borderRight"), w);
        }

        cornerB.renderer.enabled = false;
        cornerH.renderer.enabled = false;

        // The heavy tab uses cornerH. The other tabs use cornerB, mirrored vertically (y scale −1,
        // y offset +10) for saws and lightning, with height 103 for lightning and machine gun and
        // 186 for tower and saws.
        if (btCurSelected == btHG)
        {
            cornerH.renderer.enabled = true;
        }
        else
        {
            cornerB.renderer.enabled = true;
            float ySign = 1;
            if (btCurSelected == btSG || btCurSelected == btEG)
            {
                ySign = -1;
            }
            if (btCurSelected == btEG || btCurSelected == btMG)
            {
                cornerB.height = 103;
            }
            else
            {
                cornerB.height = 186;
            }
            cornerB.scale = new Vector2(1f, 1 * ySign);
            cornerB.offset = new Vector2(10, -10 * ySign);
        }


        // The tower uses two independent rows at fixed positions: 0→2→4 on top and 1→3→5 below,
        // with both row heads linked to the corner.
        if (pref == "b")
        {
            buttonsUpgr[0].prevButton = null;
            buttonsUpgr[1].prevButton = null;
            buttonsUpgr[2].prevButton = buttonsUpgr[0];
            buttonsUpgr[3].prevButton = buttonsUpgr[1];
            buttonsUpgr[4].prevButton = buttonsUpgr[2];
            buttonsUpgr[5].prevButton = buttonsUpgr[3];

            buttonsUpgr[0].transform.localPosition = new Vector3(-160, 115, -5);
            buttonsUpgr[2].transform.localPosition = new Vector3(75, 115, -5);
            buttonsUpgr[4].transform.localPosition = new Vector3(310, 115, -5);
            buttonsUpgr[1].transform.localPosition = new Vector3(-60, -115, -5);
            buttonsUpgr[3].transform.localPosition = new Vector3(155, -115, -5);
            buttonsUpgr[5].transform.localPosition = new Vector3(370, -115, -5);

            buttonsUpgr[0].rotateLineToObj(cornerB.transform);
            buttonsUpgr[1].rotateLineToObj(cornerB.transform);
            buttonsUpgr[2].rotateLineToObj(buttonsUpgr[0].transform);
            buttonsUpgr[3].rotateLineToObj(buttonsUpgr[1].transform);
            buttonsUpgr[4].rotateLineToObj(buttonsUpgr[2].transform);
            buttonsUpgr[5].rotateLineToObj(buttonsUpgr[3].transform);
        }
        else
        {
            // Guns form one tree: 1 follows 0, 2 and 3 both branch from 1, then 4 follows 2 and 5
            // follows 3, matching the "2", "3-x", "4-x" rules in processNewIcons.
            buttonsUpgr[0].prevButton = null;
            buttonsUpgr[1].prevButton = buttonsUpgr[0];

            buttonsUpgr[2].prevButton = buttonsUpgr[1];
            buttonsUpgr[3].prevButton = buttonsUpgr[1];
            buttonsUpgr[4].prevButton = buttonsUpgr[2];
            buttonsUpgr[5].prevButton = buttonsUpgr[3];

            for (int i = 0; i < buttonsUpgr.Length; i++)
            {
                buttonsUpgr[i].resetPos();
            }

            buttonsUpgr[0].rotateLineToObj(cornerB.transform);
            buttonsUpgr[1].rotateLineToObj(cornerB.transform);
            buttonsUpgr[2].rotateLineToObj(buttonsUpgr[1].transform);
            buttonsUpgr[3].rotateLineToObj(buttonsUpgr[1].transform);
            buttonsUpgr[4].rotateLineToObj(buttonsUpgr[2].transform);
            buttonsUpgr[5].rotateLineToObj(buttonsUpgr[3].transform);
        }

        // Clears all selection highlights and refreshes states after prevButton links change,
        // since those links feed updateState.
        for (int i = 0; i < buttonsUpgr.Length; i++)
        {
            buttonsUpgr[i].selection.setAlpha(0);
            buttonsUpgr[i].updateState(this);
        }

        // Button 0 is forced as curItem and pressed. If it is locked, HandleMonMouseDown returns
        // early and the detail panel keeps the previous text.
        curItem = buttonsUpgr[0];
        curItem.selection.setAlpha(1);
        HandleMonMouseDown(curItem.GetComponent<MouseInteractive>(), null);

    }

    void Update()
    {
        // Places the second name 10 units right of the first name's right edge every frame, so it
        // follows changes in localized text width.
        Vector3 nameTwoPos = textUpgradeName2.transform.localPosition;
        nameTwoPos.x = textUpgradeName1.transform.localPosition.x + textUpgradeName1.boundingRect.width + 10;
        textUpgradeName2.transform.localPosition = nameTwoPos;

        // Until the tutorial flag is saved, the tutorial takes over this frame and the back button
        // is ignored.
        if (Saves.curSaves.helpUpgInMenuShows == false)
        {
            updateHelp();
        }
        else if (mainMenu.state == MainMenuState.SHOP && AndroidButtons.isBackDown())
        {
            if(panelShop.isShow == true)
            {
                panelShop.hide(this,null);
            }
            else
            {
                if(panelYesNo.isShow)
                {
                    panelYesNo.hide(this, null);
                }
                else
                {
                    if (panelBuyMoreTp.isShow == true)
                    {
                        panelBuyMoreTp.hide();
                    }
                    else
                    {
                        if (panelResetTp.isShow == true)
                        {
                            panelResetTp.hide();
                        }
                        else
                        {
                            btDone.onClickHandler();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only while the main menu is in SHOP state. Each step checks upgrState and a time or
    /// save condition, and steps 2 and 3 may chain in one frame. It ends at step 8, which sets
    /// helpUpgInMenuShows, after which Update no longer calls it.
    /// </summary>
    void updateHelp()
    {
        if(mainMenu.state != MainMenuState.SHOP)
        {
            return;
        }

        counter += Time.deltaTime;

        // Step 0 raises the overlay, records the positions to restore later and adds btDoneClick2.
        // It brings button 1 forward to z −51 while putting its line back at the world position it
        // had.
        if(upgrState == 0)
        {
            upgrState = 1;
            bgUpgrade.localPosition = new Vector3(0, 0, -50);
            btUpgrPos = buttonsUpgr[1].transform.localPosition;
            btBuyPos = btBuyUpgrade.transform.localPosition;
            btDonePos = btDone.transform.localPosition;

            btDone.onClick += btDoneClick2;

            mainMenu.map.help.hideHint();

            linePos = buttonsUpgr[1].line.position;
            Utilites.setLocalPosZ(buttonsUpgr[1].transform, -51);
            buttonsUpgr[1].line.position = linePos;

        }

        if(upgrState == 1 && counter > 1)
        {
            upgrState = 2;
            

            mainMenu.map.help.showHint(20);
        }

        // After 2 s the arrow points 57 units above button 1 and the money hint fades in.
        if(upgrState == 2 && counter > 2)
        {
            upgrState = 3;

            Vector3 arrPos = buttonsUpgr[1].transform.position;
            arrPos.x = arrPos.x + 0;
            arrPos.y = arrPos.y + 57;
            arrPos.z = -55;
            mainMenu.map.help.showArrow(20, arrPos.x, arrPos.y);
            mainMenu.map.help.animation.Stop();

            hintYourMoney.gameObject.SetActive(true);
            hintYourMoney.show(.8f, null, true);
        }

        // While steps 2 and 3 wait, the helper is kept at the menu position offset by (160, 113).
        // Choosing button 1 advances the tutorial and brings the buy button forward.
        if(upgrState == 3 || upgrState == 2)
        {
            Vector3 pos = mainMenu.transform.localPosition;
            pos.x += 160;
            pos.y += 113;
            pos.z = -52;
            mainMenu.map.help.transform.localPosition = pos;

            if(curItem == buttonsUpgr[1])
            {
                upgrState = 4;
                counter = 0;
                mainMenu.map.help.hideArrow();
                Utilites.setLocalPosZ(btBuyUpgrade.transform, -55);
            }
        }

        if(upgrState == 4 && counter > .5f)
        {
            upgrState = 5;
            Vector3 arrPos = btBuyUpgrade.transform.position;
            arrPos.y = arrPos.y + 53;
            arrPos.z = -55;
            mainMenu.map.help.showArrow(20, arrPos.x, arrPos.y);
        }

        // Step 5 waits until machine-gun item "2" is bought, and step 7 waits until its
        // sub-upgrade "2-1" is bought.
        if(upgrState == 5 && Saves.curSaves.upgrMachineGunIndex.IndexOf("2") > -1)
        {
            upgrState = 6;
            counter = 0;
            mainMenu.map.help.hideArrow();
        }

        if(upgrState == 6 && counter > 1)
        {
            upgrState = 7;
            Vector3 arrPos = btBuyUpgrade.transform.position;
            arrPos.y = arrPos.y + 53;
            arrPos.z = -55;
            mainMenu.map.help.showArrow(20, arrPos.x, arrPos.y);

        }

        if(upgrState == 7 && Saves.curSaves.upgrMachineGunIndex.IndexOf("2-1") > -1)
        {
            upgrState = 8;
            hintsCloud.hide();          

            btBuyUpgrade.transform.position = btUpgrPos;
            hintYourMoney.hide(1);
        }

        // Restores button 1, its line and the buy button, shows "well done" 25 units below done,
        // brings done forward and saves the flag that ends the tutorial.
        if (upgrState == 8)
        {
            mainMenu.map.help.hideArrow();
            upgrState = 7;
            hintsCloud.hide();
            buttonsUpgr[1].transform.localPosition = btUpgrPos;
            buttonsUpgr[1].line.position = linePos;
            btBuyUpgrade.transform.localPosition = btBuyPos;


						Vector3 cloudPos = btDone.transform.position - transform.position;
						cloudPos.y -= 25;
						cloudPos.z = -55;
						hintsCloud.show("well done", cloudPos);

            mainMenu.map.help.hideHint();

            Utilites.setLocalPosZ(btDone.transform, -51);
            Saves.curSaves.helpUpgInMenuShows = true;
        }
    }

    /// <summary>
    /// Removes itself so it runs only once, closes the map's upgrade help, returns done to its
    /// recorded z, and hides the overlay and the cloud.
    /// </summary>
    public void btDoneClick2(object sender, EventArgs e)
    {
        btDone.onClick -= btDoneClick2;
        mainMenu.map.hideHelpUpgrade();

        Utilites.setLocalPosZ(btDone.transform, btDonePos.z);

        bgUpgrade.gameObject.SetActive(false);

        hintsCloud.hide();
    }
}
