// Host scene builder: WelcomeScene, built in code as Unity would load the scene.
using UnityEngine;
using UnityEngine.UI;

public static class WelcomeScene
{
    public static void Register() { Engine.RegisterScene("WelcomeScene", Build); }

    static void Build()
    {
        GameObject root = Host.Obj("WelcomeMgr");
        WelcomeMgr mgr = root.AddComponent<WelcomeMgr>();
        GameObject start = Host.Obj("PlayModeStartBtn", root);
        start.AddComponent<Button>();
        GameObject select = Host.Obj("SelectObj", root);
        select.SetActive(false);
        GameObject eff = Host.Obj("SelectEff", select);
        eff.SetActive(false);
        Host.Set(mgr, "PlayModeStartBtn", start);
        Host.Set(mgr, "SelectObj", select);
        Host.Set(mgr, "SelectEff", eff);
        Host.Set(mgr, "SelectImg", Host.Obj("SelectImg", select).AddComponent<Image>());
        // 시작 세트(setitem 0)의 스킨 이미지
        Host.Set(mgr, "PlayerImg", new[] { new Sprite { name = "P000" } });
        // JoyStickBtn0 left, 1 free, 2 right; SelectAnimObj
        Host.Fill(mgr, ("JoyStickBtn", 3));
    }
}
