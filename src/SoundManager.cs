/*
 * Plays each requested Resources clip on a new SoundPlayer object and records it by object name so
 * that SetStop can reach it later. The name is the text after the last '/' plus a running index,
 * so "Sfx/hit" becomes "hit_0", and repeats of a clip get distinct keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	public static SoundManager s_Inst = null;

	// 재생 중인 SoundPlayer (오브젝트 이름으로).
	public Dictionary<string, SoundPlayer> _mapPlayingList = new Dictionary<string, SoundPlayer>();

	private int _iPlayIndex;

	private void Awake()
	{
		s_Inst = this;
	}

	// 새 SoundPlayer로 재생하고 그 이름을 돌려준다.
	public string PlaySound(string _clipName)
	{
		GameObject obj = new GameObject(_clipName.Substring(_clipName.LastIndexOf('/') + 1) + "_" + (_iPlayIndex++));
		SoundPlayer player = obj.AddComponent<SoundPlayer>();
		player._TargetClip = Resources.Load<AudioClip>(_clipName);
		_mapPlayingList.Add(obj.name, player);
		return obj.name;
	}

	public void SetStop(string _name)
	{
		SoundPlayer player;
		if (_name != null && _mapPlayingList.TryGetValue(_name, out player))
			player.SetStop();
	}
}
