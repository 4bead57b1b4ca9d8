// Host scene builder: LobbyScene, built in code as Unity would load the scene.
using UnityEngine;

public static class LobbyScene
{
    public static void Register() { Engine.RegisterScene("LobbyScene", Build); }

    static void Build()
    {
    }
}
