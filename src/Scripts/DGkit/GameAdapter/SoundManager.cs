/*
 * Plays game audio through three AudioSources, picking the source, volume and clip for each event.
 * Every clip played through playOnce or playLoop is also recorded as a DGSound in the sounds list,
 * and Update removes each entry once its played flag is set. getCount and getLastTime read that
 * list to cap how many copies of a clip overlap and how soon one may repeat. Weapon and enemy
 * methods choose a clip name from the upgrade index or the enemy type, then route it through
 * playOnce. muteSmooth and restoreSmooth share two static fields, so muteSmooth must run before
 * restoreSmooth.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class SoundManager : MonoBehaviour
{
	public AudioSource audioSrcMusic;
	public AudioSource audioSrcSounds;
	public AudioSource audioSrcSounds2;
	
	/// <summary>
	/// Clip source for every lookup by name; getSoundByName returns null on a miss.
	/// </summary>
	public SoundsLibrary audioLib;
	
	/// <summary>
	/// Names in this list go to audioSrcMusic and are scaled by the music setting; every other name
	/// goes to audioSrcSounds.
	/// </summary>
	private readonly List<string> musicNames = new List<string>() {
		"snd_game1",
		"snd_game2",
		"snd_game3",
		"snd_radio1",
		"snd_radio2",
		"snd_radio3",
		"snd_radio4",
		"snd_radio5",
		"snd_radio6",
		"snd_radio7",
		"snd_radio8",
		"snd_radio9",
		"snd_upgr_music"
	};

	/// <summary>
	/// Sounds still counted as active; getCount and getLastTime read it, and Update prunes it.
	/// </summary>
	public List<DGSound> sounds = new List<DGSound>();

	/// <summary>
	/// Set in Awake; the play methods dereference it without a null check, while the mute and
	/// restore helpers return early when it is null.
	/// </summary>
	public static SoundManager instance = null;
	/// <summary>
	/// Written by muteSmooth and read by restoreSmooth; both stay 0 until muteSmooth has run once.
	/// </summary>
	static float volMusic;
	static float volSound;
	
	/// <summary>
	/// Time of the last scream let through by playEnemyDie, used to space screams at least 3
	/// seconds apart.
	/// </summary>
	public static float lastScreamTime;

	
	void Awake ()
	{
		instance = this;
	}

	void Update ()
	{
		// Walks backwards so that RemoveAt does not shift an entry that has not been visited yet.
		for (int i=sounds.Count-1; i>=0; i--){
			sounds[i].update (Time.deltaTime);
			if (sounds[i].played)		
				sounds.RemoveAt(i);
		}
		
	}
	
	public static void muteSmoothMusic ()
	{
		if (SoundManager.instance == null) return;
		
		// HOTween fades the volume property to 0 over 1 second; the sound effects source fades
		// along with the music.
		HOTween.To (SoundManager.instance.audioSrcMusic, 1, "volume", 0f);
		HOTween.To (SoundManager.instance.audioSrcSounds, 1, "volume", 0f);
	}
	
	public static void muteSmooth ()
	{
		if (SoundManager.instance == null) return;
		
		// Captures the volumes before the fade, so restoreSmooth has something other than 0 to
		// return to.
		volMusic = SoundManager.instance.audioSrcMusic.volume;
		volSound = SoundManager.instance.audioSrcSounds.volume;
		
		muteSmoothMusic ();
	}
	
	public static void restoreSmooth ()
	{
		if (SoundManager.instance == null) return;
		
		// Fades over 4 seconds to a fraction of the saved volumes: a saved music volume of 1.0
		// returns to 0.3, and a saved sound volume of 1.0 returns to 0.1.
		HOTween.To (SoundManager.instance.audioSrcMusic, 4, "volume", volMusic*0.3f);
		HOTween.To (SoundManager.instance.audioSrcSounds, 4, "volume", volSound*0.1f);
	}

	public static DGSound playLoop (string name, float vol = 1)
	{
		AudioClip clip = SoundManager.instance.audioLib.getSoundByName (name);
		
		// Each source holds one clip, so a looping clip replaces whatever that source was already
		// playing.
		if (SoundManager.instance.musicNames.IndexOf (name) > -1) {
			SoundManager.instance.audioSrcMusic.clip = clip;
			SoundManager.instance.audioSrcMusic.Play ();
			SoundManager.instance.audioSrcMusic.loop = true;
		} else {
			SoundManager.instance.audioSrcSounds.clip = clip;
			SoundManager.instance.audioSrcSounds.Play ();
			SoundManager.instance.audioSrcSounds.loop = true;
		}
		
		DGSound s = new DGSound (name, clip);
		
		SoundManager.instance.sounds.Add (s);
		
		return s;		
	}
	
	/// <summary>
	/// Shared path for one-shot effects. A volume of 0 is the signal the throttled callers use to
	/// skip a play, and no entry is tracked in that case.
	/// </summary>
	static DGSound playOnce (string name, float vol)
	{
		if (vol == 0)
			return null;
		
		AudioClip clip = SoundManager.instance.audioLib.getSoundByName (name);
		if (SoundManager.instance.musicNames.IndexOf (name) > -1) {
			if (SoundManager.instance.audioSrcMusic == null)
				return null;
			// The effective volume is vol times the saved setting; for example, 0.3 with musicVol
			// 0.5 gives 0.15.
			SoundManager.instance.audioSrcMusic.PlayOneShot (clip, vol*Saves.curSaves.musicVol);
		} else {
			if (SoundManager.instance.audioSrcSounds == null)
				return null;
			// Effects are amplified fivefold: vol 0.2 with soundVol 0.5 gives 0.2 × 0.5 × 5 = 0.5.
			SoundManager.instance.audioSrcSounds.PlayOneShot (clip, vol*Saves.curSaves.soundVol*5);
		}
		
		// Tracking the play lets getCount and getLastTime see it until Update removes it.
		DGSound s = new DGSound (name, clip);
		
		SoundManager.instance.sounds.Add (s);
		
		return s;		
	}
	
	public static void removeSound ()
	{
	}

	/// <summary>
	/// Counts tracked entries whose name matches exactly; callers compare the result with a small
	/// cap, such as 2 or 3, to limit overlap.
	/// </summary>
	public static int getCount (string name)
	{
		int count = 0;
		for (int i=0; i<SoundManager.instance.sounds.Count; i++){
			if (name == SoundManager.instance.sounds[i].name)
				count++;
		}
		return count;
		
	}

	/// <summary>
	/// Like muteSmoothMusic, but the caller sets the fade length t in seconds and no volumes are
	/// saved.
	/// </summary>
	public static void muteSmoothAll (float t)
	{
		if (SoundManager.instance != null) {
			HOTween.To (SoundManager.instance.audioSrcMusic, t, "volume", 0f);
			HOTween.To (SoundManager.instance.audioSrcSounds, t, "volume", 0f);
		}
	}
	
	public static void stopAll ()
	{
	}
	public static void pauseAll ()
	{
	}
	public static void resumeAll ()
	{
	}
	
	/// <summary>
	/// Reduces vol linearly with count, for example vol 1, maxCount 4, count 1 gives 0.75.
	/// </summary>
	static float calcVolume (float vol, int count, int maxCount)
	{
		return vol - vol/maxCount*count;
	}
	
	/// <summary>
	/// Searches from the newest entry and returns the start time of the latest entry that matches
	/// any of the names; callers pass null for slots they do not need.
	/// </summary>
	static float getLastTime (string n1, string n2, string n3, string n4, string n5)
	{
		for (int i=instance.sounds.Count-1; i>=0;i--){
			if (instance.sounds[i].name == n1 || instance.sounds[i].name == n2 || instance.sounds[i].name == n3 || instance.sounds[i].name == n4 || instance.sounds[i].name == n5)
				return instance.sounds[i].startTime;
		}
		// A start time far in the past makes Time.time minus it exceed every repeat threshold, so
		// a clip with no tracked entry is never held back.
		return -1000;
	}
	
	public static void playSawgun (int upgradeInd)
	{
		string name = string.Empty;
		float vol = 0.2f;
		int ind = 0;
		float stime = getLastTime ("snd_saw1_shoot1", "snd_saw1_shoot2", "snd_saw1_shoot3", null, null);
		// If a saw shot started less than a random 0.1 to 0.2 seconds ago, the volume is zeroed at
		// this point.
		if (Time.time - stime < Utilites.randomNumber (0.1f, 0.2f))
			vol = 0;
		// Upgrades 0, 1, 2 and 4 pick one of two variant clips by random index, while 3 and 5 use
		// the third clip.
		if (upgradeInd == 0 || upgradeInd == 1 || upgradeInd == 2 || upgradeInd == 4) {
			ind = Utilites.randomInt (1f, 3f);
			if (ind == 1)
				name = "snd_saw1_shoot1";
			if (ind == 2)
				name = "snd_saw1_shoot2";
		}
		if (upgradeInd == 3 || upgradeInd == 5) {
			name = "snd_saw1_shoot3";
			vol = 0.1f;
		}

		DGSound sound = playOnce (name, vol);
	}

	public static void playMachinegun (int upgradeInd)
	{
		string name = string.Empty;
		float vol = 0.3f;
		int ind = 0;
		float stime = getLastTime ("snd_machinegun_shoot_1", "snd_machinegun_shoot_2", "snd_machinegun_shoot_3", "snd_machinegun2_shoot_1", "snd_machinegun2_shoot_2");
		// Throttle: a shot within a random 0.1 to 0.2 seconds of the last machinegun shot gets
		// volume 0, and playOnce then drops it.
		if (Time.time - stime < Utilites.randomNumber (0.1f, 0.2f))
			vol = 0;
		// Upgrades 0, 1, 3 and 5 draw from the three first-model clips, while 2 and 4 draw from
		// the two second-model clips.
		if (upgradeInd == 0 || upgradeInd == 1 || upgradeInd == 3 || upgradeInd == 5) {
			ind = Utilites.randomInt (1f, 4f);
			if (ind == 1)
				name = "snd_machinegun_shoot_1";
			if (ind == 2)
				name = "snd_machinegun_shoot_2";
			if (ind == 3)
				name = "snd_machinegun_shoot_3";
		}
		if (upgradeInd == 2 || upgradeInd == 4) {

			ind = Utilites.randomInt (1f, 3f);
			if (ind == 1)
				name = "snd_machinegun2_shoot_1";
			if (ind == 2)
				name = "snd_machinegun2_shoot_2";
		}
		
		DGSound sound = playOnce (name, vol);
	}

	public static void playHeavygun (int upgradeInd)
	{
		string name = string.Empty;
		float vol = 0.4f;
		int ind = 0;
		float stime = getLastTime ("snd_heavygun1_shoot1", "snd_heavygun2_shoot1", "snd_heavygun2_shoot2", null, null);
		if (Time.time - stime < Utilites.randomNumber (0.1f, 0.2f))
			vol = 0;
		// Upgrades 0, 1, 2 and 4 use a single clip, while 3 and 5 choose between two second-model
		// clips at volume 0.3.
		if (upgradeInd == 0 || upgradeInd == 1 || upgradeInd == 2 || upgradeInd == 4) {
			name = "snd_heavygun1_shoot1";
		}
		if (upgradeInd == 3 || upgradeInd == 5) {
			vol = 0.3f;
			ind = Utilites.randomInt (1f, 3f);
			if (ind == 1)
				name = "snd_heavygun2_shoot1";
			if (ind == 2)
				name = "snd_heavygun2_shoot2";
		}
		
		DGSound sound = playOnce (name, vol);
	}
	
	public static void playElectrogun (int upgradeInd)
	{
		string name = string.Empty;
		float vol = 0.4f;
		int ind = 0;
		float stime = getLastTime ("snd_lightning1_shoot1", "snd_lightning1_shoot2", "snd_lightning2_shoot1", null, null);
		// Same throttle as the other guns, over the three lightning clip names.
		if (Time.time - stime < Utilites.randomNumber (0.1f, 0.2f))
			vol = 0;
		if (upgradeInd == 0 || upgradeInd == 1 || upgradeInd == 2 || upgradeInd == 4) {
			ind = Utilites.randomInt (1f, 3f);
			if (ind == 1)
				name = "snd_lightning1_shoot1";
			if (ind == 2)
				name = "snd_lightning1_shoot2";
		}
		if (upgradeInd == 3 || upgradeInd == 5) {
			name = "snd_lightning2_shoot1";
		}
		
		DGSound sound = playOnce (name, vol);
	}

	public static void playRicoshet ()
	{
		int count = getCount ("ricochet");
		// At most two ricochets are tracked at once; further requests are dropped.
		if (count < 2) {
			DGSound sound = playOnce ("ricochet", 0.5f);
		}
	}
	
	public static void playSteam ()
	{
		playOnce ("snd_steam1", 0.25f);
	}
	
	public static void playBuy ()
	{
		playOnce ("snd_buy", 1);
	}
	
	public static void playTowerDestruction ()
	{
		// Caps the small explosion at fewer than three tracked copies.
		if (getCount ("snd_exp_small") < 3)
			playOnce ("snd_exp_small", 0.3f);
	}
	
	public static void playEyeOpen ()
	{
		playOnce ("snd_eye_open", 1f);
	}

	public static void playEyeClose ()
	{
		playOnce ("snd_eye_close", 1f);
	}

	public static void playClockChime ()
	{
		playOnce ("snd_clock_chime", 0.3f);
	}

	public static void playLiftUp ()
	{
		playOnce ("snd_lift_up", 0.6f);
	}

	public static void playLiftDown ()
	{
		playOnce ("snd_lift_down", 0.6f);
	}
	
	public static void playTowerUp ()
	{
		playOnce ("snd_tower_up", 1f);
	}
	
	public static void playElectroWave ()
	{
		// The clip name is built at runtime from a random suffix, so every possible suffix must
		// exist in the library.
		playOnce ("electrowave_" + Utilites.randomInt(1f,5f), 0.7f);
	}
	
	public static void playAirstrike ()
	{
		playOnce ("bombs_4", 1);
	}
	
	public static void playWindow4 ()
	{
		playOnce ("window_4.wav", 0.5f);
	}

	public static void playWin ()
	{
		// Win and lose play on a separate source, outside the sounds list, so getCount never sees
		// them and the mute fades, which touch only the other two sources, leave them alone.
		instance.audioSrcSounds2.volume = Saves.curSaves.soundVol;
		AudioClip clip = instance.audioLib.getSoundByName ("win4.wav");
		instance.audioSrcSounds2.PlayOneShot (clip, 0.4f);
	}

	public static void playLose ()
	{
		instance.audioSrcSounds2.volume = Saves.curSaves.soundVol;
		AudioClip clip = instance.audioLib.getSoundByName ("lose.wav");
		instance.audioSrcSounds2.PlayOneShot (clip, 1);
	}
	
	public static void playAchivementOpen ()
	{
		playOnce ("window_7.wav", 1);
	}
	
	public static void playHeavyGunExp ()
	{
		float vol = 0.12f;
		float stime = getLastTime ("snd_heavygun_exp", null, null, null, null);
		// Drops the explosion if the previous one of the same name started under a random 0.15 to
		// 0.2 seconds ago.
		if (Time.time - stime < Utilites.randomNumber (0.15f, 0.2f))
			vol = 0;
		
		playOnce ("snd_heavygun_exp", vol);
	}
	
	public static void playExp1 ()
	{
		float vol = 0.8f;
		float stime = getLastTime ("snd_exp_small", null, null, null, null);
		if (Time.time - stime < Utilites.randomNumber (0.15f, 0.2f))
			vol = 0;
		
		playOnce ("snd_exp_small", vol);
	}
	
	public static void playExp2 ()
	{
		float vol = 0.8f;
		float stime = getLastTime ("snd_exp_big", null, null, null, null);
		if (Time.time - stime < Utilites.randomNumber (0.15f, 0.2f))
			vol = 0;
		
		playOnce ("snd_exp_big", vol);
	}
	
	public static void playClick ()
	{
		playOnce ("icon_click_3.wav", 1f);
	}

	public static void playWindow ()
	{
		playOnce ("window_5.wav", 1f);
	}

	public static void playUpgradeCannon ()
	{
		playOnce ("snd_building", 1f);
	}
	
	public static void playUpgradeCannonLaboratory ()
	{
		playOnce ("buying_ 6", 1f);
	}
	
	public static void playEnemyShoot (Enemy e)
	{
		string name = string.Empty;
		float vol = 0.5f;
		// The first matching type wins, and any enemy type not listed leaves name empty, so
		// nothing plays.
		if ((e is Unit1) || (e is Balloon) || (e is Tanket) || (e is Airship)|| (e is Aerostat)) {
			name = "snd_soldat_balloon_tanket";
		} else if ((e is Unit2) || (e is Car) || (e is Factory)) {
			name = "snd_steam_car";
		} else if ((e is Tank1) || (e is Tank2) || (e is ArmoredBug)) {
			name = "snd_tank1_tank2";
		} else if ((e is Tank3) || (e is Tank4) || (e is Artillery)) {
			name = "snd_tank3_tank4";
		} else if ((e is Walker1)) {
			name = "snd_walker";
			vol = 0.15f;
		} else if ((e is Walker2)) {
			name = "snd_walker2";
		} else if ((e is Airplane) || (e is Helicopter) || (e is TeslaCar)) {
			vol = 0.2f;
			name = "snd_air1";
		}
		
		if (name != string.Empty) {
			float stime = getLastTime (name, null, null, null, null);
			// Unlike the weapon throttles, this plays only when enough time has passed, instead of
			// zeroing the volume.
			if (Time.time - stime > Utilites.randomNumber (0.15f, 0.2f)) {
				playOnce (name, vol);
			}
		}
	}

	public static void playCapsuleLanding ()
	{
		playOnce ("snd_capsule_landing", 0.5f);
	}
	
	public static void playEnemyDie (Enemy e, Bullet bullet)
	{
		string name = string.Empty;
		float vol = 0.5f;
		// A value of -1 means the overlap count has not been computed yet; for a single-clip
		// branch it is filled in below as getCount(name).
		int count = -1;
		int ind = 0;
		if (e is Airship) {
			name = "airship_explo_1.wav";
		} else if ((e is Airplane) || (e is Tanket) || (e is Balloon) || (e is Car) || (e is Helicopter) || (e is Wheel) || (e is Aerostat) || (e is Mina) || (e is TeslaCar)) {
			name = "snd_exp_small";
		} else if ((e is Tank1) || (e is Tank2) || (e is Tank3) || (e is Tank4) || (e is ArmoredBug) || (e is Factory)) {
			name = "snd_exp_big";
		} else if ((e is Walker1) || (e is Walker2) || (e is Artillery)) {
			name = "shagohod_explosion_1.wav";
		} else if ((e is Unit1) || (e is Unit2)) {
			// Infantry deaths depend on what killed them; without a bullet no sound plays.
			if (bullet == null)
				return;
			vol = 0.1f;
			if ((bullet is BulletEye) || (bullet.cannon is CannonHeavyGun)) {
				ind = Utilites.randomInt (1f, 4f);
				if (ind == 1)
					name = "flesh_10.wav";
				else if (ind == 2)
					name = "flesh_11.wav";
				else if (ind == 3)
					name = "flesh_17.wav";
				// The cap applies across all three flesh variants together, not per clip.
				count = getCount ("flesh_10.wav") + getCount ("flesh_11.wav") + getCount ("flesh_17.wav");
			} else if (bullet.cannon && (bullet.cannon is CannonSawGun)) {
				vol = 0.3f;
				name = "snd_humad_saw_dead";
			} else {
				ind = Utilites.randomInt (1f, 4f);
				// For Unit2, an index of 2 matches none of the branches, so name stays empty and
				// no scream plays.
				if (ind == 1)
					name = "scream_4.wav";
				else if (ind == 2 && !(e is Unit2))
					name = "scream_11.wav";
				else if (ind == 3)
					name = "scream_9.wav";
				
				count = getCount ("scream_4.wav") + getCount ("scream_11.wav") + getCount ("scream_9.wav");
				
				// Even under the overlap cap, a scream within 3 seconds of the last one is blocked
				// by forcing count to 4; otherwise this scream becomes the new reference time.
				if (count < 3) {
					float t = Time.time;
					float dt = t - lastScreamTime;
					if (dt < 3) {
						count = 4;
					} else {
						lastScreamTime = t;
					}
				}
			}
		}
		if (name != string.Empty) {
			if (count == -1)
				count = getCount (name);
			// Shared cap: at most three tracked copies, with count taken per name or per variant
			// group above.
			if (count < 3) {
				playOnce (name, vol);
			}
		}
	}
}
