/*
 * Runs one play session: Start builds the terrain and character, starts the chosen track and
 * enters PLAYING. Update then steps the character and passes its position to the terrain each
 * frame, until CurrentState(RESULT) kills the character and stops the track by the name PlaySound
 * returned.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public enum GAME_STATE { READY, PLAYING, RESULT };

	// GameManager 싱글톤.
	public static GameManager instance_ = null;

	// 선택한 음악(노트 데이터) 이름.
	public string SelectMusicName;

	// 노트 위치에 더해지는 추가 거리.
	public float AddPlayDistance = 0f;

	[SerializeField]
	private CharacterObj characterObj_;

	private GAME_STATE eGameState_ = GAME_STATE.READY;

	// 재생 중인 음악의 SoundPlayer 이름.
	private string musicPlayName_;

	public GAME_STATE CurrentGameState { get { return eGameState_; } }

	public float CharVelocity { get { return characterObj_.BoatVelocity; } }

	private void Awake()
	{
		instance_ = this;
	}

	private void Start()
	{
		TerrainManager.instance_.InitializeTerrain();
		// 노트 위치가 캐릭터 속도를 쓰므로 ResetTerrain 전에 초기화한다.
		characterObj_.InitBoat();
		TerrainManager.instance_.ResetTerrain(true);
		characterObj_.IsPlaying = true;
		musicPlayName_ = SoundManager.s_Inst.PlaySound("Sounds/" + SelectMusicName);
		CurrentState(GAME_STATE.PLAYING);
	}

	private void Update()
	{
		// READY and RESULT freeze both the character and the terrain.
		if (eGameState_ != GAME_STATE.PLAYING) return;
		characterObj_.CharcaterUpdate();
		TerrainManager.instance_.TerrainUpdate(characterObj_.transform.localPosition);
	}

	public void CurrentState(GAME_STATE _eState)
	{
		eGameState_ = _eState;
		if (_eState == GAME_STATE.RESULT)
		{
			characterObj_.CharDead();
			SoundManager.s_Inst.SetStop(musicPlayName_);
		}
	}
}
