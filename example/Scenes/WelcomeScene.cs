// Host scene builder: WelcomeScene, built in code as Unity would load the scene.
using UnityEngine;

public static class WelcomeScene
{
    public static void Register() { Engine.RegisterScene("WelcomeScene", Build); }

    static void Build()
    {
    }
}
