/*
 * Resets a transform to local origin, zero rotation and unit scale; InitBoat uses it before
 * repositioning.
 */
using UnityEngine;

namespace Common
{
    public static class Utils
    {
        public static void InitTransform(Transform _trans )
        {
            _trans.transform.localPosition = Vector3.zero;
            _trans.transform.localRotation = Quaternion.Euler(Vector3.zero);
            _trans.transform.localScale = Vector3.one;
        }
    }
}
