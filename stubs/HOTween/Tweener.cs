// Stand-in for HOTween v1's Tweener, TweenParms, TweenDelegate and EaseType, written from the game's callers.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween {
	/// <summary>
	/// Only four eases exist in this stub; HOTween's EaseType also has Linear and the EaseIn and
	/// EaseInOut kinds, among others.
	/// </summary>
	public enum EaseType { EaseOutQuad, EaseOutSine, EaseOutBack, EaseOutElastic }

	public class TweenDelegate {
		public delegate void TweenCallback ();
	}

	/// <summary>
	/// Here only properties, ease, delay, OnStart and OnComplete are kept; HOTween's TweenParms
	/// also offers loops, relative values and further callbacks.
	/// </summary>
	public class TweenParms {
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal float delay;
		internal TweenDelegate.TweenCallback onStart, onComplete;

		public TweenParms Prop (string p_propName, object p_endVal) {
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms Ease (EaseType p_easeType) { easeType = p_easeType; return this; }
		public TweenParms Delay (float p_delay) { delay = p_delay; return this; }
		public TweenParms OnStart (TweenDelegate.TweenCallback p_function) { onStart = p_function; return this; }
		public TweenParms OnComplete (TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }
	}

	public class Tweener {
		internal readonly object target;
		internal readonly TweenDelegate.TweenCallback onComplete;
		internal bool killed;
		readonly TweenDelegate.TweenCallback onStart;
		readonly float duration, delay;
		readonly EaseType easeType;
		readonly bool isFrom;
		readonly List<PlugProp> props = new List<PlugProp>();
		float elapsed;
		bool started;

		internal Tweener (object target, float duration, TweenParms parms, bool isFrom) {
			this.target = target;
			this.duration = duration;
			this.isFrom = isFrom;
			delay = parms.delay;
			easeType = parms.easeType;
			onStart = parms.onStart;
			onComplete = parms.onComplete;
			foreach (KeyValuePair<string, object> p in parms.props) {
				PlugProp plug = PlugProp.Create(target, p.Key, p.Value);
				if (plug == null) continue;
				if (isFrom) plug.StartFrom(target);
				props.Add(plug);
			}
		}

		// true once the end is reached
		internal bool Advance (float dt) {
			elapsed += dt;
			if (elapsed < delay) return false;
			if (!started) {
				started = true;
				if (!isFrom) foreach (PlugProp p in props) p.StartTo(target);
				if (onStart != null) onStart();
				if (killed) return false;
			}
			// a small tolerance so that frame times summing to the duration (in float) finish the tween
			float t = duration <= 0f ? 1f : (elapsed - delay) / duration;
			if (t > 0.99999f) t = 1f;
			float e = t >= 1f ? 1f : Easing.Apply(easeType, t);
			foreach (PlugProp p in props) p.Apply(target, e);
			return t >= 1f;
		}
	}
}
