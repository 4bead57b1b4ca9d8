using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Hides the notice panel by deactivating its own GameObject; the panel is shown again only by code
/// outside this class.
/// </summary>
public class UpgradeNoti : MonoBehaviour
{

    public void UpgradeNotiClose()
    {
        this.gameObject.SetActive(false);
    }
}

public class WeaponSelect : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts reach the most recently awakened selector through this static
    /// field.
    /// </summary>
    public static WeaponSelect Instance = null;

    [SerializeField]
    private ScrollRect Scroll_Weapon;                        // 스킨 선택 스크롤
    [SerializeField]
    private HorizontalLayoutGroup ScrollHorizontalLayout;    // 스킨 선택 레아이아웃 그룹
    [SerializeField]
    private Transform Trans_Center;                          // 화면 중앙
    [SerializeField]
    private GameObject MoveLeftTouch;                        // 좌측 화살표 터치
    [SerializeField]
    private GameObject MoveRightTouch;                       // 우측 화살표 터치

    /// <summary>
    /// Rebuilt in WeaponInitView so that position i matches content child i; WeaponCheck and
    /// WeaponBtnInit index it by the child count.
    /// </summary>
    private List<ScrollItem_Weapon> List_WeaponScrollItem = new List<ScrollItem_Weapon>();   // 스크롤 아이템 목록
    private bool isStart;                                   // 시작 여부
    private bool isTouch;                                   // 터치 체크
    private bool isScroll;                                  // 스크롤 여부
    /// <summary>
    /// The 620 default is replaced by the scroll view's real rect width in WeaponInitView and is
    /// used for the left-end clamp in Update.
    /// </summary>
    private float scrollWidth = 620f;                       // 스크롤 가로 간격
    /// <summary>
    /// Holds the most recent nearest index found by GetIndex_NowWeapon, or the target index set by
    /// the arrow handlers.
    /// </summary>
    private int nownearIdx;                                 // 현재 가까운 인덱스
    /// <summary>
    /// Zero-based item index that WeaponInitView turns into the content's starting offset.
    /// </summary>
    private int selectidx;                                  // 선택한 인덱스

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // Runs on every enable, so the item list and start position are rebuilt each time the
        // screen opens.
        WeaponInitView();

        TORREREN_AppHelper.Instance.FB_LogEvent("View_Weapon");
        TORREREN_AppHelper.Instance.FA_LogEvent("View_Weapon");
    }

    public int GetIndex_NowWeapon()
    {
        // The search starts from child 0, so the content needs at least one child. Only a strictly
        // smaller distance replaces the best, so on a tie the lower index wins.
        var nearWidth = Vector3.Distance(Trans_Center.position, Scroll_Weapon.content.GetChild(0).position);

        // 첫번째 스킨만 체크 후 바뀌었을 경우에 대해서만 체크
        nownearIdx = 0;

        for (int i = 1; i < Scroll_Weapon.content.childCount; i++)
        {
            if (Vector3.Distance(Trans_Center.position, Scroll_Weapon.content.GetChild(i).position) < nearWidth)
            {
                nownearIdx = i;
                nearWidth = Vector3.Distance(Trans_Center.position, Scroll_Weapon.content.GetChild(i).position);
            }
        }

        return nownearIdx;
    }

    // 스크롤 입력 처리
    void Update()
    {
        //--------------- 터치 처리
        if (Input.GetMouseButtonDown(0))
        {
            // isTouch stays true while mouse button 0 (or a touch) is held; the snapping below
            // waits for release.
            isTouch = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isTouch = false;
        }

        //--------------- 스크롤 입력 처리
        // 스크롤 시작
        if (isScroll)
        {
            // While a drag or fling is active, the nearest index is refreshed every frame.
            GetIndex_NowWeapon();
        }

        if (!isScroll)
        {
            // 스크롤 체크 시작
            if (Scroll_Weapon.velocity.x != 0)
            {
                // The scroll state starts on the first frame with any horizontal velocity, and
                // that frame ends early so snapping waits until the next frame.
                isScroll = true;
                return;
            }
        }

        if (!isTouch && isScroll)
        {
            // 가장 우측에서 더이상 스크롤 처리
            if (Scroll_Weapon.content.anchoredPosition.x >= -1)
            {
                if (Scroll_Weapon.velocity.x > 0)
                {
                    isScroll = false;
                    Scroll_Weapon.velocity = Vector2.zero;

                    Scroll_Weapon.content.anchoredPosition = new Vector2(0f, Scroll_Weapon.content.anchoredPosition.y);

                    return;
                }
            }

            // 가장 좌측에서 더이상 스크롤 처리
            if (Scroll_Weapon.content.anchoredPosition.x <= -Scroll_Weapon.content.sizeDelta.x + scrollWidth)
            {
                if (Scroll_Weapon.velocity.x < 0)
                {
                    isScroll = false;
                    Scroll_Weapon.velocity = Vector2.zero;

                    Scroll_Weapon.content.anchoredPosition = new Vector2(-Scroll_Weapon.content.sizeDelta.x + scrollWidth, Scroll_Weapon.content.anchoredPosition.y);
                    return;
                }
            }

            // 스크롤 속도 300보다 작을 경우에 대해 처리 - 스크롤 중지
            if (Scroll_Weapon.velocity.x < 300f)
            {
                // Once |velocity| drops below 300, scrolling ends and the content tweens over 0.2s
                // to the nearest item. Each index step is 207 units, so index 4 tweens to x =
                // -828.
                if (Scroll_Weapon.velocity.x > -300f)
                {
                    //--------------- 스크롤 처리
                    isScroll = false;
                    Scroll_Weapon.velocity = Vector2.zero;
                    var index = GetIndex_NowWeapon();

                    Scroll_Weapon.content.DOAnchorPosX(207 * -index, 0.2f);
                }
            }
        }
    }

    public void SkinLeftMoveDown()
    {
        // Arrow presses are ignored during an active scroll, so they cannot fight the snapping in
        // Update.
        if (!isScroll)
        {
            MoveLeftTouch.SetActive(true);
        }
    }

    public void SkinLeftMoveUp()
    {
        if (!isScroll)
        {
            MoveLeftTouch.SetActive(false);
            var index = GetIndex_NowWeapon();

            // At index 0 nothing moves; otherwise the content tweens one 207-unit step back.
            if (index > 0)
            {
                nownearIdx = index - 1;

                Scroll_Weapon.content.DOAnchorPosX(nownearIdx * -207, 0.2f);
            }
        }
    }

    public void SkinRightMoveDown()
    {
        if (!isScroll)
        {
            MoveRightTouch.SetActive(true);
        }
    }

    public void SkinRightMoveUp()
    {
        if (!isScroll)
        {
            MoveRightTouch.SetActive(false);
            var index = GetIndex_NowWeapon();

            nownearIdx = index + 1;

            // The right arrow can reach at most index 14. If UserWeaponList["18"] is 1, the limit
            // rises to 15. For example, from index 14 with the lower limit, the target 15 fails
            // the check and nothing moves.
            var scrollCount = 15;
            if (DataUserInfoMgr.Instance.UserWeaponList["18"] == 1)
            {
                scrollCount = 16;
            }

            if (nownearIdx < scrollCount)
            {
                Scroll_Weapon.content.DOAnchorPosX(-207f * nownearIdx, 0.2f);
            }
        }
    }

    // 현재 스킨 체크
    public void WeaponCheck(int weapon_id)
    {
        LobbyUI.Instance.TopWeaponImgChange(weapon_id);

        // Relies on List_WeaponScrollItem being at least as long as the content's child count,
        // which WeaponInitView ensures.
        for (int i = 0; i < Scroll_Weapon.content.childCount; i++)
        {
            List_WeaponScrollItem[i].WeaponCheck(weapon_id);
        }
    }

    // 스킨 버튼 초기화
    public void WeaponBtnInit()
    {
        for (int i = 0; i < Scroll_Weapon.content.childCount; i++)
        {
            List_WeaponScrollItem[i].InitView();
        }
    }

    // 광고 보고 나서 스킨 체크 처리
    public void WeaponADUpdate(int WeaponID)
    {
        // Clears the upgrade guide first, so the next WeaponInitView no longer chooses the guided
        // weapon.
        DataUserInfoMgr.Instance.UpgradeGuide = 0;
        DataUserInfoMgr.Instance.UpgradeGuideWeapon = -1;

        // The weapon is marked owned and equipped, then the user data is saved before the
        // achievement and UI refreshes run.
        DataUserInfoMgr.Instance.UserWeaponList[string.Format("{0}", WeaponID)] = 1;
        DataUserInfoMgr.Instance.UserWeaponId = WeaponID;
        DataUserInfoMgr.Instance.SaveUserDataClient();

        DataMgr.Instance.SetAchivementTypeCount(10, WeaponID, 1);

        WeaponCheck(WeaponID);
        PlayerSelect.Instance.SkinWeaponImgChange(WeaponID);
        PlayerSelect.Instance.SkinInfo(PlayerSelect.Instance.GetIndex_NowPlayer());

        WeaponBtnInit();

        TORREREN_AppHelper.Instance.FB_LogEvent("Buy_Weapon", "Buy", WeaponID);
        TORREREN_AppHelper.Instance.FA_LogEvent("Buy_Weapon", "Buy", WeaponID);

        // The PlayerPrefs flag makes the first-purchase event log only once while that stored
        // value stays 1.
        if (PlayerPrefs.GetInt("FB_Buy_Weapon_First", 0) == 0)
        {
            PlayerPrefs.SetInt("FB_Buy_Weapon_First", 1);
            TORREREN_AppHelper.Instance.FB_LogEvent("Buy_Weapon_First");
            TORREREN_AppHelper.Instance.FA_LogEvent("Buy_Weapon_First");
        }
    }

    public void WeaponInitView()
    {
        // Clearing first stops repeated OnEnable calls from adding duplicate entries.
        List_WeaponScrollItem.Clear();

        for (int i = 0; i < Scroll_Weapon.content.childCount; i++)
        {
            List_WeaponScrollItem.Add(Scroll_Weapon.content.GetChild(i).GetComponent<ScrollItem_Weapon>());
        }

        scrollWidth = Scroll_Weapon.transform.GetComponent<RectTransform>().rect.width;
        ScrollHorizontalLayout.padding.left = 0;
        // Start item, in order of priority: a flagged new item (its id, or the equipped id if
        // none), then the upgrade-guide weapon, then index 1 for the welcome case, otherwise the
        // equipped weapon. Ids are one-based, so id 6 gives selectidx 5.
        if (DataUserInfoMgr.Instance.isNewItem)
        {
            if (DataUserInfoMgr.Instance.NewItemWeaponId > -1)
            {
                selectidx = DataUserInfoMgr.Instance.NewItemWeaponId - 1;
            }
            else
            {
                selectidx = DataUserInfoMgr.Instance.UserWeaponId - 1;
            }
        }
        else if (DataUserInfoMgr.Instance.UpgradeGuideWeapon > -1)
        {
            selectidx = DataUserInfoMgr.Instance.UpgradeGuideWeapon - 1;
        }
        else if (DataUserInfoMgr.Instance.isWelcomeSurvival)
        {
            // AK47을 새로 발급해주기 떄문에 강제 처리
            selectidx = 1;
        }
        else
        {
            selectidx = DataUserInfoMgr.Instance.UserWeaponId - 1;
        }

        // Index 0 sits at x = 0. Indexes 1 to 14 leave the previous item showing, so selectidx 5
        // gives -207 × 4 = -828. Any index of 15 or more uses the fixed -2898, the same offset
        // index 15 would get.
        if (selectidx < 15)
        {
            if (selectidx == 0)
            {
                Scroll_Weapon.content.transform.localPosition = new Vector2(0, Scroll_Weapon.content.transform.localPosition.y);
            }
            else
            {
                Scroll_Weapon.content.transform.localPosition = new Vector2(-207f * (selectidx - 1), Scroll_Weapon.content.transform.localPosition.y);
            }
        }
        else
        {
            Scroll_Weapon.content.transform.localPosition = new Vector2(-2898f, Scroll_Weapon.content.transform.localPosition.y);
        }
        isStart = true;
    }
}
