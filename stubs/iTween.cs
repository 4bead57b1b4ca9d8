// Stand-in for the iTween asset: RotateBy as a component on the target that turns it frame by frame.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop }

    Vector3 amount;
    float time = 1f, elapsed;
    LoopType loopType;

    /// Turns the object by amount × 360° about each local axis over "time" seconds (scaled time, linear); "looptype" repeats it.
    /// A new call replaces the object's running rotation.
    public static void RotateBy(GameObject target, Hashtable args)
    {
        var tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.amount = args["amount"] is Vector3 v ? v : Vector3.zero;
        tween.time = args["time"] is float t ? t : 1f;
        tween.loopType = args["looptype"] is LoopType l ? l : LoopType.none;
        tween.elapsed = 0;
    }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    void Update()
    {
        if (loopType == LoopType.none && elapsed >= time) return;
        float dt = loopType == LoopType.none ? Mathf.Min(Time.deltaTime, time - elapsed) : Time.deltaTime;
        elapsed += dt;
        transform.Rotate(amount * (360f * dt / time), Space.Self);
    }
}
