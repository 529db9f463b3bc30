/*
 * Persistent loading overlay that keeps one instance across scenes. It fades in with a localized
 * hint, loads the target scene asynchronously, then fades out and hides itself.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class LoadingPanel : MonoBehaviour
{
	public static LoadingPanel instance;
	public exSprite line;
	public exSpriteFont txtHint;
	private List<string> hints;
	private List<int> hintsCount;

	public LoadingPanel() {
		List<string> l = new List<string>();
		l.Add("Hint1");
		l.Add("Hint2");
		l.Add("Hint3");
		l.Add("Hint4");
		l.Add("Hint5");
		l.Add("Hint6");
		l.Add("Hint7");
		l.Add("Hint8");
		l.Add("Hint9");
		l.Add("Hint10");
		l.Add("Hint11");
		l.Add("Hint12");
		l.Add("Hint13");
		l.Add("Hint14");
		l.Add("Hint15");
		l.Add("Hint16");
		hints = l;
		hintsCount = new List<int>();
	}
	
	void Start ()
	{
		// A repeat call on the same instance returns early. loadLevel calls Start itself if no
		// instance exists yet, so the hint counters are filled before use.
		if (instance == this)
			return;
		instance = this;
		DontDestroyOnLoad(gameObject);
		gameObject.SetActive(false);
		transform.position = new Vector3(0, 0, -90);
		for (int i = 0; i < hints.Count; i++) {
			hintsCount.Add(0);
		}
	}

	public void loadLevel (string level)
	{
		if (instance == null) {
			Start();
		}
		gameObject.SetActive(true);
		StartCoroutine(load(level));
	}
	
	IEnumerator load (string level)
	{
		if (Application.loadedLevelName.IndexOf("fon") != 0 && Application.loadedLevelName != "game to main menu") {
			// The pick starts at a random hint and moves to any hint shown fewer times, so the
			// least-shown hint wins and ties keep the random choice. Index 12 is redirected to 0.
			int ind = Utilites.randomInt(0, hints.Count);
			for (int i = 0; i < hintsCount.Count; i++) {
				if (i != ind && hintsCount[i] < hintsCount[ind]) {
					ind = i;
				}
			}
			if (ind == 12) {
				ind = 0;
			}
			hintsCount[ind]++;
			txtHint.GetComponent<UILocalize>().SetKey(hints[ind]);
			txtHint.ForceUpdateMesh(txtHint.meshFilter.mesh);
			line.width = txtHint.boundingRect.width+25;
		}

		AlphaController ac = GetComponent<AlphaController>();
		float prog = 0;
		// Fades are skipped when the scene loaded at that moment contains "fon" or is the
		// return-to-menu scene. The hint is skipped only when the name starts with "fon". Alpha
		// changes by 0.07 every 0.02 s, about 15 steps.
		if (Application.loadedLevelName.IndexOf("fon") == -1 && Application.loadedLevelName != "game to main menu") {
			SoundManager.muteSmoothAll(1f);
			while (prog < 1) {
				prog += 0.07f;
				ac.setAlpha(prog);
				yield return new WaitForSeconds(0.02f);
			}
		}
		yield return new WaitForSeconds(0.5f);
		// Unused assets are freed before the async load, then the coroutine polls until loading
		// ends.
		Resources.UnloadUnusedAssets();
		Application.LoadLevelAsync(level);
		
		while(Application.isLoadingLevel) {
			yield return new WaitForSeconds(0.01f);
		}
		if (Application.loadedLevelName.IndexOf("fon") == -1 && Application.loadedLevelName != "game to main menu") {
			prog = 1;
			while (prog > 0) {
				prog -= 0.07f;
				ac.setAlpha(prog);
				yield return new WaitForSeconds(0.02f);
			}
			gameObject.SetActive(false);
		}			
	}
}
