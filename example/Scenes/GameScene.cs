// Host scene builder: GameScene, built in code as Unity would load the scene.
using UnityEngine;

public static class GameScene
{
    public static void Register() { Engine.RegisterScene("GameScene", Build); }

    static void Build()
    {
    }
}
