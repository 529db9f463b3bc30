/*
 * Pauses the level by saving its state and switching it to MENU; hide puts the saved state back.
 * The sliders drive the audio volumes every frame, so changes are heard at once, and hide saves
 * their values to the profile. Restart and quit share the yes/no panel: askYesNo first removes
 * both handlers from btYes, so only the chosen action runs.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

// The pause menu: music and sound volume, resume, restart and quit to the map (each asked again on the yes/no panel).
public class GameMenu : MonoBehaviour
{
	public PanelShopGame panelShopGame;
	public Slider sliderMusic;
	public Slider sliderSound;
	public exButtonText btResume;
	public exButtonText btRestart;
	public exButtonText btQuit;

	Level level;
	GameState prevState;

	public void initialize(Level level)
	{
		this.level = level;

		btResume.onClick += hide;
		btRestart.onClick += btRestartClick;
		btQuit.onClick += btQuitClick;

		gameObject.SetActive(false);
	}

	public void show(object sender, EventArgs e)
	{
		// Only opens from GAME or HELP, so a second show can't overwrite prevState with MENU.
		if (level.state != GameState.GAME && level.state != GameState.HELP) return;

		prevState = level.state;
		level.state = GameState.MENU;

		gameObject.SetActive(true);
		level.blackBg.showShadow();
		SoundManager.playWindow();

		Utilites.setLocalPosY(transform, 800);
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 0, transform.localPosition.z)).Ease(EaseType.EaseOutBack));
	}

	public void hide(object sender, EventArgs e)
	{
		// hide is also btResume's handler; if the menu is already hidden it returns, so the save
		// and the state restore don't run twice.
		if (!gameObject.activeSelf) return;

		Saves.curSaves.musicVol = sliderMusic.val;
		Saves.curSaves.soundVol = sliderSound.val;
		Saves.save();

		level.panelYesNo.hide(null, null);
		level.blackBg.hideShadow(0.3f);
		SoundManager.playWindow();
		gameObject.SetActive(false);

		level.state = prevState;
	}

	void Update()
	{
		SoundManager.instance.audioSrcMusic.volume = sliderMusic.val;
		SoundManager.instance.audioSrcSounds.volume = sliderSound.val;
	}

	void btRestartClick(object sender, EventArgs e)
	{
		askYesNo(restartYes);
	}

	void btQuitClick(object sender, EventArgs e)
	{
		askYesNo(quitYes);
	}

	void askYesNo(EventHandler onYes)
	{
		level.panelYesNo.btYes.onClick -= restartYes;
		level.panelYesNo.btYes.onClick -= quitYes;
		level.panelYesNo.btYes.onClick += onYes;
		level.panelYesNo.show();
	}

	void restartYes(object sender, EventArgs e)
	{
		// Each yes handler removes itself, so a later yes on the shared panel won't run it again.
		level.panelYesNo.btYes.onClick -= restartYes;
		level.restartLevel();
	}

	void quitYes(object sender, EventArgs e)
	{
		level.panelYesNo.btYes.onClick -= quitYes;
		level.quit();
	}
}
