/*
 * Polls static flags every frame. Gameplay code sets them to true, and Update compares them with
 * the saved towerPointsAch list. For each set flag whose slot is still zero, it pays POINTS into
 * that slot and slides the banner in. initialize clears the flags at level start, and a slot that
 * is already paid stays above zero, so each achievement pays only once per profile.
 */
using UnityEngine;
using Holoville.HOTween;

// The achievements: flags the level raises as things happen; the first time each is seen it pays tower points
// (SavesProfile.towerPointsAch, one entry per achievement) and its banner slides in.
public class Achivements : MonoBehaviour
{
	public static Achivements instance;
	public static int TOTAL_ACHIEVEMENTS = 11;
	public const int POINTS = 10;

	public static bool machBuyed, heavyBuyed, sawsBuyed, lightBuyed;
	public static bool eyeActive, waveActive, bombActive;
	public static bool clearAllPipes, clockActive, critFire, critShock;

	public Level level;
	public exSpriteFont txtName;

	void Awake()
	{
		instance = this;
	}

	public void initialize(Level level)
	{
		this.level = level;
		machBuyed = heavyBuyed = sawsBuyed = lightBuyed = false;
		eyeActive = waveActive = bombActive = false;
		clearAllPipes = clockActive = critFire = critShock = false;
	}

	public static int totalOpened()
	{
		return Saves.curSaves.towerPointsAch.FindAll(p => p > 0).Count;
	}

	public void Update()
	{
		if (level == null) return;

		// The order must match the achievement numbers: index i pays slot i and shows the key
		// Achievement(i+1).
		bool[] done = { machBuyed, heavyBuyed, sawsBuyed, lightBuyed, eyeActive, waveActive, bombActive,
			clearAllPipes, clockActive, critFire, critShock };
		// Padding up to TOTAL_ACHIEVEMENTS lets a shorter saved list be indexed without going out
		// of range.
		var ach = Saves.curSaves.towerPointsAch;
		while (ach.Count < TOTAL_ACHIEVEMENTS) ach.Add(0);

		for (int i = 0; i < TOTAL_ACHIEVEMENTS; i++) {
			if (done[i] && ach[i] == 0) {
				ach[i] = POINTS;
				show(i);
			}
		}
	}

	void show(int i)
	{
		txtName.GetComponent<UILocalize>().SetKey("Achievement" + (i + 1));
		SoundManager.playAchivementOpen();

		Vector3 pos = transform.localPosition;
		pos.y = 300;
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBack));
		pos.y = 500;
		// After 3 s the banner slides back up. Achievements earned in the same frame share this
		// one banner, so only the last name stays.
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", pos).Delay(3f));
	}
}
