// Stand-in for the in-app billing store: no store can be reached here, so every purchase is declined ("unpaid").
using System;
using UnityEngine;

public static class IAPStore {
	// only a test's own call may set this; Host.Reset sets it back
	public static bool purchasesAllowed;

	static IAPStore () {
		Host.OnReset += () => purchasesAllowed = false;
	}

	// the catalogue request succeeds: the store's product list is the ids asked for
	public static void requestProducts (string[] productIds, Action<string[]> onSuccess, Action<string> onFail) {
		Debug.Log("IAPStore.requestProducts: " + string.Join(", ", productIds));
		onSuccess(productIds);
	}

	public static void purchase (string productId, Action<string> onSuccess, Action<string> onFail) {
		Debug.Log("IAPStore.purchase: " + productId + (purchasesAllowed ? " (allowed)" : " (declined)"));
		if (purchasesAllowed) onSuccess(productId);
		else onFail("payment declined: store stand-in, unpaid");
	}
}
