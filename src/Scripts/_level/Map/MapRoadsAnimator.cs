/*
 * Activates towers up to levelInd (all of them in debug mode), with challenge roads before it, and
 * hides the rest.
 */
using UnityEngine;

public class MapRoadsAnimator : MonoBehaviour 
{
	public void showRoadsToLevel(Map map, int levelInd)
    {
        for (int i = 0; i < Utilites.TOTAL_LEVELS_ALL; i++)
        {
			bool show = i <= levelInd || map.isDebug;
			LevelButton b = map.buttons[i];
			
			b.gameObject.SetActive(show);
			
			bool showChallenge = (i < levelInd);

			if (show)
            	b.show(showChallenge);
			else
				b.hide();
        }
		
		// The next tower previews a faded road; there is none when levelInd was -1.
		levelInd++;
		if (levelInd > 0 && levelInd < Utilites.TOTAL_LEVELS_ALL)
			map.buttons[levelInd].showFade();
    }
}
