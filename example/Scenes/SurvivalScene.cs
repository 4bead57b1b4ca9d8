// Host scene builder: SurvivalScene, built in code as Unity would load the scene.
using UnityEngine;

public static class SurvivalScene
{
    public static void Register() { Engine.RegisterScene("SurvivalScene", Build); }

    static void Build()
    {
    }
}
