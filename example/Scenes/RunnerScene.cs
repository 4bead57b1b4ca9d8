// Host scene builder: RunnerScene, built in code as Unity would load the scene.
using UnityEngine;

public static class RunnerScene
{
    public static void Register() { Engine.RegisterScene("RunnerScene", Build); }

    static void Build()
    {
    }
}
