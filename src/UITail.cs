using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//새로운 UI 규격으로 리스트를 보여준다.
public class UITail : ralnezo.UIList 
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
	int prevId = 0;
	//현재 스킨 타입
	public int curId = 0;

	public GameObject curBtn;

	public void Show ()
	{
		this.gameObject.SetActive (true);
		MakeList (TailManager.Instance.GetMaxCount ());
		scrollRect.enabled = false;

		//현재 스킨 고유번호 저장
		curId = prevId = TailManager.Instance.tailId;
		
		curCount.text = string.Format ("{0}", TailManager.Instance.GetUnlockedCount ());
		maxCount.text = string.Format ("{0}", TailManager.Instance.GetMaxCount ());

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
		
		TailManager.Instance.ConfirmNewUnlockSkin ();
		UI.Instance.ready.Show ();

		// Each button's Init runs twice, here and in the loop below.
		UpdateList ();

		RectTransform rectT = GetComponent<RectTransform> ();
		if (rectT) 
		{
			Transform panel = rectT.GetChild (0);
			// Resets any offset left by an interrupted exit tween; this list has no slide-in.
			panel.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		}

		for (int i = 0; i < content.transform.childCount; i++) 
		{
			Transform node = content.transform.GetChild (i);
			if(node == null) continue;

			UITailButton btn = node.GetComponent<UITailButton> ();

			if (btn != null)
			{
				btn.Init ();
			}
		}

		//프로모션 스킨 팝업 전에 미리 스킨창이 이동하고 하면 가진 스킨 리스트에 프로모 스킨이 제대로
		//보이지 않는 이슈가 발생하여 일단 UIManager에 리스트에 추가한 후에 팝업 콜백이 실행된다.
		//이 파트는 팝업 모두 실행 후에 별도로 진행되어야 한다.
		Sequence seq = DOTween.Sequence ();
		// A 0.2 s wait stands in for the skin list's slide before scrolling resumes.
		seq.AppendInterval (0.2f).AppendCallback (() => {
			scrollRect.enabled = true;
			if ( curBtn != null)
			{
				float sizeBtn = curBtn.GetComponent<RectTransform>().rect.width;
				float posBtn = curBtn.transform.localPosition.y + scrollRect.viewport.rect.height * 0.5f - sizeBtn;
				float contentSize = scrollRect.content.rect.height - scrollRect.viewport.rect.height;
				float scrollNormalizedValue = (contentSize + posBtn) / contentSize;

				if ( scrollNormalizedValue < 0f )
					scrollNormalizedValue = 0f;
				else if ( scrollNormalizedValue > 1f )
					scrollNormalizedValue = 1f;
				scrollRect.DOVerticalNormalizedPos ( scrollNormalizedValue, 0.2f );
			}	
		});
	}


	public override void OnInstantiateNode (int index, GameObject node)
	{
		UITailButton btn = node.GetComponent<UITailButton> ();
		btn.tailId = index;
	}

	public void OnExit ()
	{
		SoundFx.Instance.PlayClick();

		// Applies the tail first, then lets the skin list decide whether to go to main; a
		// tail-only change still slides the panel out.
		ApplyChanged ();

		if (UI.Instance.skin.ApplyChanged ())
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

	//스킨창으로 이동
	public void OnSkin ()
    {
		SoundFx.Instance.PlayClick();
		// Leaving for another list applies the tail change immediately.
		ApplyChanged ();
		UI.Instance.skin.gameObject.SetActive (true);
		UI.Instance.tail.gameObject.SetActive (false);
	}

	//로드창으로 이동
	public void OnRoad()
	{
		SoundFx.Instance.PlayClick();
		ApplyChanged ();
		UI.Instance.road.Show ();
		UI.Instance.tail.gameObject.SetActive (false);
	}

	//변경된 설정을 적용한다.
	public void ApplyChanged()
	{
		//바뀐것이 있다면
		if (prevId != curId )
		{
			TailManager.Instance.SetSkin (curId);
		}
	}

	//리스트를 업데이트한다.
	public void UpdateList()
	{
		for (int i = 0; i < content.transform.childCount; i++) 
		{
			Transform node = content.transform.GetChild (i);
			if (node == null)
				continue;

			UITailButton btn = node.GetComponent<UITailButton> ();
			btn.Init ();

		}
	}
}
