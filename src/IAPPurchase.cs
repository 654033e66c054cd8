/*
 * Receives in-app purchase results from VoodooSauce and grants each known product: removing ads, a
 * revived life, or one of three coin packs. Awake registers the component as the purchase
 * delegate. A failure is either handled as a completed purchase or shown to the player.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPPurchase : MonoBehaviour, IPurchaseDelegate
{
	public const string productId1 = "com.evtator.colorroad.remove_ads";
	public const string productId2 = "com.evtator.colorroad.buy_revive_life";
	public const string coin1 = "com.evtator.colorroad.coin1";
	public const string coin2 = "com.evtator.colorroad.coin2";
	public const string coin3 = "com.evtator.colorroad.coin3";

	private void Awake()
	{
		VoodooSauce.RegisterPurchaseDelegate( this );
	}

	public void OnInitializeSuccess()
	{
		
	}

	public void OnInitializeFailure( InitializationFailureReason reason )
	{
		dcUtil.Log( reason.ToString() );
	}

	public void OnPurchaseComplete( string productId )
	{
		dcUtil.Log( productId );
		// Product ids that match none of the constants are only logged.
		if( productId == productId1 ) {
			// Once premium is on, repeated completions of the remove-ads purchase do nothing.
			if( VoodooSauce.IsPremium() == false ) {
				VoodooSauce.EnablePremium();
				VoodooSauce.HideBanner();
				VoodooSauce.HideCrossPromo();

				if( UI.Instance != null ) {
					UI.Instance.ready.CheckPremium();
					UI.Instance.ready.OnShop();
					UI.Instance.noticePopup.Show( "Success to remove Ads!", null, null );
				}
			}
		}
		else 
		if( productId == productId2 ) {
			GameController.Instance.gamestateEnd.OnBuyReviveLifeSuccess();
		}
		else
		if( productId == coin1 ) {
			// All three coin products share one handler, which receives the product id to tell
			// them apart.
			UI.Instance.ready.OnSuccessBuyCoin( productId );
		}
		else
		if( productId == coin2 ) {
			UI.Instance.ready.OnSuccessBuyCoin( productId );
		}
		else
		if( productId == coin3 ) {
			UI.Instance.ready.OnSuccessBuyCoin( productId );
		}
	}

	public void OnPurchaseFailure( string productId, PurchaseFailureReason reason )
	{
		dcUtil.Log( reason.ToString() );

		// A duplicate transaction is handled as a completed purchase, so the product is granted
		// through the same path; any other reason appears in a popup under its enum name.
		if( reason == PurchaseFailureReason.DuplicateTransaction ) {
			OnPurchaseComplete( productId );
		}
		else {
			if( UI.Instance != null ) {
				UI.Instance.noticePopup.Show( reason.ToString(), null, null );
			}
		}
	}
}
