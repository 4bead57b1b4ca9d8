/*
 * Sets up the welcome screen and launches a play session. Start reapplies the saved joystick
 * option, loads a fixed starter pack from DataMgr.SetItemData into the user's skin and weapon and
 * saves them, then reveals the character selection after 1.1 seconds. GameStart copies the user's
 * character, weapon and sub-weapon into DataMgr, resets the day, counts the play in analytics and
 * loads the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary> 
/// WelcomeScene - 최초 시작화면 Scene
/// </summary>

public class WelcomeMgr : MonoBehaviour
{
	#region == JoyStickBtn_Settings
	[SerializeField] private GameObject[] JoyStickBtn;
	[SerializeField] private GameObject PlayModeStartBtn;
	#endregion

	#region == SelectImg_Settings
	[SerializeField] private Sprite[] PlayerImg;
	[SerializeField] private GameObject SelectObj;
	[SerializeField] private GameObject SelectAnimObj;
	[SerializeField] private Image SelectImg;
	[SerializeField] private GameObject SelectEff;
	private int pack_no;
	#endregion

    #region == 시작 화면 UI 설정
    /// <summary> Function : 시작 시스템(Init) </summary>
    void Start()
	{
		// Passing the saved value through JoyStickSetting both highlights the matching button and
		// writes the option back, turning unknown values into "free".
		JoyStickSetting(PlayerPrefs.GetString("UserOptionJoyStick", "free"));

		pack_no = 0;

		// The pack entry is a comma-separated record; fields 1 and 2 are parsed as the skin id and
		// weapon id, and field 0 is not used here.
		string strSetData = DataMgr.Instance.SetItemData[pack_no];
		string[] strSetList = strSetData.Split(',');
		DataUserInfoMgr.Instance.UserSkin = int.Parse(strSetList[1]);
		DataUserInfoMgr.Instance.UserWeaponId = int.Parse(strSetList[2]);
		DataUserInfoMgr.Instance.SaveUserDataClient();

		// Invoke finds the method by name, so renaming WelcomeSelect requires changing this
		// string.
		Invoke("WelcomeSelect", 1.1f);
	}

	/// <summary> Function : 조이스틱 설정 클릭 부분</summary>
	public void JoyStickClick(string type)
    {
		JoyStickSetting(type);
    }

	/// <summary> Function : 조이스틱 설정</summary>
	/// <param name="type">조작형태를 나타내는 string 값</param>
	public void JoyStickSetting(string type)
	{
		// Button 0 stands for left, 1 for free and 2 for right; exactly one is shown, and any
		// unrecognised type falls to free.
		switch (type)
		{
			case "right":
				PlayerPrefs.SetString("UserOptionJoyStick", "right");
				JoyStickBtn[0].SetActive(false);
				JoyStickBtn[1].SetActive(false);
				JoyStickBtn[2].SetActive(true);
				break;
			case "left":
				PlayerPrefs.SetString("UserOptionJoyStick", "left");
				JoyStickBtn[0].SetActive(true);
				JoyStickBtn[1].SetActive(false);
				JoyStickBtn[2].SetActive(false);
				break;
			default:
				PlayerPrefs.SetString("UserOptionJoyStick", "free");
				JoyStickBtn[0].SetActive(false);
				JoyStickBtn[1].SetActive(true);
				JoyStickBtn[2].SetActive(false);
				break;
		}
	}

	/// <summary> Function : Player 선택 상태 UI On</summary>
	private void WelcomeSelect()
    {
		SelectObj.SetActive(true);

		SelectImg.sprite = PlayerImg[pack_no];

		SelectEff.SetActive(true);
		SelectAnimObj.SetActive(false);
	}
	#endregion

	#region == 게임 시작 스크립트
	/// <summary> Function : 게임 시작 Scene 전환</summary>
	public void GameStart()
    {
		// Disabling the button stops a second click from starting another scene load while this
		// one runs.
		PlayModeStartBtn.GetComponent<Button>().enabled = false;

		SoundMgr.Instance.AppPlaySound("start");

		DataMgr.Instance.SetUserCharacterSkin(DataUserInfoMgr.Instance.UserSkin);
		DataMgr.Instance.SetUserWeapon(DataUserInfoMgr.Instance.UserWeaponId, DataUserInfoMgr.Instance.UserWeaponUpgradeList[string.Format("{0}", DataUserInfoMgr.Instance.UserWeaponId)]);
		DataMgr.Instance.SetUserSubWeapon(PlayerPrefs.GetInt("GameStage", 1));
		// Column 0 of the current sub-weapon's data is parsed as an integer power, so a
		// non-numeric value throws here before the scene loads.
		DataMgr.Instance.SetUserSubWeaponPower(int.Parse(DataMgr.Instance.GetPlayerSubWeaponData(DataUserInfoMgr.Instance.UserSubWeaponId, 0)));
		DataMgr.Instance.SetUserCharacter(DataUserInfoMgr.Instance.UserHPLv, DataUserInfoMgr.Instance.UserSpeedLv, DataUserInfoMgr.Instance.UserBonusCoinLv);
		DataMgr.Instance.GameMode = "play";

		DataMgr.Instance.DayState = 1;
		// The play counter is incremented before logging, so the first play reports Count 1.
		int cnt = DataUserInfoMgr.Instance.Log_Play_Cont_PlayMode + 1;
		DataUserInfoMgr.Instance.Log_Play_Cont_PlayMode = cnt;
		TORREREN_AppHelper.Instance.FB_LogEvent("Start_Stage", "Count", cnt);								// Fire Base Event - Stage Start
		TORREREN_AppHelper.Instance.FA_LogEvent("Start_Stage", "Count", cnt);
		SceneManager.LoadSceneAsync("GameScene");
    }
	#endregion
}
