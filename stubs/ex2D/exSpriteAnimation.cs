// Stand-in for ex2D 1.x's exSpriteAnimation and exSpriteAnimState, written from the game's callers: which clip plays, at which frame.
using UnityEngine;

public class exSpriteAnimState {
	public string name;

	public exSpriteAnimState (string _name) {
		name = _name;
	}
}

public class exSpriteAnimation : MonoBehaviour {
	public string defaultAnimation = "default";
	exSpriteAnimState curAnimation;
	int curFrame;

	void Awake () {
		PlayDefault();
	}

	public void PlayDefault () {
		curAnimation = new exSpriteAnimState(defaultAnimation);
		curFrame = 0;
	}

	public void Stop () {
		curAnimation = null;
	}

	public exSpriteAnimState GetCurrentAnimation () {
		return curAnimation;
	}

	public void SetFrame (string _name, int _index) {
		if (curAnimation == null || curAnimation.name != _name) curAnimation = new exSpriteAnimState(_name);
		curFrame = _index;
	}
}
