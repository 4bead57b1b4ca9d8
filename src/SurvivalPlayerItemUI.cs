/*
 * Drives the survival scene's in-game HUD. Awake places the joystick and bomb controls from the
 * saved joystick option, and Start fills the coin, gem and bomb displays from DataUserInfoMgr. The
 * bomb buttons forward to PlayerFire and keep the count text in step with UserSubWeaponCntList.
 * Pause, resume and lobby buttons switch Time.timeScale, music volume, the pause popup and banner
 * ads together. PauseToggle treats the popup's active state as the pause state, and SurvivalMgr
 * calls it on Escape.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// SurvivalScene - 클래식 모드 Scene에 실제 게임 스크립트
/// </summary>
public class SurvivalPlayerItemUI : MonoBehaviour
{
	public static SurvivalPlayerItemUI Instance = null;
	private int bombidx;
	[SerializeField]private Image BombBtn;

	[SerializeField] private GameObject PausePopup;
	[SerializeField] private GameObject PauseTouch;
	[SerializeField] private GameObject ResumeTouch;
	[SerializeField] private GameObject LobbyTouch;

	[SerializeField] private Text UserCoinTxt;
	[SerializeField] private Text UserGemTxt;

	#region == 폭탄 설정
	[SerializeField] private Text Txt_BombCnt;
	[SerializeField] private Image Img_Bomb;
	public Sprite[] sprite_Bomb;
	#endregion

	#region == 체력 감소 알림
	[SerializeField] private GameObject HPWarning;
	#endregion

	#region == 옵션 > 조이스틱 위치
	[SerializeField] private GameObject BombUI;
	[SerializeField] private GameObject JoyStickUI;
	private string ControllerUIType;
	#endregion

	void Awake()
	{
		Instance = this;
		// "left" puts the joystick at x -210 and the bomb button at 246, and "right" mirrors both;
		// any other value, including the default "free", moves only the bomb button and leaves the
		// joystick at its scene position.
		ControllerUIType = PlayerPrefs.GetString("UserOptionJoyStick", "free");
		if (ControllerUIType == "left")
		{
			JoyStickUI.transform.localPosition = new Vector3(-210, JoyStickUI.transform.localPosition.y, 0);
			BombUI.transform.localPosition = new Vector3(246, BombUI.transform.localPosition.y, 0);
		}
		else if (ControllerUIType == "right")
		{
			JoyStickUI.transform.localPosition = new Vector3(210, JoyStickUI.transform.localPosition.y, 0);
			BombUI.transform.localPosition = new Vector3(-246, BombUI.transform.localPosition.y, 0);
		}
		else
		{
			BombUI.transform.localPosition = new Vector3(246, BombUI.transform.localPosition.y, 0);
		}
	}

	/// <summary> Function : 유저 상태에 대한 정보획득/업데이트</summary>
	void Start()
	{
		// Zero is written directly because the "#,###" pattern renders 0 as an empty string; 12345
		// renders as "12,345".
		if (DataUserInfoMgr.Instance.UserCoin == 0)
			UserCoinTxt.text = "0";
		else
		{
			AppDefine.Crypt_Int coin = new AppDefine.Crypt_Int();
			coin.Number = DataUserInfoMgr.Instance.UserCoin;
			UserCoinTxt.text = string.Format("{0:#,###}", coin.Number);
		}

		if (DataUserInfoMgr.Instance.UserGem == 0)
			UserGemTxt.text = "0";
		else
		{
			AppDefine.Crypt_Int gem = new AppDefine.Crypt_Int();
			gem.Number = DataUserInfoMgr.Instance.UserGem;
			UserGemTxt.text = string.Format("{0:#,###}", gem.Number);
		}

		// Sub-weapon ids start at 1, so id 2 uses sprite index 1, while the count dictionary is
		// keyed by the id as text, here "2".
		bombidx = DataUserInfoMgr.Instance.UserSubWeaponId - 1;
		Img_Bomb.sprite = sprite_Bomb[bombidx];
		Txt_BombCnt.text = string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponCntList[string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponId)]);
	}

	public void BombFire()
	{
		// Nothing happens when the current sub-weapon's count is 0 or lower; index 0 also needs a
		// target enemy, indexes 1 and 2 fire without one, and any other index does nothing.
		if(DataUserInfoMgr.Instance.UserSubWeaponCntList[string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponId)] > 0)
        {
            if(bombidx == 0)
            {
                if (PlayerFire.Instance.TargetEnemy != null)
                    PlayerFire.Instance.BombFire();
            }
            else if(bombidx == 1)
            {
                PlayerFire.Instance.BombFire();
            }
            else if (bombidx == 2)
            {
                PlayerFire.Instance.BombFire();
            }
        }
	}

	public void BombBtnDown()
	{
		// The button turns fully opaque only when there is a target; BombBtnUp always returns it
		// to alpha 180.
		if (PlayerFire.Instance.TargetEnemy != null)
		{
			BombBtn.color = new Color32(255, 255, 255, 255);
		}
	}

	public void BombBtnUp()
	{
		BombBtn.color = new Color32(255, 255, 255, 180);
	}

	public void UpdateBombUICount()
	{
		Txt_BombCnt.text = string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponCntList[string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponId)]);
	}

	public void GemTxtUpdate()
	{
		AppDefine.Crypt_Int gem = new AppDefine.Crypt_Int();
		gem.Number = DataUserInfoMgr.Instance.UserGem;
		UserGemTxt.text = string.Format("{0:#,###}", gem.Number);
	}

	public void Pause()
	{
		SoundMgr.Instance.BGMVolume(0.0f);
		// A time scale of 0 freezes scaled-time movement and coroutine waits until ResumeBtnUp or
		// LobbyBtnUp sets it back to 1.
		Time.timeScale = 0.0f;
		PauseTouch.SetActive(true);
		PausePopup.SetActive(true);
		DataMgr.Instance.ShowInterstitialBannerAds(true);
	}

	public void ResumeBtnDown()
	{
		ResumeTouch.SetActive(true);
	}

	public void ResumeBtnUp()
	{
		// 0.2 matches the volume SurvivalMgr.Start sets, so resuming restores the in-round level.
		SoundMgr.Instance.BGMVolume(0.2f);
		ResumeTouch.SetActive(false);
		PauseTouch.SetActive(false);
		PausePopup.SetActive(false);
		Time.timeScale = 1.0f;
		DataMgr.Instance.ShowInterstitialBannerAds(false);
	}

	public void LobbyBtnDown()
	{
		LobbyTouch.SetActive(true);
	}

	public void LobbyBtnUp()
	{
		SoundMgr.Instance.BGMStopSound();
		LobbyTouch.SetActive(false);
		PauseTouch.SetActive(false);
		PausePopup.SetActive(false);
		// Time scale is restored before leaving so the next scene does not start frozen.
		Time.timeScale = 1.0f;
		DataMgr.Instance.ShowInterstitialBannerAds(false);
		SurvivalMgr.Instance.Lobby();
	}

	public void BombUse()
	{
		// The count is read once for the label and the stored entry is decremented separately;
		// with 3 bombs the entry becomes 2 and the text shows "2".
		int count = DataUserInfoMgr.Instance.UserSubWeaponCntList[string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponId)] - 1;
		DataUserInfoMgr.Instance.UserSubWeaponCntList[string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponId)] = DataUserInfoMgr.Instance.UserSubWeaponCntList[string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponId)] - 1;
		Txt_BombCnt.text = string.Format("{0}", count);
	}

	#region == 체력 경고
	public void HPWarningUI(string type)
	{
		if(type == "on")
			HPWarning.SetActive(true);
		else
			HPWarning.SetActive(false);
	}
	#endregion

	public void PauseToggle()
	{
		// The popup's active state stands in for the paused flag, so Escape and the buttons stay
		// consistent.
		if (PausePopup.activeSelf)
			ResumeBtnUp();
		else
			Pause();
	}
}
