/*
 * Shows a challenge-selection popup over the map. show fades in a dark backdrop, and when that
 * fade actually starts, onStartShow flies each button out to the resting position recorded in
 * Start. A backdrop click closes this panel, or closes map.panelChallenge instead when that panel
 * is in state 1. hide reverses the animation, and onHideComplete deactivates the object and
 * returns mainMenu to MAP. mainMenu.state stays at ANIMATION from show until onStartShow sets
 * CHALLENGE_SELECT, and Update keeps the button container pinned above the btTower passed to show.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class PanelChallengeSelect : MonoBehaviour
{
    public Map map;
    public exSprite bgBalck;
    public MouseInteractive[] buttons;
    public Transform buttonsContainer;
    Transform btTower;
    MainMenu mainMenu;

    /// <summary>
    /// Resting local positions, indexed like buttons. show and hide collapse buttons to x=y=0, so
    /// onStartShow needs these to send them back out.
    /// </summary>
    List<Vector3> buttonsPos = new List<Vector3>();
	void Start()
	{
        for(int i = 0; i < buttons.Length; i++)
        {
            var bt = buttons[i];
            bt.onClick += btChaClick;
            buttonsPos.Add(bt.transform.localPosition);
            // The text after the first nine characters of the button name is parsed as a 1-based
            // challenge number, so a tail of "3" gives index 2. A non-numeric tail throws.
            int chaNum = int.Parse(bt.name.Substring(9)) - 1;
            // When no save is loaded yet, no tower is turned gold; a challenge with at least one
            // star gets the gold tower sprite.
            if(Saves.curSaves != null && Saves.curSaves.starsChallenge[chaNum] > 0)
            {
                exSprite spr = bt.transform.FindChild("tower").GetComponent<exSprite>();
                spr.SetSprite(spr.atlas, spr.atlas.GetIndexByName("tw_gold"), false);
            }
        }
        bgBalck.GetComponent<MouseInteractive>().onClick += bgBalckClick;
	}

    void bgBalckClick(object sender, System.EventArgs e)
    {
        // State 0 means only this panel is open; state 1 means the challenge detail panel is on
        // top, and it is closed first.
        if(map.panelChallenge.state == 0)
        {
            hide(sender, e);
        }
        else if(map.panelChallenge.state == 1)
        {
            map.panelChallenge.hide(sender, e);
        }
    }

    public void show(Transform btTower, float dist, MainMenu mm)
    {
        mainMenu = mm;
        mm.state = MainMenuState.ANIMATION;
        this.btTower = btTower;
        gameObject.SetActive(true);
        // When dist exceeds 240, the fade and therefore the button fly-out wait 0.3 s; otherwise
        // they start at once.
        float d = 0;
        if(dist > 240)
        {
            d = 0.3f;
        }
        Utilites.setLocalPosXY(transform, 0, 0);

        bgBalck.color = new Color(0, 0, 0, 0);
        // onStartShow is hooked to OnStart, so it fires after the delay; until then the loop below
        // keeps buttons invisible and disabled.
        HOTween.To(bgBalck, 0.5f, new TweenParms().Prop("color", new Color(0, 0, 0, 200 / 255f)).Delay(d).OnStart(onStartShow));

        for(int i = 0; i < buttons.Length; i++)
        {
            var bt = buttons[i].transform;
            buttons[i].enabled = false;
            bt.GetComponent<AlphaController>().setAlpha(0);
        }
        // Buttons 2 and 3 are locked below level index 18, and 4 and 5 below TOTAL_LEVELS_ALL.
        // btChaClick repeats the same thresholds to ignore clicks, so both places must change
        // together.
        if(Saves.curSaves.levelIndex < 18)
        {
            buttons[2].GetComponent<ChallengeButton>().setLock(true);
            buttons[3].GetComponent<ChallengeButton>().setLock(true);
        }
        if(Saves.curSaves.levelIndex < Utilites.TOTAL_LEVELS_ALL)
        {
            buttons[4].GetComponent<ChallengeButton>().setLock(true);
            buttons[5].GetComponent<ChallengeButton>().setLock(true);
        }
    }

    public void onStartShow()
    {
        for(int i = 0; i < buttons.Length; i++)
        {
            Transform tr = buttons[i].transform;
            buttons[i].enabled = true;
            HOTween.To(tr, 0.7f, new TweenParms().Prop("localPosition", buttonsPos[i]).Ease(EaseType.EaseOutBack));
            // Snapping the button to the container centre makes it grow out from the middle
            // towards buttonsPos[i].
            Utilites.setLocalPosXY(tr, 0, 0);
            tr.GetComponent<AlphaController>().show(0.7f, null, true);
        }
        mainMenu.state = MainMenuState.CHALLENGE_SELECT;
    }

	public void hide(object sender, System.EventArgs e)
    {
        // Alpha is forced to the shown value first, so the fade-out always runs from 200/255 to 0
        // even if the fade-in had not finished.
        bgBalck.color = new Color(0, 0, 0, 200 / 255f);
        HOTween.To(bgBalck, 0.5f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).OnComplete(onHideComplete));
        for(int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = false;
            Transform tr = buttons[i].transform;
            Vector3 pos = tr.localPosition;
            // Only x and y collapse; z is kept so draw order is unchanged.
            pos.x = pos.y = 0;
            HOTween.To(tr, 0.5f, "localPosition", pos);
            tr.GetComponent<AlphaController>().hide(0.5f);
        }
    }

    void onHideComplete()
    {
        gameObject.SetActive(false);
        mainMenu.state = MainMenuState.MAP;
    }

    void btChaClick(object sender, System.EventArgs e)
    {
        MouseInteractive bt = (MouseInteractive)sender;
        // Locked buttons still receive clicks, so they are filtered here with the same level
        // thresholds as in show.
        if(Saves.curSaves.levelIndex < 18)
        {
            if(bt == buttons[2] || bt == buttons[3])
            {
                return;
            }
        }
        if(Saves.curSaves.levelIndex < Utilites.TOTAL_LEVELS_ALL)
        {
            if(bt == buttons[4] || bt == buttons[5])
            {
                return;
            }
        }
        int chaNum = int.Parse(bt.name.Substring(9)) - 1;
        // The static level fields are set before opening the detail panel, which receives the
        // 1-based number again.
        Level.levelIndex = chaNum;
        Level.isChallenge = true;
        map.panelChallenge.show(chaNum + 1, map.mainMenu, false);
    }
    void Update()
    {
        // btTower is null until the first show. After that the container follows it each active
        // frame, rounded to whole units and 50 units higher, keeping its own z.
        if(btTower != null)
        {
            Vector3 p = btTower.position;
            p.x = Mathf.Round(p.x);
            p.y = Mathf.Round(p.y) + 50;
            p.z = buttonsContainer.position.z;
            buttonsContainer.position = p;
        }
    }
}
