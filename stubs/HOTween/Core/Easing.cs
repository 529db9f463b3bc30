// Stand-in for HOTween v1's easing equations (Holoville.HOTween.Core), written from the ease types the game uses.
using System;

namespace Holoville.HOTween.Core {
	internal static class Easing {
		// t in [0,1] -> eased progress (may leave [0,1]: Back and Elastic overshoot)
		internal static float Apply (EaseType type, float t) {
			switch (type) {
				case EaseType.EaseOutSine:
					return (float)Math.Sin(t * Math.PI / 2);
				case EaseType.EaseOutBack:
					const float s = 1.70158f;
					t -= 1f;
					return t * t * ((s + 1f) * t + s) + 1f;
				case EaseType.EaseOutElastic:
					const double period = 0.3;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4) * (2 * Math.PI) / period) + 1);
				default:
					return -t * (t - 2f);
			}
		}
	}
}
