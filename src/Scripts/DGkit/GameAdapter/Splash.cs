/*
 * Runs the startup sequence of the entry scene: it initialises utilities, loads saves, reads enemy
 * and cannon data, sets the camera size and migrates older saves. It then loads one scene on the
 * first frame, chosen by static flags.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
	public static bool loadGame = false;
	public TextAsset xmlEnemiesDescr;
	public static bool loadCongrat;
	private bool levelLoadStarted;

	/// <summary>
	/// Migrates version "1" saves to "2" by appending missing enemy types with their shown flag set
	/// to false, keeping the name and flag lists parallel.
	/// </summary>
	private void updateProcess ()
	{
		if (Saves.curSaves.saveVersion == "1") {
			Debug.Log ("update process begin from vestion 1 to vesrion 2");
			Saves.curSaves.saveVersion = "2";
			if (Saves.curSaves.enemyIsShowNames.IndexOf (EnemyType.FACTORY.ToString ()) == -1) {
				Saves.curSaves.enemyIsShowNames.Add (EnemyType.FACTORY.ToString ());
				Saves.curSaves.enemyIsShow.Add (false);
			}
			if (Saves.curSaves.enemyIsShowNames.IndexOf (EnemyType.CARRIER.ToString ()) == -1) {
				Saves.curSaves.enemyIsShowNames.Add (EnemyType.CARRIER.ToString ());
				Saves.curSaves.enemyIsShow.Add (false);
			}
			if (Saves.curSaves.enemyIsShowNames.IndexOf (EnemyType.CAPSULE.ToString ()) == -1) {
				Saves.curSaves.enemyIsShowNames.Add (EnemyType.CAPSULE.ToString ());
				Saves.curSaves.enemyIsShow.Add (false);
			}
			// Pads per-level lists up to the total; for example, 40 stored stars against 60 levels
			// appends 20 zeros, and a count already at or above the total adds nothing.
			int countNew = Utilites.TOTAL_LEVELS_ALL - Saves.curSaves.stars.Count;
			for (int i=0; i<countNew; i++) {
				Saves.curSaves.stars.Add (0);
			}
			countNew = Utilites.TOTAL_LEVELS_ALL - Saves.curSaves.towerPoints.Count;
			for (int i=0; i<countNew; i++) {
				Saves.curSaves.towerPoints.Add (0);
			}
			// Saving happens only when a migration ran.
			Saves.save ();
			Debug.Log ("update process success");
		}
	}

	// Use this for initialization
	private void Start ()
	{
		Utilites.initialize ();
		
		Saves.load ();
		
		EnemiesInfo.initialize (xmlEnemiesDescr);

		CannonInfo.initialize ();
		camera.orthographicSize = Utilites.cameraSize;
		// Must follow Saves.load, since the migration reads and rewrites curSaves.
		updateProcess ();

		initializeAndroid ();
		
	}

	private void initializeAndroid ()
	{

	}

	// Update is called once per frame
	private void Update ()
	{
		if (levelLoadStarted)
			return;

		// The flag ensures that loadLevel is requested only once, on the first Update after Start
		// has finished.
		levelLoadStarted = true;

		// The congratulations scene takes precedence over loadGame; with neither flag set, the
		// main menu loads.
		if (loadCongrat) {
			LoadingPanel.instance.loadLevel ("congratulations");
		} else if (loadGame) {
			LoadingPanel.instance.loadLevel ("fon1");
		} else {
			LoadingPanel.instance.loadLevel ("main menu");
		}
	}
}
