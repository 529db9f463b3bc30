/*
 * Map button for one normal or challenge level. initialize reads the kind and zero-based index
 * from the GameObject name and picks the sprite from saved progress. show and hide switch the
 * button together with its road and linked challenge button. Unlocking runs as a chain:
 * animateRoad plays the road, playAnimGrow starts the grow animation, and onCompleteGrowAni
 * reveals a circle and calls the stored grow callback. After a win, prepareLevelComplete and
 * animateComplete cross-fade from the old look to the new one.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;

public class LevelButton : MouseInteractive
{
	public GameObject smallPartsInst;
	public exSprite circle;
	public LevelButton nextButton;
	public LevelButton chaButton;
	public MapRoad road;
	public bool isChallenge;
	public int index;
	public exSpriteAnimation aniGrow;
	public string textureName = "tw_bronz";
	public exSprite shadow;
	private Transform yellowCircle;
	private Map map;
	private bool initialized;
	
	public void initialize (Map map)
	{
		// Later calls are ignored, so the map reference and state are set only once.
		if (initialized) {
			return;
		}
			
		this.map = map;
		initialized = true;

		if (road != null) {
			road.initialize();
		}
		// For names starting with "challenge", the number follows those nine characters, so
		// "challenge3" gives index 2. For other names, the number follows the first five
		// characters.
		isChallenge	= name.IndexOf("challenge") == 0;
		if (isChallenge) {
			index = int.Parse(name.Substring(9))-1;
			int stars = Saves.curSaves.starsChallenge[index];
			yellowCircle = Instantiate(map.yellowCircle) as Transform;
			yellowCircle.parent = transform;
			yellowCircle.gameObject.SetActive(true);
			yellowCircle.localPosition = new Vector3(0, 15, 0.1f);
			// A challenge counts as won only if it has stars and its index is below 5. A won
			// challenge stops and hides the yellow circle.
			if (stars > 0 && index < 5) {
				yellowCircle.animation.Stop();
				yellowCircle.renderer.enabled = false;
				setState(6);
			} else {
				setState(5);
			}
		} else {
			index = int.Parse(name.Substring(5))-1;
			// The current level shows red, and other levels show their saved stars.
			if (index == Saves.curSaves.levelIndex) {
				setState(4);
			} else {
				int stars = Saves.curSaves.stars[index];
				setState(stars);
			}
		}
		Vector3 p = transform.localPosition;
		p.x = Mathf.RoundToInt(p.x);
		p.y = Mathf.RoundToInt(p.y);
		transform.localPosition = p;
	}

	/// <summary>
	/// States 1 to 3 are bronze, silver and gold, 4 is the current level, and 5 and 6 are open and
	/// won challenges. Any other value, such as 0, stays bronze.
	/// </summary>
	private void setState(int state) 
	{
		textureName = "tw_bronz";
		if (state == 1) {
			textureName = "tw_bronz";
		} else if (state == 2) {
			textureName = "tw_silver";
		} else if (state == 3) {
			textureName = "tw_gold";
		} else if (state == 4) {
			textureName = "tw_red";
		} else if (state == 5) {
			textureName = "tw_challenge";
		} else if (state == 6) {
			textureName = "tw_challenge_win";
		}

		exSprite sp = GetComponent<exSprite>();
		sp.SetSprite(sp.atlas, sp.atlas.GetIndexByName(textureName), false);
	}
	
	public void show (bool showChallenge)
	{
		gameObject.SetActive(true);
		if (road != null) {
			road.show(true, isChallenge);
		}
		if (chaButton != null) {
			chaButton.gameObject.SetActive(showChallenge);
			if (showChallenge) {
				if (chaButton.road != null) {
					chaButton.road.show(true, true);
				}
			} else {
				if (chaButton.road != null) {
					chaButton.road.hide();
				}
			}
		} 
	}

	public void showFade() 
	{
		if (road != null) {
			road.showFade();
		}
	}
	
	public void hide()
	{
		gameObject.SetActive(false);
		if (road != null) {
			road.hide();
		}
		if (chaButton != null) {
			chaButton.gameObject.SetActive(false);
			if (chaButton.road != null) {
				chaButton.road.hide();
			}
		} 
	}
	
	private Action onCompleteRoad;
	private Action onCompleteGrow;
	
	public void animateRoad(Action onCompleteRoad, Action onCompleteGrow)
	{
		this.onCompleteRoad = onCompleteRoad;
		this.onCompleteGrow = onCompleteGrow;
		if (road != null) {
			road.animate(onCompleteAnimRoad, isChallenge);
		} else {
			onCompleteAnimRoad();
		}
	}

	public void animateRoadFade() 
	{
		if (road != null) {
			road.animateFade();
		}
	}
	
	void onCompleteAnimRoad()
	{
		if (onCompleteRoad != null) {
			onCompleteRoad();
		}
		playAnimGrow();
	}

	public void playAnimGrow()
	{
		circle.gameObject.SetActive(false);
		gameObject.SetActive(true);
		// The button and its shadow are hidden by alpha, so only the grow animation shows.
		shadow.color = new Color(1,1,1,0);
		GetComponent<exSprite>().color = new Color(1,1,1,0);
		if (isChallenge) {
			yellowCircle.gameObject.SetActive(false);
		}
		aniGrow.gameObject.SetActive(true);
		aniGrow.GetComponent<exSprite>().color = new Color(1,1,1,1);
		aniGrow.PlayDefault();
	}

	public void onCompleteGrowAni()
	{
		// For challenges, the yellow circle fades in and onCompleteGrow is passed to its
		// AlphaController. For normal levels, the map's red circle is shown and the callback is
		// called directly.
		if (isChallenge) {
			yellowCircle.gameObject.SetActive(true);
			yellowCircle.GetComponent<AlphaController>().show(1f, onCompleteGrow, true);
			yellowCircle.animation.Stop();
			yellowCircle.animation.Play();
		} else {
			map.showRedCircle();
			if (onCompleteGrow != null) {
				onCompleteGrow();
			}
		}
	}

	public void animateComplete(TweenDelegate.TweenCallback onCompleteAnim) 
	{
		// small parts part one
		GameObject gObj = Instantiate(smallPartsInst) as GameObject;
		gObj.AddComponent<AutoRemoveParticleSystem>();
		gObj.transform.parent = transform.parent;
		// The two bursts sit 20 and 35 units above the button, slightly in front of it.
		Vector3 p = transform.localPosition;
		p.z -= 0.1f;
		p.y += 20f;
		gObj.transform.eulerAngles = new Vector3(-56, 90, -90);
		gObj.transform.localPosition = p;
		gObj.particleSystem.Play();
		
		// small parts part two
		gObj = Instantiate(smallPartsInst) as GameObject;
		gObj.AddComponent<AutoRemoveParticleSystem>();
		gObj.transform.parent = transform.parent;
		gObj.transform.eulerAngles = new Vector3(-61, -90, -90);
		p.y += 15f;
		gObj.transform.localPosition = p;
		gObj.particleSystem.Play();
		
		// make lighting highter
		HOTween.To(aniGrow.GetComponent<exSprite>(), 1f, "color", new Color(1,1,1,0));
		// The grow sprite fades out while the button sprite fades in over one second.
		// onCompleteAnim fires when the fade-in ends.
		HOTween.To(GetComponent<exSprite>(), 1f, new TweenParms().Prop("color", new Color(1,1,1,1)).OnComplete(onCompleteAnim));
		SoundManager.playUpgradeCannonLaboratory();
	}

	/// <summary>
	/// This dresses the grow sprite as the previous state and hides the real sprite, so
	/// animateComplete can fade from the old look to the new one. A first completion, with no
	/// previous stars, hides the challenge button.
	/// </summary>
	public void prepareLevelComplete()
	{
		exAtlas atlas = GetComponent<exSprite>().atlas;
		string tex = "tw_red";
		if (Saves.curSaves.aniCompleteLevelIsChallenge) {
			tex = "tw_challenge";
		} else if (Saves.curSaves.aniCompleteLevelPrevStars == 1) {
			tex = "tw_bronz";
		} else if (Saves.curSaves.aniCompleteLevelPrevStars == 2) {
			tex = "tw_silver";
		}
			
		aniGrow.GetComponent<exSprite>().SetSprite(atlas, atlas.GetIndexByName(tex), false);
		aniGrow.Stop();
		aniGrow.gameObject.SetActive(true);
		aniGrow.GetComponent<exSprite>().color = new Color(1,1,1,1);
		GetComponent<exSprite>().color = new Color(1,1,1,0);
		if (Saves.curSaves.aniCompleteLevelPrevStars == 0 && chaButton != null) {
			chaButton.hide();
		}
	}

	public void stopAnimation()
	{ 
		if (road != null) {
			road.stopAnimation();
		}
		aniGrow.Stop();
		HOTween.Kill(GetComponent<exSprite>());
		HOTween.Kill(aniGrow.GetComponent<exSprite>());
		HOTween.Kill(shadow);
	}
}
