/*
 * Runs the scrolling credits panel. show activates the panel below leftBound, and the coroutine
 * hides the main menu and raises and fades the options and radio buttons. After 0.5 s it boosts
 * the SlidePanel speed tenfold and eases it back over 1.5 s while the back button slides in from
 * the left. _state turns from -1 to 0 only when that speed tween completes; only then does Update
 * wrap the scroll and hide accept the back click. hide reverses all of this, and the object
 * deactivates when the radio button's return tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class PanelCredits : MonoBehaviour
{
    public MainMenu mainMenu;
    public Transform btBackBg; 

    public Transform btOptions;
    public Transform btRadio;
    public exButtonText btBack;


	SlidePanel slidePanel;
	void Start()
	{
        slidePanel = GetComponent<SlidePanel>();
        // Horizontal slide limits are fixed at ±300; vertical limits run from leftBound.y to its
        // negation.
        slidePanel.minDownPos.x = -300;
        slidePanel.minDownPos.y = mainMenu.leftBound.y;
        slidePanel.maxDownPos.x = 300;
        slidePanel.maxDownPos.y = - mainMenu.leftBound.y;
	}
	
	void Update ()
	{
        if(state == 0)
        { 
            Vector3 p = transform.localPosition;
            // Loops the credits: above 2400, the panel jumps to 50 below leftBound.y, and anything
            // below that jumps back to 2400.
            if(p.y > 2400)
            {
                p.y = mainMenu.leftBound.y - 50;
            }
            if(p.y < mainMenu.leftBound.y - 50)
            {
                p.y = 2400;
            }
            transform.localPosition = p;
        }
	}


    int _state = -1;
    /// <summary>
    /// -1 means hidden or animating, 0 means fully shown and accepting the back click.
    /// </summary>
    public int state
    {
        get
        {
            return _state;
        }
    }

    public void show()
    {
        SoundManager.playWindow();
        gameObject.SetActive(true);
        StartCoroutine(showCourutine());
        // Subscribed on each show and removed in hide, so there is one handler per open.
        btBack.onClick += hide;
        GetComponent<AlphaController>().setAlpha(1);

        transform.localPosition = new Vector3(0, mainMenu.leftBound.y - 50, transform.localPosition.z);
    }
    
    IEnumerator showCourutine()
    {
        mainMenu.state = MainMenuState.CREDITS;
        mainMenu.hide(0.7f);
        Vector3 p = new Vector3(btOptions.localPosition.x, 160, btOptions.localPosition.z);
        HOTween.To(btOptions, 0.5f, new TweenParms().Prop("localPosition", p));
        btOptions.GetComponent<AlphaController>().hide(0.5f);

        p = new Vector3(btRadio.localPosition.x, 160, btRadio.localPosition.z);
        HOTween.To(btRadio, 0.5f, new TweenParms().Prop("localPosition", p));
        btRadio.GetComponent<AlphaController>().hide(0.5f);

        yield return new WaitForSeconds(0.5f);
        Vector2 ds = slidePanel.deafultSpeed;
        // The x speed is dropped and y starts ten times faster; a default y of 20 starts at 200
        // and eases back to 20 over 1.5 s.
        slidePanel.deafultSpeed = new Vector2(0, ds.y * 10);
        HOTween.To(slidePanel, 1.5f, new TweenParms().Prop("deafultSpeed", ds).OnComplete(onCompleteShow));
        slidePanel.state = 3;

        p = btBackBg.transform.position;
        // The back button background is parked 200 units left of leftBound, then slides to
        // leftBound.x after a 0.5 s delay.
        p.x = mainMenu.leftBound.x - 200;
        btBackBg.transform.position = p;

        p = new Vector3(mainMenu.leftBound.x, btBackBg.transform.position.y, btBackBg.transform.position.z);
        HOTween.To(btBackBg.transform, 0.5f, new TweenParms().Prop("position", p).Delay(0.5f));
    }
    void onCompleteShow()
    {
        _state = 0;
    }

    public void hide(object sender, System.EventArgs e)
    {
        // Clicks are ignored unless fully shown; resetting _state first makes repeat clicks during
        // the hide do nothing.
        if(state == 0)
        {
            _state = -1;
            btBack.onClick -= hide;
            mainMenu.state = MainMenuState.MENU;
            StartCoroutine(hideCourutine());
        }
    }


    IEnumerator hideCourutine()
    {
        SoundManager.playWindow();
        Vector3 p = btBackBg.transform.position;
        p.x = mainMenu.leftBound.x - 200;
        HOTween.To(btBackBg.transform, 0.5f, new TweenParms().Prop("position", p));

        GetComponent<AlphaController>().hide(0.5f);

        // The panel drops 500 units while fading out over half that time.
        Vector3 toP = new Vector3(0, transform.localPosition.y - 500, transform.localPosition.z);
        HOTween.To(transform, 1.0f, new TweenParms().Prop("localPosition", toP));

        // The main menu returns after 0.5 s, and the buttons tween back to y=0 after a further 0.4
        // s; deactivation waits for the radio tween to finish.
        yield return new WaitForSeconds(0.5f);
        mainMenu.showMainMenu();
        SoundManager.playWindow();

        p = new Vector3(btOptions.localPosition.x, 0, btOptions.localPosition.z);
        HOTween.To(btOptions, 0.5f, new TweenParms().Prop("localPosition", p).Delay(0.4f));
        btOptions.GetComponent<AlphaController>().show(1.3f);

        p = new Vector3(btRadio.localPosition.x, 0, btRadio.localPosition.z);
        HOTween.To(btRadio, 0.5f, new TweenParms().Prop("localPosition", p).Delay(0.4f).OnComplete(onCompleteHide));
        btRadio.GetComponent<AlphaController>().show(1.3f);
    }

    void onCompleteHide()
    {
        gameObject.SetActive(false);
    }
}
