using UnityEngine;

// A cannon button of the bottom menu: its MovieClip shows the state (1 ready, 2 pressed, 3 too dear, 4 locked) as the frame.
public class BuyButton : MonoBehaviour
{
	public MouseInteractive mi;
	public int price;
	public bool showUpgtadeIndex;
	public int state = 1;
	public bool visible = true;

	private MovieClip mc;
	private bool shown = true;

	public void initialize ()
	{
		if (mi == null) {
			mi = GetComponent<MouseInteractive> ();
		}
		mc = GetComponent<MovieClip> ();
		mc.initialize ();
	}

	public void gotoAndStop (int frame)
	{
		mc.gotoAndStop (frame);
	}

	void Update ()
	{
		if (mc != null && mc.currentFrame != state && state <= mc.totalFrames) {
			gotoAndStop (state);
		}
		if (visible != shown) {
			shown = visible;
			Utilites.setRenderer (transform, visible);
		}
	}
}
