/*
 * Plays one clip through an AudioSource it adds under the main camera. SetStop starts a real-time
 * fade-out, and once playback ends the object drops its name from SoundManager's playing list and
 * destroys itself.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {

	public static float s_SOUNDSTOP_INTERVAL = 0.1f;
	public static float s_EFFECTSOUND_VOL = 0.6f;

	public AudioSource		_Audio;
	public AudioClip		_TargetClip;
	public bool				_bLoop;
	public float			_StopCompleteTime;

	~SoundPlayer()
	{
	}

	void Start () {
		Camera _pMainCamera0 = Camera.main;
		if (null == _pMainCamera0)
			_pMainCamera0 = Camera.allCameras[0];

		// Parent 설정.
		this.transform.parent = _pMainCamera0.transform;

		_Audio = this.gameObject.AddComponent<AudioSource>();
		_Audio.loop = this._bLoop;
		_Audio.playOnAwake = false;
		_Audio.clip = _TargetClip;
		_Audio.volume = s_EFFECTSOUND_VOL;
		_Audio.Play();
	}


	// Update is called once per frame
	void Update () {
		if (this._StopCompleteTime != 0f)
		{
			// Example: SetStop at t=5.0 sets the stop time to 5.1; at t=5.05 the ratio is 0.5, so
			// the volume is 0.3; once t reaches 5.1 the ratio is at most 0 and the clip stops.
			float fFadeRatio = (this._StopCompleteTime - Time.realtimeSinceStartup) / s_SOUNDSTOP_INTERVAL;

			_Audio.volume = fFadeRatio * s_EFFECTSOUND_VOL;
			if (0f >= fFadeRatio)
			{
				_Audio.Stop ();
			}
		}

		if (_Audio.isPlaying == false)
		{
			// Delte 처리.
			SoundManager.s_Inst._mapPlayingList.Remove(this.name);
			GameObject.Destroy(this.gameObject);
		}
	}

	public void SetStop()
	{
		this._StopCompleteTime = Time.realtimeSinceStartup + s_SOUNDSTOP_INTERVAL;
	}

}
