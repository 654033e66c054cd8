/*
 * Shop popup that fills price labels from store product IDs and sells coins or hearts. ShowShop
 * and ShowNewShop fill different label arrays. The purchase handlers change GameInfo's coin and
 * life counts and report each outcome in the notice popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIShopPopup : MsgBox
{	
	public Text[] prices;

	//새로운 상점 UI
	public TextMeshProUGUI[] newShopPrices;
	public GameObject[] btnGems;
	public GameObject[] btnCoins;
	public GameObject btnBuy10Lives;
	public Button btnNoAds;

	public void ShowShop ()
	{
		Show ();
		prices[0].text = VoodooSauce.GetLocalizedProductPrice ("com.evtator.colorroad.remove_ads");
		prices[1].text = VoodooSauce.GetLocalizedProductPrice ("com.evtator.colorroad.buy_revive_life");
	}

	//새로운 상점 UI
	public void ShowNewShop ()
	{
		Show ();

		newShopPrices [0].text = VoodooSauce.GetLocalizedProductPrice ("com.evtator.colorroad.remove_ads");
		newShopPrices [1].text = VoodooSauce.GetLocalizedProductPrice ("com.evtator.colorroad.buy_revive_life");

		//프리미엄이면 광고제거 버튼 비활성화
		if (VoodooSauce.IsPremium ())
		{
			btnNoAds.interactable = false;
		}
	}



	//광고 시청으로 코인 획득
	//새로운 상점 UI에 사용
	public void On500CoinWithAd()
	{
		if (VoodooSauce.IsRewardedVideoAvailable ()) 
		{
			// Coins are granted only when the callback reports a completed video; an incomplete
			// view only shows a notice.
			VoodooSauce.ShowRewardedVideo ((bool bComplete) => {
				if (bComplete) 
				{
					GameInfo.Instance.Coin += 500;
					UI.Instance.ready.UpdateCoin ();
					UI.Instance.noticePopup.Show ("You gain 500 coins.", null, null);
				} 
				else 
				{
					UI.Instance.noticePopup.Show ("Video not complete.", null, null);
				}
			}
				);
		}
		else
		{
			UI.Instance.noticePopup.Show ("Not Available Yet.", null, null);
		}
	}

	//코인 500개로 생명 1개 구매
	public void OnBuyHeartWithCoin()
	{
		// Exactly 500 coins is enough: with Coin at 500 the purchase leaves 0 and adds one life.
		if (GameInfo.Instance.Coin >= 500) 
		{
			GameInfo.Instance.Coin -= 500;
			GameInfo.Instance.ReviveLife++;
			// Refreshes the ready screen's coin label so it shows the reduced balance.
			UI.Instance.ready.UpdateCoin ();
			UI.Instance.noticePopup.Show ("You buy 1 heart.", null, null);
		} 
		else 
		{
			UI.Instance.noticePopup.Show ("Not enough coin.", null, null);
		}
	}

}
