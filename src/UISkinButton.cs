using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UISkinButton : MonoBehaviour
{
	public Image skin;
	public Image selected;
	public Image unlocked;
	public Image gaugeBg;
	public Image gauge;
	public Text hiddenDesc;
	public int skinId;

	SkinInfo info;
	bool isUnlocked = false;
	bool isSelected = false;

	public void Init ()
	{
		//skinId = 스킨을 누를 때 함께 보내줄 unique Id값이다. 0은 없는 Id가 되므로 제외시킨다.
		if ( skinId > 0 ) 
		{
			// Id 0 is excluded, leaving the button locked with no info loaded.
			dcUtil.Log("SkinButton::Init" + skinId.ToString());
			info = SkinManager.Instance.GetSkinInfo ( skinId );

			// 스킨 목록에서 파라미터로 유니크값을 넘겨주어 객체를 가져온다.
			SkinTable skinTable = SkinManager.Instance.GetTable ( skinId );
			if ( skinTable != null ) 
			{
				// 해당 객체가 갖고 있는 수집의 x / 최대수집을 - 0 ~ 1 사이 값으로 변경한다.
				gauge.fillAmount = skinTable.GetAchieveRate ();
				// 해당 객체가 갖고 있는 언락 정보를 불러온다. ( bool )
				isUnlocked = skinTable.IsUnlocked ();
			}

			// 스킨 리스트에 표현되는 스킨의 Id값이 현재 장착중인 스킨의 Id값과 일치하다면 true를 반환한다.
			if ( UI.Instance.skin.skinId == skinId ) 
			{
				isSelected = true;
			} 
			else 
			{
				isSelected = false;
			}

			//hidden 스킨과, 일반 스킨을 별개로 구분한다.
			if (!info.isHiddenSkin) 
			{
				skin.sprite = info.icon;
			} 
			else 
			{
				//해금되지 않았다면 hidden 스킨의 텍스쳐를 불러온다.
				if ( !isUnlocked ) 
				{
					skin.sprite = SkinManager.Instance.sprHidden;
				}
				//해금되었다면 일반 스킨 텍스쳐를 불러온다.
				else
				{
					skin.sprite = info.icon;
				}
			}
		}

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
			SkinTable config = SkinManager.Instance.GetTable (skinId);

			if ( config != null )
			{
				// Passes the sprite shown on the button, so a locked hidden skin opens its popup
				// with the placeholder.
				UI.Instance.skinPopup.Show (skin.sprite, config, info.isHiddenSkin);
			}
		} 
		else if ( !isSelected ) 
		{
			// Stores the choice on the skin list; it takes effect only when ApplyChanged runs.
			UI.Instance.skin.skinId = skinId;
			UI.Instance.skin.UpdateList ();
		}
		else 
		{
			//clicked already selected skin
		}
	}



	// when the button is selected
	void AsSelected ()
	{
		selected.gameObject.SetActive ( true );
		unlocked.gameObject.SetActive ( false );
		gaugeBg.gameObject.SetActive (false);
		UI.Instance.skin.curBtn = this.gameObject;
	}

	//when the button is locked
	void AsLocked ()
	{
		selected.gameObject.SetActive (false);
		unlocked.gameObject.SetActive (false);
		gaugeBg.gameObject.SetActive (true);

		// Locked hidden skins hide the gauge and show their day number instead.
		if (info != null && info.isHiddenSkin)
		{
			skin.sprite = SkinManager.Instance.sprHidden;
			gaugeBg.gameObject.SetActive (false);

			if ( hiddenDesc != null )
			{
				hiddenDesc.gameObject.SetActive (true);

				SkinTable skinTable = SkinManager.Instance.GetTable ( skinId );
				if ( skinTable != null )
				{ 
					hiddenDesc.text = string.Format( "Day {0}", skinTable.value);
				}
			}
		}
		else
		{
			if (hiddenDesc != null)
			{
				hiddenDesc.gameObject.SetActive (false);
			}
		}
	}

	//when the button is unlocked
	void AsUnlocked ()
	{
		selected.gameObject.SetActive (false);
		unlocked.gameObject.SetActive (true);
		gaugeBg.gameObject.SetActive (false);
	}
	
}
