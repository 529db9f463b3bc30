// Stand-in for the social network (sign-in and posting): no sign-in service can be reached here, so posting fails.
using System;
using Prime31;
using UnityEngine;

public static class SocialService {
	public static void post (string text, Action onDone, Action<P31Error> onFail) {
		Debug.Log("SocialService.post: not signed in");
		onFail(new P31Error { message = "not signed in: social stand-in" });
	}
}
