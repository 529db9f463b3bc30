/*
 * Drives one weapon or tower button in the global upgrade menu; the button's key, nDigits, is its
 * object name after the first four characters. updateState reads the purchased keys in
 * gum.upgrIndex and the upgrade table for gum.pref. From them it picks a state of locked, unlocked
 * or bought, and sets the frame, icons, price, lock icon and lights. It also sets onBuyIndex, the
 * key the next purchase applies to. Non-tower buttons have sub-upgrades keyed "N-1", "N-2" and
 * "N-3", except key "1", which has only two. The cannon image is borrowed from a pool and returned
 * on the next updateState call.
 */
using UnityEngine;

public class UpgrButton : MonoBehaviour {
	
	#region public variables -------
	
	/// <summary>
	/// Filled by initialize from name.Substring(4): for an object named "Upgr12" it is "12". A name
	/// shorter than four characters throws.
	/// </summary>
	public string nDigits = "";
	public AlphaController selection;
	public GameObject newIcon;
	
	public exSprite bg2;
	
	public exSprite lockIcon; // case weapon not purchased
	
	public exSprite light1;
	public exSprite light2;
	public exSprite light3;
	public Transform line;
	/// <summary>
	/// When null, this button is always unlocked; otherwise it unlocks only once prevButton's key
	/// is in gum.upgrIndex.
	/// </summary>
	public UpgrButton prevButton;
	
	public exSprite iconBig;
	public exSprite icon1;
	public exSprite icon2;
	public exSprite icon3;
	
	/// <summary>
	/// Pooled image taken from cannonImages; it stays owned by this button until the next
	/// updateState hands it back.
	/// </summary>
	private Transform iconCannon;

	public Transform arr1;
	public Transform arr2;
	
	public exSpriteFont txtPrice;

	public string state;
	
	public bool isUpgr1Bougth = false;
	public bool isUpgr2Bougth = false;
	public bool isUpgr3Bougth = false;
	
	public Upgrade upgr1;
	public Upgrade upgr2;
	public Upgrade upgr3;
	
	public string upgr1TextureName;
	public string upgr2TextureName;
	public string upgr3TextureName;
	
	public Material matNormal;
	public Material matGray;
	
	/// <summary>
	/// Key "1" has only two sub-upgrades, so its third flag is ignored.
	/// </summary>
	public bool isAllBought {
		get {
			return isUpgr1Bougth && isUpgr2Bougth && (nDigits=="1" || isUpgr3Bougth);
		}
	}
	
	public int price = 0;
	/// <summary>
	/// Key the next purchase applies to, set at the end of updateState.
	/// </summary>
	public string onBuyIndex;
	
	#endregion
	
	#region initialization -------
	
	private Vector3 initPos;
	/// <summary>
	/// Makes initialize run once, so updateState or resetPos can run before Start and still get
	/// nDigits and initPos.
	/// </summary>
	private bool initialized = false;
	
	void Start() {
		initialize();
	}
	
	public void resetPos() { 
		initialize();
		transform.localPosition = initPos;
    }
	
	private void initialize() {
		if (initialized) {
			return;
		}
		initialized = true;
		
		nDigits = name.Substring(4);
		initPos = transform.localPosition;
	}
	
	#endregion
	#region rotate arrow
    public void rotateLineToObj(Transform t) {
        rotateLineToPoint(t.position);
    }
	
	/// <summary>
	/// Rotation is reset to identity first, so the angle is absolute rather than added to the last
	/// one; the width is the x/y distance, ignoring z.
	/// </summary>
	public void rotateLineToPoint(Vector3 pos) {
        Vector3 linePos = line.position;
        float angle = Utilites.AngleBetweenPoints(linePos, pos);	
		line.rotation = Quaternion.identity;
		line.Rotate(0,0,angle);						

		 
		float lineLength = Utilites.DistBetweenPoints(linePos.x, linePos.y, pos.x, pos.y); 	
		line.GetComponent<exSprite>().width = lineLength;
    }
	#endregion

