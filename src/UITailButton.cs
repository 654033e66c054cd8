using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITailButton : MonoBehaviour
{
	public Image skin;
	public Image selected;
	public Image unlocked;
	public Image gaugeBg;
	public Image gauge;
	public int tailId;

	TailInfo info;
	bool isUnlocked = false;
	bool isSelected = false;

	//코인가격 표시하기 위해 쓰는 부분
	public Text price;
	public GameObject imgGem;
	public GameObject imgCoin;

	/// <summary>
	/// Tail ids below 1 keep the default locked state.
	/// </summary>
	public void Init ()
	{
		if (tailId > 0) 
		{
			info = TailManager.Instance.GetInfo( tailId );
			skin.sprite = info.icon;

			SkinTable skinTable = TailManager.Instance.GetTable( tailId );
			//순서대로 잠금, 해금, 선택됨 상태에서 구매시 선택되지 않도록 하여야 한다.
			if ( skinTable != null )
			{
				isUnlocked = skinTable.IsUnlocked();
				//원하는 만큼 가격을 표시하면 된다.
				price.text = string.Format ("{0}", skinTable.value);
			}

			//선택한 테일과 이 버튼이 참조하는 tailId 가 일치하면 선택됨으로 인지한다.
			if ( UI.Instance.tail.curId == tailId ) 
			{
				isSelected = true;
			} 
			else 
			{
				isSelected = false;
			}
		}

		//해금되지 않았다면
		if ( !isUnlocked ) 
		{
			AsLocked ();
		} 
		else if ( !isSelected ) 
		{
			AsUnlocked ();
		} 
		else 
		{
			AsSelected ();
		}
	}

	public void OnSelect ()
	{
		SoundFx.Instance.PlayClick();

		if ( !isUnlocked )
		{
			//잠겨있다면 구매 팝업을 보여준다.
			SkinTable config = TailManager.Instance.GetTable (tailId);
			if ( config != null )
			{
				// OnBuy runs only when the player confirms the popup.
				UI.Instance.buySkinPopup.ShowBuyPopup (info.icon, config, OnBuy);
			}
		} 
		else if ( !isSelected ) 
		{
			UI.Instance.tail.curId = tailId;
			UI.Instance.tail.UpdateList ();
		}
		else 
		{
			//clicked already selected skin
		}
	}

	void OnBuy ()
	{
		//테일 가격을 가져온다.
		SkinTable skinTable = TailManager.Instance.GetTable( tailId );
		
		//테일 가격이 유효하다면 현재 보유한 코인 또는 별과 비교
		if ( skinTable != null ) {
			if (GameInfo.bUseCoin) {
				//코인이 충분하다면
				if ( skinTable.value <= GameInfo.Instance.Coin ) 
				{
					GameInfo.Instance.Coin -= skinTable.value ;
					// Unlock is confirmed before the list refresh so that Show sees the new state.
					skinTable.ConfirmUnlock();
					isUnlocked = true;
					// Show rebuilds the list and resets curId, then OnSelect, with isUnlocked now
					// true, selects this tail.
					UI.Instance.tail.Show ();
					//스킨도 바로 적용하기
					OnSelect();
				}
				else
				{
					UI.Instance.noticePopup.Show("Not enough star.", null, null);
				}
			} else {
				//별이 충분하다면
				if ( skinTable.value <= GameInfo.Instance.Star ) 
				{
					GameInfo.Instance.Star -= skinTable.value ;
					skinTable.ConfirmUnlock();
					isUnlocked = true;
					UI.Instance.tail.Show ();
					//스킨도 바로 적용하기
					OnSelect();
				}
				else
				{
					UI.Instance.noticePopup.Show("Not enough star.", null, null);
				}
			}

		} 
		else 
		{
			UI.Instance.noticePopup.Show("Wrong product", null, null);
		}
	}

	// when the button is selected
	void AsSelected ()
	{
		selected.gameObject.SetActive ( true );
		unlocked.gameObject.SetActive ( false );
		price.gameObject.SetActive (false);
		UI.Instance.tail.curBtn = this.gameObject;
	}

	//when the button is locked
	void AsLocked ()
	{
		selected.gameObject.SetActive (false);
		unlocked.gameObject.SetActive (false);
		price.gameObject.SetActive (true);
		//코인인지 젬인지에 따라 이미지 변경
		if (GameInfo.bUseCoin) {
			imgGem.SetActive (false);
			imgCoin.SetActive (true);
		} else {
			imgGem.SetActive (true);
			imgCoin.SetActive (false);
		}
	}

	//when the button is unlocked
	void AsUnlocked ()
	{
		selected.gameObject.SetActive (false);
		unlocked.gameObject.SetActive (true);
		price.gameObject.SetActive (false);
	}
	
}
