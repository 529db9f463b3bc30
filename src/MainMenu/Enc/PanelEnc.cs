/*
 * Runs an encyclopedia screen with three tab buttons, each tied to a container, where only one
 * container is active at a time. initialize adjusts layout for two phone camera sizes, wires the
 * buttons and selects the enemies tab silently. A tab click marks its button by swapping the
 * normal texture for the over texture and disabling it, then selectTab fades the current container
 * out and the next one in. state 1 blocks tab clicks during that switch. show and hide move the
 * main menu camera onto the panel, or back to the origin, behind a solid shadow.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PanelEnc : MonoBehaviour
{
    public int state;
    public Transform plashkaLeft;
    public Transform plashkaRight;
    public Transform containerTop;
    public Transform containerBottom;
    public exButtonText btBack;
    public exButton btCannons;
    public exButton btEnemies;
    public exButton btHelp;
    public exButton btCurSelected; 
    public Transform containerCannons;
    public Transform containerEnemies;
    public Transform containerHelp;

    public Transform containerCurrent;
    Vector3 centerPos;

    /// <summary>
    /// Holds the selected button's own normal texture so it can be restored when another tab is
    /// picked; it stays empty until the first selection.
    /// </summary>
    string normTexture = string.Empty;

    MainMenu mainMenu;
    public void initialize(MainMenu mm)
    {
        if(Utilites.isPhone)
        {
            if(Utilites.cameraSize == Utilites.cameraSizeIPhone)
            {
                Utilites.setLocalPosY(containerTop, -39);
                Utilites.setLocalPosY(containerBottom.transform, -50);
            }
            else if(Utilites.cameraSize == Utilites.cameraSizeIPhone5)
            {
                Utilites.setLocalPosY(containerTop, -63);
                Utilites.setLocalPosY(containerBottom.transform, -60);
            }
        }
        mainMenu = mm;
        btBack.onClick += hide;
        btCannons.onClick += onTabClick;
        btEnemies.onClick += onTabClick;
        btHelp.onClick += onTabClick;
        // Only the enemies container starts active, and its position becomes centerPos, where
        // every container is placed when shown.
        containerCannons.gameObject.SetActive(false);
        containerHelp.gameObject.SetActive(false);

        centerPos = containerEnemies.transform.localPosition;

        containerCurrent = containerEnemies;

        btEnemies.initialize();
        // Null EventArgs means no sound. containerCurrent is already the enemies container, so
        // selectTab returns early and only the button highlight changes.
        onTabClick(btEnemies, null);

        containerEnemies.GetComponent<PanelEncContainerEnemies>().initialize();
        containerCannons.GetComponent<PanelEncContainerCannons>().initialize(mainMenu);

    }

    public void onTabClick(object sender, System.EventArgs e)
    {
        // A switch is fading, so the click is dropped to keep containerCurrent and nextContainer
        // consistent.
        if(state == 1)
        {
            return;
        }
        if(btCurSelected != null)
        {
            // The previous button is re-enabled and gets its saved texture back before the new one
            // overwrites normTexture.
            btCurSelected.enabled = true;
            btCurSelected.normalTexture = normTexture;
        }
        btCurSelected = sender as exButton;
        normTexture = btCurSelected.normalTexture;
        btCurSelected.normalTexture = btCurSelected.overTexture;
        btCurSelected.enabled = false;
        selectTab();
        if(e != null)
        {
            SoundManager.playWindow();
        }
    }

    Transform nextContainer;
    void selectTab()
    {
        // Each branch needs the selected button's container to differ from the one shown.
        // Otherwise it returns with state and gear speed untouched.
        if(containerCurrent != containerEnemies && btCurSelected == btEnemies)
        {
            nextContainer = containerEnemies;
        }
        else if(containerCurrent != containerCannons && btCurSelected == btCannons)
        {
            nextContainer = containerCannons;
        }
        else if(containerCurrent != containerHelp && btCurSelected == btHelp)
        {
            nextContainer = containerHelp;
        }
        else
        {
            return;
        }
        // Every real switch adds 200 to both gear rotators' extra speed.
        ipadGear1.GetComponent<GearsRotator>().addSpeed = 200;
        ipadGear2.GetComponent<GearsRotator>().addSpeed = 200;
        animateShowTabAndroid();
    }
    public Transform ipadGear1;
    public Transform ipadGear2;

    void animateShowTabAndroid()
    {
        // state stays 1 until the fade-out callback swaps containers.
        state = 1;
        if(nextContainer == containerEnemies)
        {
            containerEnemies.GetComponent<PanelEncContainerEnemies>().initTextures();
        }
        // After a 0.3 s fade-out, the callback deactivates the old container and shows the next
        // one.
        containerCurrent.GetComponent<AlphaController>().hide(0.3f, animateShowTabAndroidoOnShow);
    }

    void animateShowTabAndroidoOnShow()
    {
        // state returns to 0 as the fade-in begins, so tabs accept clicks during the 0.7 s
        // fade-in.
        state = 0;
        containerCurrent.gameObject.SetActive(false);
        containerCurrent = nextContainer;
        containerCurrent.gameObject.SetActive(true);
        Utilites.setLocalPosXY(containerCurrent, centerPos.x, centerPos.y);
        containerCurrent.GetComponent<AlphaController>().show(0.7f, null, true);
    }

    void animateShowTabIOS()
    {
        state = 1;
        if(nextContainer == containerEnemies)
        {
            containerEnemies.GetComponent<PanelEncContainerEnemies>().initTextures();
        }
        int dir = 1;
        // dir is -1 when leaving cannons or going to help. With centerPos.x 0 and dir 1, the
        // current container exits to 1200 while the next enters from -1200; dir -1 mirrors this.
        if(containerCurrent == containerCannons || nextContainer == containerHelp)
        {
            dir = -1;    
        }
        Vector3 toP = new Vector3(centerPos.x + 1200 * dir, centerPos.y, centerPos.z);
        HOTween.To(containerCurrent, 0.5f, new TweenParms().Prop("localPosition", toP).Ease(EaseType.EaseOutSine));
        nextContainer.gameObject.SetActive(true);
        Vector3 fdP = new Vector3(centerPos.x - 1200 * dir, centerPos.y, centerPos.z);
        nextContainer.localPosition = fdP;
        HOTween.To(nextContainer, 0.8f, new TweenParms().Prop("localPosition", centerPos).Ease(EaseType.EaseOutSine).Delay(0.3f).OnComplete(onShowTabIOS));

        // All tabs are disabled during the slide; onShowTabIOS re-enables them except the selected
        // one.
        btEnemies.enabled = false;
        btCannons.enabled = false;
        btHelp.enabled = false;
    }

    void onShowTabIOS()
    {
        btEnemies.enabled = true;
        btCannons.enabled = true;
        btHelp.enabled = true;
        btCurSelected.enabled = false;
        state = 0;
        containerCurrent.gameObject.SetActive(false);
        containerCurrent = nextContainer;
        selectTab();
    }
	public void show()
    {
        StartCoroutine(showCourutine());
        Vector3 p = transform.position;
        // The background is moved to the panel's x and y at depth 0.
        p.z = 0;
        mainMenu.bgPodval.position = p;
    }
    IEnumerator showCourutine()
    {
        mainMenu.state = MainMenuState.ANIMATION;
        mainMenu.mainContainerTop.GetComponent<exViewportPosition>().enabled = false;
        mainMenu.mainContainerBottom.GetComponent<exViewportPosition>().enabled = false;
        mainMenu.backBg.showShadowSolid();
        // The camera jumps after 0.7 s while the solid shadow covers the screen.
        yield return new WaitForSeconds(0.7f);

        mainMenu.camera.transform.position = new Vector3(transform.position.x, transform.position.y, mainMenu.camera.transform.position.z);
        mainMenu.backBg.hideShadowSolid();

        mainMenu.state = MainMenuState.ENCICLOPEDIA;

    }
	public void hide(object sender, System.EventArgs e)
    {
        StartCoroutine(hideCoroutine());        
    }
    IEnumerator hideCoroutine()
    {
        // The save is written before the shadow and camera return to the map.
        Saves.save();
        mainMenu.backBg.showShadowSolid();
        yield return new WaitForSeconds(0.6f);
        mainMenu.camera.transform.position = new Vector3(0, 0, mainMenu.camera.transform.position.z);
        mainMenu.backBg.hideShadowSolid();
        mainMenu.state = MainMenuState.MAP;

    }
}