    public void updateState(GlobalUpgradeMenu gum) 
	{
		initialize();
		
		// The marker shows while the prefixed key is absent from newUpgradesClicked; pref "b" with
		// key "2" looks up "b2".
		newIcon.gameObject.SetActive(Saves.curSaves.newUpgradesClicked.IndexOf(gum.pref+nDigits)==-1);
		
		bool isBig = (nDigits == "1");
		bool isTower = (gum.pref=="b");
		
		var upgrs = Upgrades.getUpgrByPref(gum.pref);
		
		icon1.renderer.enabled = !isTower;
		icon2.renderer.enabled = !isTower;
		icon3.renderer.enabled = !isTower;
		arr1.renderer.enabled = !isTower;
		arr2.renderer.enabled = !isTower;
		if (!isTower) {
			// With two sub-upgrades, the third icon and second arrow are hidden; one centred arrow
			// sits between icons at x -25 and 25.
			if (isBig) {
				arr2.gameObject.SetActive(false);
				icon3.gameObject.SetActive(false);
				Utilites.setLocalPosX(arr1, 0);
				Utilites.setLocalPosX(icon1.transform, -25);
				Utilites.setLocalPosX(icon2.transform, 25);
			}				
		}

		Upgrade upgr = upgrs[nDigits];
		iconBig.gameObject.SetActive(isTower);
		
		// Returns the previous image before borrowing a new one, so repeated calls hold at most
		// one.
		if (iconCannon!=null) {
			gum.mainMenu.cannonImages.returnCannon(iconCannon);
			iconCannon = null;			
		}
			
		
		if (!isTower) {
			iconCannon = gum.mainMenu.cannonImages.getCannon(upgr.iconName);
			
			iconCannon.parent = transform;
			iconCannon.transform.localPosition = new Vector3(0,7, -1);
		}
		else {
			iconBig.SetSprite(iconBig.atlas, iconBig.atlas.GetIndexByName(upgr.iconName));	
		}
		
		txtPrice.text = upgrs[nDigits].price.ToString();
		// Starts at the weapon's price; the sub-upgrade checks below replace it with the next
		// unbought one in order.
		price = upgr.price;
		
		txtPrice.gameObject.SetActive(price>0);
		
		bool isWeaponBought = gum.upgrIndex.IndexOf(nDigits)>-1;
		
		if (!isTower) {
			string nDigits1 =  nDigits+"-1";
			string nDigits2 =  nDigits+"-2";
			string nDigits3 =  nDigits+"-3";
			
			Upgrade subUpgr = upgrs[nDigits1];
			this.upgr1TextureName = subUpgr.iconName;
			//	if cost of weapon has not been yet paid we displaying ? icon
			icon1.SetSprite(icon1.atlas, icon1.atlas.GetIndexByName(isWeaponBought ? subUpgr.iconName : "help"));
			isUpgr1Bougth = gum.upgrIndex.IndexOf(nDigits1)>-1;
			icon1.renderer.material = isUpgr1Bougth ? matNormal : matGray;		
			
			this.upgr1 = subUpgr;
			
			if (isWeaponBought && !isUpgr1Bougth) {
				price = subUpgr.price;
			}
			
			subUpgr = upgrs[nDigits2];
			this.upgr2TextureName = subUpgr.iconName;
			// An icon shows its real sprite only when the weapon and the previous sub-upgrade are
			// bought.
			icon2.SetSprite(icon1.atlas, icon1.atlas.GetIndexByName(isWeaponBought && isUpgr1Bougth ? subUpgr.iconName : "help"));
			isUpgr2Bougth = gum.upgrIndex.IndexOf(nDigits2)>-1;
			icon2.renderer.material = isUpgr2Bougth ? matNormal : matGray;
			
			this.upgr2 = subUpgr;
			
			if (isUpgr1Bougth && !isUpgr2Bougth) {
				price = subUpgr.price;
			}
									
			if (!isBig) {
				subUpgr = upgrs[nDigits3];
				this.upgr3TextureName = subUpgr.iconName;
				icon3.SetSprite(icon1.atlas, icon1.atlas.GetIndexByName(isWeaponBought && isUpgr2Bougth ? subUpgr.iconName: "help"));
				isUpgr3Bougth = gum.upgrIndex.IndexOf(nDigits3)>-1;
				icon3.renderer.material = isUpgr3Bougth ? matNormal : matGray;
				this.upgr3 = subUpgr;
								
				if (isUpgr2Bougth && !isUpgr3Bougth && nDigits != "1") {
					price = subUpgr.price;
				}						
			}			
		}
		
		Utilites.setLocalPosY(iconBig.transform, isTower ? -50:-25);
		
		// A key in upgrIndex makes the state bought; otherwise it is unlocked when there is no
		// prevButton or prevButton's key is bought.
		state = "locked";
		if (gum.upgrIndex.IndexOf(nDigits)>-1) {
			state = "bought";
		}
		else {
			if (prevButton==null ||  gum.upgrIndex.IndexOf(prevButton.nDigits)>-1) {
				state = "unlocked";
			}
		}
		
		string spriteText = "";
		
		if (state == "locked") {
			Utilites.setColor(txtPrice, new UnityEngine.Color(0.5f,0.5f,0.5f,1f));
			spriteText = isTower ? "ungrade_tow_fr_lock" : "ungrade_fr_lock";
		} else if (state == "unlocked") {
			Utilites.setColor(txtPrice, new UnityEngine.Color(1f,0.6745098f,0f,1f));
			spriteText = isTower ? "ungrade_tow_fr_n" : "ungrade_fr_n";
			
		} else {
			Utilites.setColor(txtPrice, new UnityEngine.Color(1f,0.6745098f,0f,1f));
			spriteText = isTower ? "ungrade_tow_fr_sel" : "ungrade_fr_sel";
		}
		
		// Bought matches isWeaponBought, so this is true only in the locked state.
		bool showLockIcon = !isWeaponBought  && state!="unlocked";
		
		lockIcon.renderer.enabled = showLockIcon;
		lockIcon.renderer.material = matGray;
		
		iconBig.renderer.enabled = !showLockIcon;
		
		if (!isTower && showLockIcon && iconCannon!=null) {
			iconCannon.gameObject.SetActive(false);
			
		}
		// A locked button hides its price, sub-icons, arrows and new marker; the lock sits at y
		// -10 for towers and 4 otherwise.
		if (showLockIcon) {
			txtPrice.gameObject.SetActive(false);
			icon1.renderer.enabled = false;
			icon2.renderer.enabled = false;
			icon3.renderer.enabled = false;
			arr1.renderer.enabled = false;
			arr2.renderer.enabled = false;
			newIcon.gameObject.SetActive(false);
			if (isTower)
				Utilites.setLocalPosY(lockIcon.transform, -10);
			else
				Utilites.setLocalPosY(lockIcon.transform, 4);
		}
		
		 
		exSprite spriteComponent = this.GetComponent<exSprite>();		
		// The button and bg2 take the same frame sprite from this button's atlas.
		spriteComponent.SetSprite(spriteComponent.atlas, spriteComponent.atlas.GetIndexByName(spriteText));
		bg2.SetSprite(spriteComponent.atlas, spriteComponent.atlas.GetIndexByName(spriteText));		
	
		onBuyIndex = nDigits;
		
		// Non-tower example: "-1" and "-2" bought gives "N-3"; only the weapon bought gives "N-1".
		if (!isTower) {
			if (isUpgr2Bougth) {
				this.onBuyIndex = nDigits+"-3";
			}
			else if (isUpgr1Bougth) {
				this.onBuyIndex = nDigits+"-2";
			}
			else if (isWeaponBought) {
				this.onBuyIndex = nDigits+"-1";
			}
		}
		
		// The two-slot layout uses light1 and light3 with the "upgr_br_2" sprites; towers light
		// nothing.
		if (isBig) {			
			light1.renderer.enabled = isUpgr1Bougth && !isTower;
			light2.renderer.enabled = false;
			light3.renderer.enabled = isUpgr2Bougth && !isTower;
			
			light1.SetSprite(light1.atlas, light1.atlas.GetIndexByName("upgr_br_2_1"));
			light3.SetSprite(light1.atlas, light1.atlas.GetIndexByName("upgr_br_2_2"));
			
		}
		else {
			light1.renderer.enabled = isUpgr1Bougth && !isTower;
			light2.renderer.enabled = isUpgr2Bougth && !isTower;
			light3.renderer.enabled = isUpgr3Bougth && !isTower;
			
			light1.SetSprite(light1.atlas, light1.atlas.GetIndexByName("upgr_br_3_1"));
			light2.SetSprite(light1.atlas, light1.atlas.GetIndexByName("upgr_br_3_2"));
			light3.SetSprite(light1.atlas, light1.atlas.GetIndexByName("upgr_br_3_3"));			
		}
	}
}
