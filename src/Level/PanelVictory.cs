/*
 * Shows the victory panel and records the win. It sets the level's end state, rates the remaining
 * tower health as one to three stars and writes stars, gold-tower counts and tower points into the
 * current save profile. It also leaves the aniCompleteLevel* fields in that profile. The panel
 * slides in after a one-second delay, and level.saveProgress runs only when that tween finishes.
 * Continue and Restart each detach both handlers before leaving the level.
 */
using UnityEngine;
using Holoville.HOTween;

// The level's end in victory: stars from the tower's health, the tower points, saved for the map.
public class PanelVictory : MonoBehaviour
{
	public exSpriteFont txtPoints;
	public GameObject[] stars = new GameObject[3];
	public exButtonText btContinue;
	public exButtonText btRestart;
	Level level;

	public void show(Level level)
	{
		this.level = level;
		// Only the campaign's last level (index TOTAL_LEVELS_ALL - 1) completes the game; a
		// challenge level never does.
		bool isGameComplete = !Level.isChallenge && Level.levelIndex == Utilites.TOTAL_LEVELS_ALL - 1;
		level.state = isGameComplete ? GameState.GAME_COMPLETE : GameState.LEVEL_COMPLETE;
		level.disableGUI();
		level.showLevelWaveText();
		level.hideLaser();

		btContinue.onClick += btContinueClick;
		btRestart.onClick += btRestartClick;

		LevelManager lm = level.levelManager;
		// There is never a zero-star win. Example: with healthStars3 = 80 and healthStars2 = 50,
		// health 60 gives 2 stars and health 10 gives 1.
		int starsCount = level.health >= lm.healthStars3 ? 3 : level.health >= lm.healthStars2 ? 2 : 1;
		int points = starsCount == 3 ? lm.towerPoints3 : starsCount == 2 ? lm.towerPoints2 : lm.towerPoints1;
		int i = Level.levelIndex;
		SavesProfile s = Saves.curSaves;
		// The old rating is read before any write. Stars then only rise, and a gold tower is
		// counted only on the first 3-star win of that level.
		int prevStars = Level.isChallenge ? s.starsChallenge[i] : s.stars[i];

		s.aniCompleteLevelShow = true;
		s.aniCompleteLevelIndex = i;
		s.aniCompleteLevelIsChallenge = Level.isChallenge;
		s.aniCompleteLevelPrevStars = prevStars;

		if (Level.isChallenge) {
			if (starsCount > prevStars) s.starsChallenge[i] = starsCount;
			if (starsCount == 3 && prevStars < 3) s.goldTowersCountChallenge++;
			s.towerPointsChallenge[i] += points;
		} else {
			if (starsCount > prevStars) s.stars[i] = starsCount;
			if (starsCount == 3 && prevStars < 3) s.goldTowersCountCompaign++;
			s.rashCount1 = level.rashCount1;
			s.rashCount2 = level.rashCount2;
			s.rashCount3 = level.rashCount3;
			s.towerPoints[i] += points;
			Utilites.showGameComplete = isGameComplete;
		}

		Achivements.instance.Update();
		// The achievement points gained by Achivements.Update are the new total minus the total
		// stored in level.totalAchBefore. Storing the new total keeps a later call from counting
		// them twice.
		int totalPointsAch = s.totalTowerPointsAch() - level.totalAchBefore;
		level.totalAchBefore = s.totalTowerPointsAch();
		txtPoints.text = "+" + (points + totalPointsAch);

		for (int a = 0; a < stars.Length; a++) {
			stars[a].SetActive(a < starsCount);
		}

		// The win sound plays and volume is restored in onShowStart, after the 1 s delay;
		// muteSmooth below silences the level in the meantime.
		HOTween.To(transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(0, -20, -80)).Ease(EaseType.EaseOutBack)
		           .OnComplete(level.saveProgress).Delay(1.0f).OnStart(onShowStart));
		level.bottomMenu.hideAll();
		level.bottomMenuUpgr.hideAll();
		SoundManager.muteSmooth();
	}

	void onShowStart()
	{
		SoundManager.playWin();
		SoundManager.restoreSmooth();
	}

	void btContinueClick(object sender, System.EventArgs e)
	{
		// show adds both handlers on every call, so both are removed here. Otherwise a panel shown
		// again would run the action twice.
		btContinue.onClick -= btContinueClick;
		btRestart.onClick -= btRestartClick;
		level.quit();
	}

	void btRestartClick(object sender, System.EventArgs e)
	{
		btContinue.onClick -= btContinueClick;
		btRestart.onClick -= btRestartClick;
		level.restartLevel();
	}
}
