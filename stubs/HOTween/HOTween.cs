// Stand-in for HOTween v1 (Holoville.HOTween.HOTween), written from the game's callers: a small working tween engine.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween {
	public static class HOTween {
		static readonly List<Tweener> tweens = new List<Tweener>();
		static HOTweenDriver driver;

		static HOTween () {
			Host.OnReset += () => { tweens.Clear(); driver = null; };
		}

		public static Tweener To (object p_target, float p_duration, string p_propName, object p_endVal) {
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener To (object p_target, float p_duration, TweenParms p_parms) {
			return Add(new Tweener(p_target, p_duration, p_parms, false));
		}

		// starts at the given values and goes to the current ones
		public static Tweener From (object p_target, float p_duration, TweenParms p_parms) {
			return Add(new Tweener(p_target, p_duration, p_parms, true));
		}

		public static int Kill (object p_target) {
			int count = 0;
			foreach (Tweener t in tweens.ToArray()) {
				if (ReferenceEquals(t.target, p_target)) {
					Remove(t);
					count++;
				}
			}
			return count;
		}

		static Tweener Add (Tweener t) {
			if (driver == null) {
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<HOTweenDriver>();
			}
			tweens.Add(t);
			return t;
		}

		static void Remove (Tweener t) {
			t.killed = true;
			tweens.Remove(t);
		}

		internal static void Update (float dt) {
			foreach (Tweener t in tweens.ToArray()) {
				if (t.killed) continue;
				if (t.target is Object o && o == null) {
					Remove(t);
				} else if (t.Advance(dt)) {
					Remove(t);
					if (t.onComplete != null) t.onComplete();
				}
			}
		}
	}

	internal class HOTweenDriver : MonoBehaviour {
		void Update () {
			HOTween.Update(Time.deltaTime);
		}
	}
}
