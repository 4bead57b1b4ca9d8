/*
 * A lazily created singleton that survives scene loads and holds three AudioSources: looping music
 * started in Awake, one-shot effects, and one-shot zombie sounds. Clips come through a name cache.
 * The sound option is read from PlayerPrefs on every call, so effects follow the current setting
 * and the music picks it up whenever BGMVolume runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music and effect sounds (clips in Resources/Sounds). Nothing is heard while the
/// "UserOptionSound" option is not "on".
/// </summary>
public class SoundMgr : MonoBehaviour
{
	private static SoundMgr instance = null;

	public static SoundMgr Instance
	{
		get
		{
			// AddComponent runs Awake at once on the new active object, so the music has already
			// been started when the getter returns.
			if (instance == null)
			{
				GameObject container = new GameObject();
				container.name = "SoundMgr";
				instance = container.AddComponent<SoundMgr>();
				DontDestroyOnLoad(container);
			}

			return instance;
		}
	}

	private AudioSource BGMSource;
	private AudioSource EffectSource;
	private AudioSource ZombieSource;

	private Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();

	private void Awake()
	{
		BGMSource = gameObject.AddComponent<AudioSource>();
		EffectSource = gameObject.AddComponent<AudioSource>();
		ZombieSource = gameObject.AddComponent<AudioSource>();

		BGMSource.loop = true;
		BGMSource.clip = GetClip("bgm");
		BGMSource.mute = !IsSoundOn();
		BGMSource.Play();
	}

	private bool IsSoundOn()
	{
		return PlayerPrefs.GetString("UserOptionSound") == "on";
	}

	private AudioClip GetClip(string name)
	{
		if (!Clips.ContainsKey(name))
		{
			// A clip that is not found is cached as null, so Resources is not searched again for
			// that name, and PlayEffect skips it.
			Clips[name] = Resources.Load<AudioClip>("Sounds/" + name);
		}
		return Clips[name];
	}

	private void PlayEffect(AudioSource source, string name)
	{
		AudioClip clip = GetClip(name);
		if (IsSoundOn() && clip != null)
		{
			source.PlayOneShot(clip);
		}
	}

	public void BGMVolume(float volume)
	{
		BGMSource.volume = volume;
		BGMSource.mute = !IsSoundOn();
		// This also restarts music that BGMStopSound stopped.
		if (!BGMSource.isPlaying)
		{
			BGMSource.Play();
		}
	}

	public void BGMStopSound()
	{
		BGMSource.Stop();
	}

	public void AppPlaySound(string name)
	{
		PlayEffect(EffectSource, name);
	}

	// kind 0: 근접 공격, 1: 총, 2: 자폭, 3: 폭탄
	public void ZomAttackPlaySound(int kind)
	{
		PlayEffect(ZombieSource, string.Format("zom_attack_{0}", kind));
	}

	public void ZomDiePlaySound()
	{
		PlayEffect(ZombieSource, "zom_die");
	}

	public void ZomHitPlaySound()
	{
		PlayEffect(ZombieSource, "zom_hit");
	}
}
