// Host scene builder: LobbyScene, built in code as Unity would load the scene.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class LobbyScene
{
    public static void Register() { Engine.RegisterScene("LobbyScene", Build); }

    static void Build()
    {
        // An EventSystem exists in the lobby only, next to the pointer-driven scroll lists.
        Host.Obj("EventSystem").AddComponent<EventSystem>();

        // 스킨 캐러셀: 자식 i = 스킨 i, x = 207·i, 각 자식에 "Lock"
        GameObject playerObj = Host.Obj("PlayerSelect");
        RectTransform skins = Scroll(playerObj, "Scroll_Player", out ScrollRect playerScroll);
        // Eighteen cards at x = 0, 207, …, 3519, each with a "Lock" child. Card i is skin i.
        for (int i = 0; i < 18; i++) Host.Obj("Lock", Card(skins, "Skin" + i, i * 207f));
        // Child 17 is the last skin card; it becomes LobbyUI.HolloweenSkin further down.
        GameObject skin17 = skins.GetChild(17).gameObject;
        var player = playerObj.AddComponent<PlayerSelect>();
        Host.Set(player, "Scroll_Player", playerScroll);
        Host.Fill(player, ("CostIcon", 3), ("OptionIcon", 2), ("OptionTxt", 2));
        // Both arrow touch objects start hidden.
        Off(player, "MoveLeftTouch"); Off(player, "MoveRightTouch");

        // 무기 탭 (닫힘): 카드 무기 1..15, 18 (RectTransform 폭 207, 레이아웃 그룹이 줄 세움)
        GameObject tab = Host.Obj("WeaponTab", null, "UIWeaponTab");
        tab.SetActive(false);
        RectTransform weapons = Scroll(tab, "Scroll_Weapon", out ScrollRect weaponScroll);
        ((RectTransform)weaponScroll.transform).sizeDelta = new Vector2(620, 0);
        weapons.sizeDelta = new Vector2(207 * 16, 0);
        for (int i = 0; i < 16; i++)
        {
            // Cards are placed by their centres: card 0 at 103.5 and card 15 at 103.5 + 15 × 207 =
            // 3208.5.
            GameObject card = Card(weapons, "Weapon" + i, 103.5f + i * 207);
            ((RectTransform)card.transform).sizeDelta = new Vector2(207, 0);
            var item = card.AddComponent<ScrollItem_Weapon>();
            // Cards 0 to 14 carry weapon ids 1 to 15, and card 15 carries id 18.
            Host.Set(item, "WeaponId", i < 15 ? i + 1 : 18);
            Host.Fill(item);
        }
        var weapon = tab.AddComponent<WeaponSelect>();
        Host.Set(weapon, "Scroll_Weapon", weaponScroll);
        Host.Set(weapon, "ScrollHorizontalLayout", weapons.gameObject.AddComponent<HorizontalLayoutGroup>());
        Host.Fill(weapon);
        ((Transform)Host.Get(weapon, "Trans_Center")).localPosition = new Vector3(103.5f, 0, 0);
        Off(weapon, "MoveLeftTouch"); Off(weapon, "MoveRightTouch");

        // 출석 보너스 (닫힘): 일자 칸마다 자식 4개 (0 기본, 1 지난날, 2 오늘, 3 앞날)
        GameObject dailyObj = Host.Obj("DailyPop");
        dailyObj.SetActive(false);
        var daily = dailyObj.AddComponent<DailyPopup>();
        Host.Fill(daily, ("dayObject_", 7), ("firstWeek_", 2), ("imgGun_", 2), ("imgSkin_", 2), ("skinImage_", 1));
        // Every day slot gets four children, state0 to state3.
        foreach (GameObject slot in (GameObject[])Host.Get(daily, "dayObject_")) Slots(slot);
        foreach (GameObject slot in (GameObject[])Host.Get(daily, "firstWeek_")) Slots(slot);
        Off(daily, "XmasEventPop");

        // 업적 팝업 (닫힘)과 목록 행 프리팹
        GameObject achieveObj = Host.Obj("AchievePop");
        achieveObj.SetActive(false);
        Scroll(achieveObj, "Scroll_Item", out ScrollRect achieveScroll);
        var achieve = achieveObj.AddComponent<AchieveMgr>();
        Host.Set(achieve, "Scroll_Item", achieveScroll);
        Host.Fill(achieve);
        Off(achieve, "CloseBtnTouch");

        GameObject list = Host.Obj("list");
        var row = list.AddComponent<Achieve_Item>();
        Host.Fill(row, ("Icon", 12), ("AchieveBtn", 2));
        // All twelve icons get an Image and start hidden, as do both achievement buttons.
        foreach (GameObject icon in (GameObject[])Host.Get(row, "Icon")) { icon.AddComponent<Image>(); icon.SetActive(false); }
        foreach (GameObject btn in (GameObject[])Host.Get(row, "AchieveBtn")) btn.SetActive(false);
        ((GameObject)Host.Get(row, "Gauge")).AddComponent<Image>();
        Off(row, "Disable"); Off(row, "Touch");
        Host.Obj("GetBtn", list).AddComponent<ClickEvent>();
        // The row is registered under its resource path only after all its children and hidden
        // states are set up.
        Engine.RegisterPrefab("Atlases/Prefabs/UI/AchievePop/list", list);

        GameObject special = Host.Obj("SpecialMgr");
        var sp = special.AddComponent<SpecialMgr>();
        // Skin id 16 and weapon id 17 are the special items.
        Host.Set(sp, "SpecialSkinId", 16);
        Host.Set(sp, "SpecialWeaponId", 17);

        // 상단 UI
        GameObject lobbyObj = Host.Obj("LobbyUI");
        var lobby = lobbyObj.AddComponent<LobbyUI>();
        Host.Set(lobby, "DailyPop", daily);
        // Child 15 of the weapon list is the card with WeaponId 18.
        lobby.HolloweenWeapon = weapons.GetChild(15).gameObject;
        lobby.HolloweenSkin = skin17;
        Host.Fill(lobby);
        // Off returns the hidden object, so UpgradeNoti is added to the same UpgradeNoti child.
        Off(lobby, "UpgradeNoti").AddComponent<UpgradeNoti>();

        // 인스펙터에 연결된 버튼 onClick: 무기 탭 열기, 업적 팝업 열기 + AchieveInit
        Button(lobbyObj, "WeaponTabBtn", tab, null);
        Button(lobbyObj, "AchieveOpenBtn", achieveObj, "AchieveInit");
    }

    static RectTransform Scroll(GameObject parent, string name, out ScrollRect scroll)
    {
        GameObject go = Host.Obj(name, parent);
        // The RectTransform is added explicitly because Host.Obj creates plain objects.
        go.AddComponent<RectTransform>();
        scroll = go.AddComponent<ScrollRect>();
        GameObject content = Host.Obj("content", go);
        // The new content RectTransform is both assigned to scroll.content and returned to the
        // caller.
        return scroll.content = content.AddComponent<RectTransform>();
    }

    static GameObject Card(Transform content, string name, float x)
    {
        GameObject go = Host.Obj(name, content.gameObject);
        go.AddComponent<RectTransform>().localPosition = new Vector3(x, 0, 0);
        return go;
    }

    /// <summary>
    /// Slot children follow the order listed in the DailyPop comment above: state0 is the default
    /// state, state1 a past day, state2 today and state3 a later day.
    /// </summary>
    static void Slots(GameObject slot) { for (int i = 0; i < 4; i++) Host.Obj("state" + i, slot); }

    static GameObject Off(Component c, string field)
    {
        GameObject go = (GameObject)Host.Get(c, field);
        // Throws if the field is not a GameObject or is still null.
        go.SetActive(false);
        return go;
    }

    static void Button(GameObject parent, string name, GameObject target, string message)
    {
        var click = Host.Obj(name, parent).AddComponent<LobbyOnClick>();
        click.target = target;
        click.message = message;
    }
}

// Unity 버튼 onClick 의 인스펙터 연결 역할: 대상을 켜고 (있으면) 메시지를 보낸다. host: send NAME OnClick
public class LobbyOnClick : MonoBehaviour
{
    public GameObject target;
    public string message;

    /// <summary>
    /// The target is made active before the message is sent, so AchieveOpenBtn opens AchievePop
    /// first and then sends it AchieveInit.
    /// </summary>
    void OnClick()
    {
        target.SetActive(true);
        if (message != null) target.SendMessage(message);
    }
}
