using UnityEngine;
using UnityEngine.UI;

public class UISkinConditionPopup : MsgBox
{
	//스킨 이미지셋
	public Image icon;
	//스킨이미지 조건 달성정도
	public Image gauge;
	//조건 달성백분율 패널(있으면 비활성, 없으면 출력 - hidden)
	public Image gaugeBg;
	//현재까지 조건 달성정도
	public Text count;
	//조건 달성 최대치
	public Text max;
	//히든스킨인 경우 Day 몇에 놓이는지 확인하기 위해 출력
	public Text hiddenDesc;
	//조건 텍스트 노출
	public Text desc;
	//코인 텍스트(구매창)
	public Text price;
	public GameObject imgGem;
	public GameObject imgCoin;

	//패널을 보여준다.
	//spr ( 아이콘 이미지 정보 )
	//table ( 수집된 스킨, 전체갯수 ) - casting of SkinTabel
	public void Show ( Sprite spr, SkinTable table, bool isHidden = false )
	{
		// UI Image Icon에 파라미터로 넘어온 이미지를 적용
		if ( spr != null )
		{
			icon.sprite = spr;
		}

		if ( table != null )
		{
			// 스킨에 적용된 type값이 0보다 크다면 문구를 불러온다.
			if ( table.type > 0 && desc != null )
			{
				  desc.text = table.GetDesc();
			}
			
			//현재 객체가 언락 대상 갯수
			if ( max != null )
			{
				max.text = string.Format( "{0}", table.value );
			}

			//현재 객체가 언락된 갯수
			if ( count != null )
			{
				count.text = string.Format( "{0}", table.GetAchieveCount() );
			}

			//진행 과정 0 ~ 1 비율로 표현된 이미지
			if ( gauge != null )
			{
				gauge.fillAmount = table.GetAchieveRate();
			}

			if ( isHidden )
			{
				hiddenDesc.gameObject.SetActive (true);
				gaugeBg.gameObject.SetActive (false);
				// 달성 수치가 0일 경우는 없기 때문에 분기의 필요가 없다.
                hiddenDesc.text = string.Format("Day {0}", table.value);
			}
			else
			{
				if ( hiddenDesc != null )
				{
					 hiddenDesc.gameObject.SetActive (false);
				}

				if ( gaugeBg != null )
				{
					gaugeBg.gameObject.SetActive (true);
				}
			}

			//코인버전일 때 
			if (GameInfo.bUseCoin) {
				if (imgGem != null) {
					imgGem.SetActive (false);
				}
				if (imgCoin != null) {
					imgCoin.SetActive (true);
				}
			} else {
				if (imgGem != null) {
					imgGem.SetActive (true);
				}
				if (imgCoin != null) {
					imgCoin.SetActive (false);
				}
			}

		}

		// The base Show runs last, after all the fields are filled.
		Show ();
	}

	public void ShowBuyPopup ( Sprite spr, SkinTable table, System.Action callback )
	{
		// Must come before onYes is set.
		Show ( spr, table );

		// Stored after Show, so the callback belongs to this popup.
		onYes = callback;
	}

	//새로운 언락 스킨
	public void ShowNewSkin ( Sprite spr, System.Action callback )
	{
		if ( spr != null )
		{
			icon.sprite = spr;
		}

		onYes = callback;

		Show ();
	}
}
