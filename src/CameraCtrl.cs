/*
 * Makes the camera follow Player at a fixed offset each LateUpdate and can shake it briefly around
 * that target point; the static Instance lets other scripts request a shake.
 */
using UnityEngine;
using System.Collections;
using System;

public class CameraCtrl : MonoBehaviour {
    
    public GameObject Player;
    public float offsetX;
    public float offsetY;
    public float offsetZ = -30.0f;
    public float followSpeed = 1.0f;
    Vector3 cameraPosition;
    Transform PlayerTransform;
    Vector3 originPos;
    public static CameraCtrl Instance = null;
    public bool isShake;

    private void Awake()
    {
        Instance = this;
        isShake = false;
    }

    // Use this for initialization
    void Start () {
        // Player must be assigned before Start, or this throws and the camera never follows.
        PlayerTransform = Player.transform;
    }
	
	// Update is called once per frame
	void LateUpdate () {
        // Running in LateUpdate means the target uses the player's position after this frame's
        // Update calls.
        cameraPosition.x = PlayerTransform.position.x + offsetX;
        cameraPosition.y = PlayerTransform.position.y + offsetY;
        cameraPosition.z = PlayerTransform.position.z + offsetZ;

        // While isShake stays true the one Shake coroutine moves the camera; it clears the flag
        // when it ends.
        if (!isShake)
            transform.position = Vector3.Lerp(transform.position, cameraPosition, followSpeed);
    }

    public void CameraShake()
    {
        if (!isShake)
            StartCoroutine(Shake(0.09f, 0.2f));
        isShake = true;
    }

    IEnumerator Shake(float _amount, float _duration)
    {
        float timer = 0;
        while (timer <= _duration)
        {
            // Each frame jitters within a circle of radius _amount (0.09) around the follow
            // target, for about _duration (0.2) seconds.
            transform.localPosition = (Vector3)UnityEngine.Random.insideUnitCircle * _amount + cameraPosition;
            timer += Time.deltaTime;
            yield return null;
        }
        isShake = false;
    }

}
