/*
 * Runs the lobby skin carousel, where child i of the scroll content is skin i and a content x of
 * -207 × i centres it. Update tracks dragging and, once the finger is up and the scroll has
 * slowed, snaps to the child nearest Trans_Center; the arrow buttons step one skin at a time. Each
 * move calls ActiveBtns and SkinInfo for the centred skin, and SkinUse and SkinBuy act on
 * nowPlayerIdx, the skin centred last.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// LobbyScene - 스킨 선택 (캐러셀). 스크롤 자식 순서 = 스킨 id = character_skin 행 번호
/// </summary>
public class PlayerSelect : MonoBehaviour
{
    public static PlayerSelect Instance = null;

    [SerializeField]
    private ScrollRect Scroll_Player;                        // 스킨 선택 스크롤 (자식마다 "Lock" 잠금 표시)
    [SerializeField]
    private Transform Trans_Center;                          // 화면 중앙
    [SerializeField]
    private GameObject MoveLeftTouch;                        // 좌측 화살표 터치
    [SerializeField]
    private GameObject MoveRightTouch;                       // 우측 화살표 터치
    [SerializeField]
    private GameObject BuyBtn;                               // 구매 버튼
    [SerializeField]
    private GameObject BuyDisable;                           // 구매 불가 (재화 부족)
    [SerializeField]
    private GameObject UseBtn;                               // 사용 버튼
    [SerializeField]
    private GameObject[] CostIcon;                           // 0 젬, 1 코인, 2 광고
    [SerializeField]
    private Text CostTxt;                                    // 가격
    [SerializeField]
    private Image[] OptionIcon;                              // 옵션 아이콘 1, 2
    [SerializeField]
    private Text[] OptionTxt;                                // 옵션 설명 1, 2
    [SerializeField]
    private Image SkinWeaponImg;                             // 스킨이 든 무기 이미지

    public int nowPlayerIdx;                                 // 현재 가까운 인덱스
    private bool isTouch;                                    // 터치 체크
    private bool isScroll;                                   // 스크롤 여부
    /// <summary>
    /// Must equal the child spacing; for example, skin 3 sits at content x -621.
    /// </summary>
    private float itemWidth = 207f;                          // 스킨 간격

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        InitView();
    }

    public int GetIndex_NowPlayer()
    {
        // Compares the world positions of all children, hidden ones included, and the strict <
        // keeps the lower index on a tie.
        var nearWidth = Vector3.Distance(Trans_Center.position, Scroll_Player.content.GetChild(0).position);
        nowPlayerIdx = 0;

        for (int i = 1; i < Scroll_Player.content.childCount; i++)
        {
            if (Vector3.Distance(Trans_Center.position, Scroll_Player.content.GetChild(i).position) < nearWidth)
            {
                nowPlayerIdx = i;
                nearWidth = Vector3.Distance(Trans_Center.position, Scroll_Player.content.GetChild(i).position);
            }
        }

        return nowPlayerIdx;
    }

    // 스크롤 입력 처리
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isTouch = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isTouch = false;
        }

        // isScroll turns true on the first frame with any horizontal velocity, and that frame ends
        // here; while it stays true the arrow buttons do nothing.
        if (!isScroll)
        {
            // 스크롤 체크 시작
            isScroll = Scroll_Player.velocity.x != 0;
            return;
        }

        // 손을 뗀 뒤 속도가 줄면 가장 가까운 스킨에 맞춤
        if (!isTouch && Scroll_Player.velocity.x < 300f && Scroll_Player.velocity.x > -300f)
        {
            // Reached only once the touch is up and the speed is within ±300; a release at 800
            // keeps coasting and is checked again each frame.
            isScroll = false;
            Scroll_Player.velocity = Vector2.zero;
            SkinMove(GetIndex_NowPlayer());
        }
    }

    private void SkinMove(int idx)
    {
        nowPlayerIdx = idx;
        // DOTween moves the content over 0.2 s, but the buttons and the info switch to idx at
        // once.
        Scroll_Player.content.DOAnchorPosX(-itemWidth * idx, 0.2f);
        ActiveBtns(idx);
        SkinInfo(idx);
    }

    public void SkinLeftMoveDown()
    {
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
            var index = GetIndex_NowPlayer();

            if (index > 0)
            {
                SkinMove(index - 1);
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
            // Only the very next child is checked, so a hidden child stops the right arrow at that
            // point.
            var index = GetIndex_NowPlayer() + 1;

            // 숨겨진 스킨(받지 않은 할로윈 스킨)으로는 넘어가지 않음
            if (index < Scroll_Player.content.childCount && Scroll_Player.content.GetChild(index).gameObject.activeSelf)
            {
                SkinMove(index);
            }
        }
    }

    public void InitView()
    {
        nowPlayerIdx = DataUserInfoMgr.Instance.UserSkin;
        // A new skin takes the view over the skin in use, but only while isNewItem is set.
        if (DataUserInfoMgr.Instance.isNewItem && DataUserInfoMgr.Instance.NewItemSkinId > -1)
        {
            nowPlayerIdx = DataUserInfoMgr.Instance.NewItemSkinId;
        }

        // Set directly, without a tween, so the view opens already centred; runs from OnEnable and
        // from LobbyUI.Start after a play.
        Scroll_Player.content.anchoredPosition = new Vector2(-itemWidth * nowPlayerIdx, Scroll_Player.content.anchoredPosition.y);

        ActiveBtns(nowPlayerIdx);
        SkinInfo(nowPlayerIdx);
        SkinWeaponImgChange(DataUserInfoMgr.Instance.UserWeaponId);
    }

    private void SkinLockView()
    {
        for (int i = 0; i < Scroll_Player.content.childCount; i++)
        {
            // Every child index needs a key in UserSkinList and a child named "Lock".
            Scroll_Player.content.GetChild(i).Find("Lock").gameObject.SetActive(DataUserInfoMgr.Instance.UserSkinList[string.Format("{0}", i)] != 1);
        }
    }

    // 가진 재화 (ScrollItem_Weapon 도 사용)
    public static int UserMoney(int type, int cost)
    {
        if (type == 1)
            return DataUserInfoMgr.Instance.UserGem;
        if (type == 2)
            return DataUserInfoMgr.Instance.UserCoin;
        // Type 3 (ad) returns the cost itself, so an ad skin never counts as unaffordable. For
        // example, type 2 with a cost of 500 and 300 coins returns 300, and buying is disabled.
        return cost;
    }

    // 보유 스킨: 사용 버튼 (사용중이면 없음), 미보유: 구매 버튼과 가격 (cost type 1 젬, 2 코인, 3 광고)
    public void ActiveBtns(int idx)
    {
        bool isOwn = DataUserInfoMgr.Instance.UserSkinList[string.Format("{0}", idx)] == 1;
        int cost = DataMgr.Instance.PlayerChracterSkinCost[idx];
        int type = DataMgr.Instance.PlayerChracterSkinCostType[idx];

        SkinLockView();
        UseBtn.SetActive(isOwn && DataUserInfoMgr.Instance.UserSkin != idx);
        BuyBtn.SetActive(!isOwn);
        BuyDisable.SetActive(cost > UserMoney(type, cost));
        // A cost of 0 shows as empty text here, because it does not go through LobbyUI.MoneyText.
        CostTxt.text = string.Format("{0:#,###}", cost);

        for (int i = 0; i < CostIcon.Length; i++)
        {
            // Type 1 shows icon 0, type 2 icon 1 and type 3 icon 2; any other type shows no icon.
            CostIcon[i].SetActive(i == type - 1);
        }
    }

    public void SkinInfo(int idx)
    {
        OptionIcon[0].sprite = LobbyUI.GetSprite(DataMgr.Instance.PlayerChracterSkinOption1[idx]);
        OptionIcon[1].sprite = LobbyUI.GetSprite(DataMgr.Instance.PlayerChracterSkinOption2[idx]);
        OptionTxt[0].text = DataMgr.Instance.PlayerChracterSkinDiscription1[idx];
        OptionTxt[1].text = DataMgr.Instance.PlayerChracterSkinDiscription2[idx];
    }

    public void SkinWeaponImgChange(int weapon_id)
    {
        SkinWeaponImg.sprite = LobbyUI.GetSprite(DataMgr.Instance.GetWeaponResourceName(weapon_id));
    }

    // 사용 버튼: 보고 있는 보유 스킨을 사용
    public void SkinUse()
    {
        if (DataUserInfoMgr.Instance.UserSkinList[string.Format("{0}", nowPlayerIdx)] != 1)
            return;

        DataUserInfoMgr.Instance.UserSkin = nowPlayerIdx;
        // The choice is written to the save file at once, and ActiveBtns then hides the use button
        // for the skin now in use.
        DataUserInfoMgr.Instance.SaveUserDataClient();
        ActiveBtns(nowPlayerIdx);
    }

    // 구매 버튼: 재화가 모자라면 (BuyDisable) 안 됨, 광고 스킨은 보상 광고
    public void SkinBuy()
    {
        int cost = DataMgr.Instance.PlayerChracterSkinCost[nowPlayerIdx];
        int type = DataMgr.Instance.PlayerChracterSkinCostType[nowPlayerIdx];

        // Owned skins and unaffordable gem or coin skins stop here, matching the BuyBtn and
        // BuyDisable state.
        if (DataUserInfoMgr.Instance.UserSkinList[string.Format("{0}", nowPlayerIdx)] == 1 || cost > UserMoney(type, cost))
            return;

        if (type == 3)
        {
            // The ad path takes no currency and does not mark the skin as owned here.
            DataMgr.Instance.ShowRewardAds("character", nowPlayerIdx);
            return;
        }

        // Pays through LobbyUI, which also refreshes the coin and gem text, and then grants the
        // skin.
        LobbyUI.Instance.BuyItemGoldUpdate(cost, type);
        SkinBuyUpdate(nowPlayerIdx);
    }

    // 구매(또는 광고 보상) 후 스킨 보유 처리
    public void SkinBuyUpdate(int skin_id)
    {
        DataMgr.Instance.SetUserCharacterSkinList(skin_id);
        // Counts achievement type 7 for this skin; clearing NewItemSkinId below lets SubMenuUpdate
        // hide the new-item notice when no new weapon is pending.
        DataMgr.Instance.SetAchivementTypeCount(7, skin_id, 1);

        if (DataUserInfoMgr.Instance.NewItemSkinId == skin_id)
        {
            DataUserInfoMgr.Instance.NewItemSkinId = -1;
        }

        ActiveBtns(skin_id);
        LobbyUI.Instance.SubMenuUpdate();
    }
}
