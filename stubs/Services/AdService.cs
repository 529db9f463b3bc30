// Stand-in for the rewarded-video ad network: none can be reached here, so no ad is ever shown.
using System;
using UnityEngine;

public static class AdService {
	public static void showRewarded (Action onRewarded, Action onFailed) {
		Debug.Log("AdService.showRewarded: no ad available");
		onFailed();
	}
}
