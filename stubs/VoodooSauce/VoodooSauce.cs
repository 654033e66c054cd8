// Stand-in for the VoodooSauce SDK (ads, analytics, A/B cohort, billing): ads are logged, the cohort comes from PLAYER_COHORT, there is no store.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
	void OnInitializeSuccess();
	void OnInitializeFailure(InitializationFailureReason reason);
	void OnPurchaseComplete(string productId);
	void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
	// Kept in PlayerPrefs as the SDK keeps it across sessions; only EnablePremium sets it.
	const string PremiumKey = "VoodooSauce.Premium";

	static IPurchaseDelegate purchaseDelegate;

	// The A/B test cohort the player is in, read from the environment on every call ("" when unset).
	public static string GetPlayerCohort()
	{
		return Environment.GetEnvironmentVariable("PLAYER_COHORT") ?? "";
	}

	// No consent service here: GDPR is answered as not applicable.
	public static void RequestGdprApplicability(Action<bool> callback)
	{
		Debug.Log("gdpr: not applicable");
		if (callback != null) callback(false);
	}

	public static void OnGameStarted()
	{
		Debug.Log("analytics: game started");
	}

	public static void OnGameFinished(float score)
	{
		Debug.Log("analytics: game finished " + score);
	}

	public static void ShowBanner(Action onBannerShown)
	{
		if (IsPremium()) return;
		Debug.Log("ad: banner shown");
		if (onBannerShown != null) onBannerShown();
	}

	public static void HideBanner()
	{
		Debug.Log("ad: banner hidden");
	}

	public static void ShowCrossPromo(Action onShown, Action onClosed)
	{
		if (IsPremium()) return;
		Debug.Log("ad: cross promo shown");
		if (onShown != null) onShown();
	}

	public static void HideCrossPromo()
	{
		Debug.Log("ad: cross promo hidden");
	}

	public static void ShowInterstitial(Action onComplete, bool ignoreConditions = false)
	{
		Debug.Log(IsPremium() ? "ad: interstitial skipped (premium)" : "ad: interstitial shown");
		if (onComplete != null) onComplete();
	}

	public static bool IsRewardedVideoAvailable()
	{
		return true;
	}

	// The video plays to its end.
	public static void ShowRewardedVideo(Action<bool> onComplete)
	{
		Debug.Log("ad: rewarded video watched");
		if (onComplete != null) onComplete(true);
	}

	// There is no store to initialise, which the delegate is told at once.
	public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
	{
		VoodooSauce.purchaseDelegate = purchaseDelegate;
		purchaseDelegate.OnInitializeFailure(InitializationFailureReason.PurchasingUnavailable);
	}

	// No store: every purchase fails.
	public static void Purchase(string productId)
	{
		Debug.Log("billing: purchase " + productId + " unavailable");
		if (purchaseDelegate != null) purchaseDelegate.OnPurchaseFailure(productId, PurchaseFailureReason.PurchasingUnavailable);
	}

	// No store: no localized prices.
	public static string GetLocalizedProductPrice(string productId)
	{
		return "";
	}

	public static bool IsPremium()
	{
		return PlayerPrefs.GetInt(PremiumKey, 0) == 1;
	}

	public static void EnablePremium()
	{
		Debug.Log("billing: premium enabled");
		PlayerPrefs.SetInt(PremiumKey, 1);
	}
}
