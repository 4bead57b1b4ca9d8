/*
 * Moves a fired bullet forward on local z from the given start point and resets it, hidden at the
 * origin, after 100 units of travel or when disabled; Fire reports whether it is in flight.
 */
using UnityEngine;

using Common;

public class BulletObj : MonoBehaviour
{
    private float bulletSpeed_;
    private bool fire_;

    private float startPos;

    public bool Fire { get { return fire_; } }

    public void InitBullet()
    {
        // Units per frame, because Update adds it without Time.deltaTime.
        bulletSpeed_ = 0.6f;
        fire_ = false;

        transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
    }

    public void FireBullet( Vector3 _boatPos)
    {
        transform.localPosition = _boatPos;
        startPos = transform.localPosition.z;
        fire_ = true;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        if (fire_)
        {
            Vector3 tmpPos = transform.localPosition;
            tmpPos.z += bulletSpeed_;
            transform.localPosition = tmpPos;

            // At 0.6 per frame the 100-unit range is covered after about 167 frames.
            if (startPos + 100 <= transform.localPosition.z)
                InitBullet();
        }
    }

    private void OnDisable()
    {
        InitBullet();
    }
}
