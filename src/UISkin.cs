using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//새로운 UI 규격으로 리스트를 보여준다.
public class UISkin : ralnezo.UIList
{
	public Text curCount;
	public Text maxCount;
	public Text starCount;

	//코인 버전
	public Text textCoin;
	public GameObject panelGem;
	public GameObject panelCoin;

	//스킨 교체를 하였는지 여부
	public bool hasChanged = false;
	//교체하기전 스킨 타입
	int prevSkinId = 0;
	//현재 스킨 타입
	public int skinId = 0;

	public GameObject curBtn;

	/// <summary>
	/// Order matters: MakeList creates the nodes, the ids are read, then each button's Init runs
	/// against skinId.
	/// </summary>
	public void Show ()
	{
		this.gameObject.SetActive (true);
		MakeList (SkinManager.Instance.GetMaxCount ());
		// Scrolling stays off until the slide-in finishes, so a drag during the tween cannot fight
		// the position set afterward.
		scrollRect.enabled = false;

		//현재 스킨 고유번호 저장
		skinId = prevSkinId = SkinManager.Instance.skinId;
		
		curCount.text = string.Format ("{0}", SkinManager.Instance.GetUnlockedCount ());
		maxCount.text = string.Format ("{0}", SkinManager.Instance.GetMaxCount ());

		//코인버전
		if (GameInfo.bUseCoin) 
		{
			panelCoin.SetActive (true);
			panelGem.SetActive (false);
			textCoin.text = GameInfo.Instance.Coin.ToString();
		} 
		else 
		{
			panelCoin.SetActive (false);
			panelGem.SetActive (true);
			starCount.text = string.Format ("{0}", GameInfo.Instance.Star);
		}

		PlayerPrefs.SetInt ("SKIN_NOTICE", 0);
		PlayerPrefs.SetInt ("VISIT_SKIN", 1);

		SkinManager.Instance.ConfirmNewUnlockSkin ();
		UI.Instance.ready.Show ();

		//생성된 노드들이 갖고 있는 고유번호 대입
		for (int i = 0; i < content.transform.childCount; i++) 
		{
			Transform node = content.transform.GetChild (i);
			if(node == null) continue;

			UISkinButton btn = node.GetComponent<UISkinButton> ();

			if (btn != null)
			{
				btn.Init ();
			}
		}

		//처음 열린 스킨창이 좌에서 우로 오는 애니 추가
		RectTransform rectT = GetComponent<RectTransform> ();
		if (rectT) 
		{
			Transform panel = rectT.GetChild (0);
			// The panel starts 640 units to the left and slides to 0 over 0.2 s.
			panel.localPosition = new Vector3 (-640.0f, 0.0f, 0.0f);
			var seq = DOTween.Sequence ();

			seq.Append (panel.DOLocalMoveX (0.0f, 0.2f));
			seq.AppendCallback (() => {
				//프로모 스킨 팝업 전에 미리 스킨창이 이동하고 하면 가진 스킨 리스트에 프로모 스킨이 제대로
				//보이지 않는 이슈가 발생하여 일단 UIManager에 리스트에 추가한 후에 팝업 콜백이 실행된다.
				//이 파트는 팝업 모두 실행 후에 별도로 진행되어야 한다.
				scrollRect.enabled = true;
				if ( curBtn != null)
				{
					float sizeBtn = curBtn.GetComponent<RectTransform>().rect.width;

					// Example: button y -300, viewport 1000, width 200, content 3000 gives posBtn
					// 0, contentSize 2000, value 1, clamped to 0..1.
					float posBtn = curBtn.transform.localPosition.y + scrollRect.viewport.rect.height * 0.5f - sizeBtn;
					float contentSize = scrollRect.content.rect.height - scrollRect.viewport.rect.height;
					float scrollNormalizedValue = (contentSize + posBtn) / contentSize;

					if ( scrollNormalizedValue < 0f )
						scrollNormalizedValue = 0f;
					else if ( scrollNormalizedValue > 1f )
						scrollNormalizedValue = 1f;
					scrollRect.DOVerticalNormalizedPos ( scrollNormalizedValue, 0.2f );
				}

				ShowDailySkinPopup();
			});
		}

	}

	//프로모션 스킨 팝업을 출력
	//가장 최근에 출력된 번호와 다르면 보여준다.
	public void ShowDailySkinPopup()
	{
		// No popup before the first play.
		if(GameInfo.PlayCount == 0)
			return;

		//최근 언락된 스킨 번호가 있는지 확인한다.
		int lastGainedDay = PlayerPrefs.GetInt ("GAINED_DAILYSKIN", 0);

		//출력한 스킨 번호가 있는지 확인한다.
		int lastShownDay = PlayerPrefs.GetInt ("POPUP_DAILYSKIN", 0);

		//출력한 스킨이 없다면 종료한다.
		if ( lastGainedDay <= lastShownDay)
		{
			return;
		}

		//코호트 조건에 적합해야 한다.
		if (VoodooSauce.GetPlayerCohort () == "MOVE_DAILYSKIN_TO_SKINSHOP")
		{
			UI.Instance.dailyHiddenSkinPopup.Show (lastGainedDay);
		}

		//출력 값에 저장한다.
		PlayerPrefs.SetInt ("POPUP_DAILYSKIN", lastGainedDay);
	}

	public override void OnInstantiateNode (int index, GameObject node)
	{
		UISkinButton btn = node.GetComponent<UISkinButton> ();
		btn.skinId = index;
	}

	public void OnExit ()
	{
		SoundFx.Instance.PlayClick();

		// A changed skin sends the game back to main and skips the exit slide.
		if (ApplyChanged ())
		{
			return;
		}

		//우에서 좌로 퇴장하는 애니 추가
		RectTransform rectT = GetComponent<RectTransform> ();
		if (rectT) 
		{
			Transform panel = rectT.GetChild (0);
			var seq = DOTween.Sequence ();
			seq.Append (panel.DOLocalMoveX (-640.0f, 0.2f, true));
			seq.AppendCallback (() => {
				panel.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
				this.gameObject.SetActive (false);
			});
		}
	}

	//테일창으로 이동
	public void OnTail ()
    {
		SoundFx.Instance.PlayClick();
		UI.Instance.skin.gameObject.SetActive (false);
		UI.Instance.tail.Show ();
	}

	//로드창으로 이동
	public void OnRoad()
	{
		SoundFx.Instance.PlayClick();
		UI.Instance.skin.gameObject.SetActive (false);
		UI.Instance.road.Show ();
	}

	//변경된 설정을 적용한다.
	public bool ApplyChanged()
	{
		//바뀐것이 있다면
		if ( prevSkinId != skinId )
		{
			// Set before OnGoMain, so that transition runs with ForceNoAds on.
			GameInfo.Instance.ForceNoAds = true;
			GameController.Instance.gamestateEnd.OnGoMain ();

			SkinManager.Instance.SetSkin (skinId);

			return true;
		}

		return false;
	}

	//리스트를 업데이트한다.
	public void UpdateList()
	{
		for (int i = 0; i < content.transform.childCount; i++) 
		{
			Transform node = content.transform.GetChild (i);
			if (node == null)
				continue;

			UISkinButton btn = node.GetComponent<UISkinButton> ();
			btn.Init ();

		}
	}
}
