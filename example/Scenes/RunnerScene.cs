// Host scene builder: RunnerScene, built in code as Unity would load the scene.
using UnityEngine;
using UnityEngine.UI;

public static class RunnerScene
{
    public static void Register() { Engine.RegisterScene("RunnerScene", Build); }

    static void Build()
    {
        var player = Host.Obj("Player", null, "Player");
        var charObj = player.AddComponent<CharacterObj>();
        // Unlike the other scenes, RunnerScene uses 3D colliders and a Rigidbody.
        player.AddComponent<BoxCollider>();
        Host.Set(charObj, "charAnimator_", player.AddComponent<Animator>());
        Host.Set(charObj, "rigidBody_", player.AddComponent<Rigidbody>());

        var cam = Host.Obj("Main Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        var ctrl = cam.AddComponent<CameraCtrl>();
        // The camera keeps 3 units above and 10 units behind the player.
        ctrl.Player = player; ctrl.offsetY = 3; ctrl.offsetZ = -10;

        var gm = Host.Obj("GameManager").AddComponent<GameManager>();
        // The music name is set directly as a string.
        gm.SelectMusicName = "Track01";
        Host.Set(gm, "characterObj_", charObj);
        Host.Obj("SoundManager").AddComponent<SoundManager>();

        // 프리팹: 점프대, 도로(위/아래), 아래 배경, 아이템 두 종류
        var schanze = Prefab("Schanze", "SCHANZE");
        schanze.AddComponent<BoxCollider>();
        var upper = Block("RoadUpper", TerrainBlock.ROAD_ATTRIBUTE.UPPER_ROAD, schanze);
        // Only the upper road gets a Wall child with a BlockObject.
        var wall = Host.Obj("Wall", upper);
        wall.AddComponent<BoxCollider>();
        wall.AddComponent<BlockObject>();
        var bottom = Block("RoadBottom", TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_ROAD, schanze);
        // The bottom background has no jump object, so its schanze_ is null.
        var back = Block("BottomBackground", TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_BACKGROUND, null);
        var items = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            items[i] = Prefab(i == 0 ? "BoostItem" : "BoostItem2", null);
            items[i].AddComponent<TerrainObject>();
            // Boost items are triggers, so pickups arrive as trigger contacts.
            items[i].AddComponent<BoxCollider>().isTrigger = true;
        }
        var tm = Host.Obj("TerrainManager").AddComponent<TerrainManager>();
        // The road array order is upper, then bottom.
        Host.Set(tm, "roadBackground_", new[] { upper, bottom });
        Host.Set(tm, "bottomBackground_", back);
        Host.Set(tm, "itemObj_", items);

        var canvas = Host.Obj("Canvas");
        var ui = Host.Obj("GameUIManager", canvas).AddComponent<GameUIManager>();
        var combo = Host.Obj("ComboText", canvas);
        combo.AddComponent<AnimationEvent>();
        // 0.5 s into the "Combo" clip, UIComboDisable is called on the ComboText object.
        combo.AddComponent<Animator>().AddEvent("Combo", 0.5f, "UIComboDisable");
        Host.Set(ui, "comboText_", combo.AddComponent<Text>());

        // All six templates are registered with a null path.
        foreach (var p in new[] { schanze, upper, bottom, back, items[0], items[1] }) Engine.RegisterPrefab(null, p);
    }

    static GameObject Prefab(string name, string tag) { return Host.Obj(name, null, tag); }

    // 도로 조각: 길이 블록 두 개(Road, RoadEnd)와 비트 애니메이터 두 개
    static GameObject Block(string name, TerrainBlock.ROAD_ATTRIBUTE attr, GameObject schanze)
    {
        var go = Prefab(name, null);
        var tb = go.AddComponent<TerrainBlock>();
        Host.Set(tb, "eRoadAttribute_", attr);
        Host.Set(tb, "schanze_", schanze);
        // sizeBlock_ holds Road and RoadEnd in that order.
        Host.Set(tb, "sizeBlock_", new[] { Host.Obj("Road", go).transform, Host.Obj("RoadEnd", go).transform });
        // Each block has its own BitRight and BitLeft animators.
        Host.Set(tb, "bitRightAnimator_", Host.Obj("BitRight", go).AddComponent<Animator>());
        Host.Set(tb, "bitLeftAnimator_", Host.Obj("BitLeft", go).AddComponent<Animator>());
        return go;
    }
}
