/*
 * Singleton that holds inspector references to every screen and popup, so other code reaches them
 * through UI.Instance. Awake picks between two variants of three screens based on the player's
 * cohort.
 */
using DG.Tweening;
using dsc;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

#pragma warning disable 0219
public class UI : MonoSingleton<UI>
{
	/// <summary>
	/// readyNew and the other fields ending in New are alternates that Awake can copy into the
	/// fields callers use.
	/// </summary>
	public UIReady ready;
	public UIReady readyNew;

	public UIInGame ingame;
	public UIEnd end;
	public UITutorial tutorial;
	public UIPause pause;
	public UISkin skin;
	public UISkin skinTest;
	public UIRoad road;
	public UITail tail;
	public UIChallenge challenge;
	public UIChallengeReady challengeReady;
	public UIChallengeReady challengeReadyNew;
	public UIChallengeComplete challengeComplete;
	public UIChallengeFail challengeFail;
	public UIChallengeMap challengeMap;
	public UIChallengeMap challengeMapMixed;
	public UIChallengeMap challengeMap_Race;
	public UIChallengeMap challengeMapNEW;
	public UIFade fade;
	public Canvas blockTouch;
	public UIEffect effect;
	public UIWheelOfFortune wheelOfFortune;
	public MsgBox noticePopup;
	public MsgBox msgPopup;
	public UISkinConditionPopup skinPopup;
	public UISkinConditionPopup buySkinPopup;
	public UIPopupChallengeStart challengeStartPopup;
	public UIPopupChallengeStart challengeMapStartPopup;
	public MsgBox ratePopup;
	public UISkinConditionPopup skinAlarmPopup;
	public UISkinConditionPopup skinAlarmPopupTest;
	public UIPopupBuyHeart buyHeartPopup;
	public UIPopupBuyCoin buyCoinPopup;
	public UIPopupDailyHiddenSkin dailyHiddenSkinPopup;
	public UIPopupTryChallenges tryChallengePopup;
	public UIShopPopup shopPopup;
	public UIShopPopup newShopPopup;

	public UINotice noticeBanner;

	public void Awake()
	{
		// For this cohort, ready, challengeMap and challengeReady are redirected to readyNew,
		// challengeMapNEW and challengeReadyNew, and other cohorts keep the defaults. Because the
		// swap happens in Awake, code that reads these fields afterwards gets the chosen variant.
		if (VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN")
		{
			this.ready = readyNew;
			challengeMap = challengeMapNEW;
			challengeReady = challengeReadyNew;
		}
	}
}
