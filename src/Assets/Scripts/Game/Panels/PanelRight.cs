using UnityEngine;
using Holoville.HOTween;

// The right-hand column: the super weapon buttons (eye, electro wave, airstrike) and the shop button.
public class PanelRight : MonoBehaviour {
	public Transform bt1;
	public Transform bt2;
	public Transform bt3;
	public Transform btShop;

	public void showBt1() {
		showBt(bt1);
	}

	public void showBt2() {
		showBt(bt2);
	}

	public void showBt3() {
		showBt(bt3);
	}

	// a newly opened weapon's button pops up
	void showBt(Transform bt) {
		bt.localScale = new Vector3(0.1f, 0.1f, 1);
		HOTween.To(bt, 0.5f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutBack));
		SoundManager.playWindow4();
	}
}
