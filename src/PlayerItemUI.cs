/*
 * Runs the story-mode HUD. Awake places the joystick and bomb button from the saved option, Start
 * fills in coins, gems and the bomb count, and the bomb, pause and lobby buttons act on
 * PlayerFire, SoundMgr, DataMgr and GameMgr. The bomb count lives in
 * DataUserInfoMgr.UserSubWeaponCntList under the current sub weapon id, and PlayerFire calls
 * BombUse to take one off when a bomb goes out.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// GameScene - 스토리 모드 HUD (코인/젬, 폭탄, 일시정지, 체력 경고)
/// </summary>
public class PlayerItemUI : MonoBehaviour
{
	public static PlayerItemUI Instance = null;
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
		ControllerUIType = PlayerPrefs.GetString("UserOptionJoyStick", "free");
		// "left" puts the joystick at x -210 and the bomb at 246, and "right" mirrors both. "free"
		// or any other value moves only the bomb to 246 and leaves the joystick where the scene
		// placed it; y is kept in every case.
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
		CoinTxtUpdate();
		GemTxtUpdate();

		// 서브웨폰 id 1 = sprite_Bomb[0]
		bombidx = DataUserInfoMgr.Instance.UserSubWeaponId - 1;
		// sprite_Bomb needs an entry for every sub weapon id, or this index runs past its end.
		Img_Bomb.sprite = sprite_Bomb[bombidx];
		UpdateBombUICount();
	}

	public void CoinTxtUpdate()
	{
		UserCoinTxt.text = LobbyUI.MoneyText(DataUserInfoMgr.Instance.UserCoin);
	}

	public void GemTxtUpdate()
	{
		UserGemTxt.text = LobbyUI.MoneyText(DataUserInfoMgr.Instance.UserGem);
	}

	public void BombFire()
	{
		// Bomb index 0 needs a target, while 1 and 2 fire anyway, at the player's position when
		// nothing is targeted; any other index never fires. The count is lowered in BombUse, not
		// here.
		if (DataUserInfoMgr.Instance.UserSubWeaponCntList[string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponId)] > 0)
		{
			// 폭탄 0번은 타겟이 있을 때만 발사
			if (bombidx == 0)
			{
				if (PlayerFire.Instance.TargetEnemy != null)
					PlayerFire.Instance.BombFire();
			}
			else if (bombidx == 1 || bombidx == 2)
			{
				PlayerFire.Instance.BombFire();
			}
		}
	}

	public void BombBtnDown()
	{
		// The button goes to full alpha only when a target exists, and BombBtnUp sets it back to
		// alpha 180.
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

	public void BombUse()
	{
		string key = string.Format("{0}", DataUserInfoMgr.Instance.UserSubWeaponId);
		DataUserInfoMgr.Instance.UserSubWeaponCntList[key] = DataUserInfoMgr.Instance.UserSubWeaponCntList[key] - 1;
		UpdateBombUICount();
	}

	public void Pause()
	{
		SoundMgr.Instance.BGMVolume(0.0f);
		// A timeScale of 0 stops scaled time until ResumeBtnUp or LobbyBtnUp sets it back to 1;
		// LobbyBtnUp restores it before calling GameMgr.Lobby.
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
		Time.timeScale = 1.0f;
		DataMgr.Instance.ShowInterstitialBannerAds(false);
		GameMgr.Instance.Lobby();
	}

	#region == 체력 경고
	public void HPWarningUI(string type)
	{
		HPWarning.SetActive(type == "on");
	}
	#endregion

	public void PauseToggle()
	{
		// 팝업 상태로 일시정지/재개 전환 (Escape)
		if (PausePopup.activeSelf)
			ResumeBtnUp();
		else
			Pause();
	}
}
