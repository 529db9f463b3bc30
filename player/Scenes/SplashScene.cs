// The "splash" scene: the camera with Splash (saves, enemies' and cannons' info, then on to the main menu), the kept
// LoadingPanel and a SoundManager.
using UnityEngine;
using SB = Make;

public static class SplashScene
{
	public static void Build ()
	{
		Camera cam = SB.Camera ();
		// Splash goes on the camera's own object.
		Splash splash = SB.Add<Splash> (cam.gameObject);
		splash.xmlEnemiesDescr = SB.Data ("enemies.xml");

		// At z -90 the loading panel is nearer the camera than anything at z 0.
		LoadingPanel panel = SB.Comp<LoadingPanel> ("loading panel", null, 0, 0, -90);
		// A black sprite and an AlphaController share the panel's object.
		SB.Add<exSprite> (panel.gameObject).color = Color.black;
		SB.Add<AlphaController> (panel.gameObject);
		panel.line = SB.Comp<exSprite> ("line", panel.transform, 0, -300);
		panel.txtHint = SB.Comp<exSpriteFont> ("txtHint", panel.transform, 0, -270);
		SB.Add<UILocalize> (panel.txtHint.gameObject);

		Sounds ();
	}

	// a SoundManager with a clip for every sound it plays; the last clip is the music a level plays
	public static SoundManager Sounds ()
	{
		SoundManager sm = SB.Comp<SoundManager> ("SoundManager");
		sm.audioSrcMusic = SB.Comp<AudioSource> ("music", sm.transform);
		sm.audioSrcSounds = SB.Comp<AudioSource> ("sounds", sm.transform);
		sm.audioSrcSounds2 = SB.Comp<AudioSource> ("sounds2", sm.transform);
		sm.audioLib = SB.Add<SoundsLibrary> (sm.gameObject);
		string[] names = {
			"airship_explo_1.wav", "bombs_4", "buying_ 6", "electrowave_1", "electrowave_2", "electrowave_3", "electrowave_4",
			"flesh_10.wav", "flesh_11.wav", "flesh_17.wav", "icon_click_3.wav", "lose.wav", "ricochet", "scream_11.wav",
			"scream_4.wav", "scream_9.wav", "shagohod_explosion_1.wav", "snd_air1", "snd_building", "snd_buy",
			"snd_capsule_landing", "snd_clock_chime", "snd_exp_big", "snd_exp_small", "snd_eye_close", "snd_eye_open",
			"snd_heavygun1_shoot1", "snd_heavygun2_shoot1", "snd_heavygun2_shoot2", "snd_heavygun_exp", "snd_humad_saw_dead",
			"snd_lift_down", "snd_lift_up", "snd_lightning1_shoot1", "snd_lightning1_shoot2", "snd_lightning2_shoot1",
			"snd_machinegun2_shoot_1", "snd_machinegun2_shoot_2", "snd_machinegun_shoot_1", "snd_machinegun_shoot_2",
			"snd_machinegun_shoot_3", "snd_saw1_shoot1", "snd_saw1_shoot2", "snd_saw1_shoot3", "snd_soldat_balloon_tanket",
			"snd_steam1", "snd_steam_car", "snd_tank1_tank2", "snd_tank3_tank4", "snd_tower_up", "snd_walker", "snd_walker2",
			"win4.wav", "window_4.wav", "window_5.wav", "window_7.wav"
		};
		string[] music = { "snd_radio1", "snd_radio2", "snd_radio3", "snd_radio4", "snd_radio5", "snd_radio6", "snd_radio7",
			"snd_radio8", "snd_radio9", "snd_upgr_music", "snd_game2", "snd_game3", "snd_game1" };
		// The array holds 56 effects followed by 13 music clips, so the music fills indices 56 to
		// 68.
		AudioClip[] clips = new AudioClip[names.Length + music.Length];
		for (int i = 0; i < names.Length; i++)
			clips [i] = SB.Clip (names [i], 1);
		for (int i = 0; i < music.Length; i++)
			clips [names.Length + i] = SB.Clip (music [i], 60);
		sm.audioLib.sounds = clips;
		return sm;
	}
}
