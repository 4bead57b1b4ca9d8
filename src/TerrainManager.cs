using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BeatDetect;
using Common;

public class TerrainManager : MonoBehaviour {

	// 도로상태를 배경 최대개수.
	private const int maxBackgroundCount_ = 4;		

	// 아이템상태 개체수.
	private const int maxItemCount_ = 20;		


	// 도로간 간격.
	private const float betweenRoadSpace_ = 4.5f;


	// TerrainManager 싱글톤.
	public static TerrainManager instance_ = null;

	// 도로 배경 프리팹.
	[SerializeField]
	private GameObject[] roadBackground_;	

	// 아래쪽 배경 프리팹.
	[SerializeField]
	private GameObject bottomBackground_;		

	// 아이템 상태 프리팹.
	[SerializeField]
	private GameObject[] itemObj_;			

	// 도로 배경 부모.
	private GameObject backgroundParent_;		

	// 아이템 상태 부모.
	private GameObject itemParent_;				

	// 현재까지 진행한 거리.
	private float currentDistance_;	

	// 블록 전체 거리.
	private float blockTotalDistance_;	

	// 화면에 보이는 레인.
	private int currentVisibleLine_;	

	// 도로 배경 객체 구조체.
	private TerrainBlock[] loopRoadBack_ = new TerrainBlock[maxBackgroundCount_];	

	// 아래쪽 배경 객체 구조체.
	private TerrainBlock[] loopBottomBack_ = new TerrainBlock[maxBackgroundCount_];	

	// 블록 거리 값을 가진 리스트.
	private List<NOTEDATA> blockDistanceList_ = new List<NOTEDATA>();	

	// 아이템 상태를 관리하는 Dictionary.
	private Dictionary<int, List<TerrainObject>> dicObjectItem_ = new Dictionary<int, List<TerrainObject>>();	

	// 화면에 표시될 개체들을 담아둔 리스트
	private List<NOTEDATA> visiblePosition_ = new List<NOTEDATA>();

	// just for testing
	private List<NOTEDATA> visibleOriginPosition_ = new List<NOTEDATA>();


	// 스테이지 데이터.
	private StageNodeData stageData_;

	// 현재 진행된 거리
	public float CurrentDistance
	{
		get
		{
			return currentDistance_;
		}
	}

	private RandomBulletSystem randomBulletSystem;

	private void Awake()
	{
		instance_ = this;
	}

	// 도로배경 초기화.
	public bool InitializeTerrain()
	{
		itemParent_ = new GameObject("ItemParentNode");
		Utils.InitTransform(itemParent_.transform);

		backgroundParent_ = new GameObject("BackgroundNode");
		backgroundParent_.transform.parent = this.transform;
		Utils.InitTransform(backgroundParent_.transform);

		backgroundParent_.transform.localPosition = new Vector3(0f, -5.5f, 0f);

		for (int i = 0; i < maxBackgroundCount_; i++)
			loopRoadBack_[i] = CreatePositionObject(roadBackground_[i % 2], transform, Vector3.zero).GetComponent<TerrainBlock>();

		for (int i = 0; i < maxBackgroundCount_; i++)
			loopBottomBack_[i] = CreatePositionObject(bottomBackground_, backgroundParent_.transform, new Vector3(0f, 0f, i * 30)).GetComponent<TerrainBlock>();

		blockDistanceList_.Clear();
		NOTEDATA startData = new NOTEDATA();
		startData.line_ = 0;
		startData.position_ = 0f;
		// A zero-length start entry, so the list is never empty before blocks are added.
		blockDistanceList_.Add(startData);

		//=============Items
		dicObjectItem_.Clear();
		for (int i = 0; i < itemObj_.Length; ++i)
		{
			List<TerrainObject> terrainObj = new List<TerrainObject>();
			for (int j = 0; j < maxItemCount_; j++)
			{
				// The index i becomes the dictionary key, so the order of itemObj_ must match the
				// TerrainAttribute values that initDicObject looks up.
				TerrainObject cObject = CreatePositionObject(itemObj_[i], itemParent_.transform, Vector3.zero).GetComponent<TerrainObject>();
				cObject.InitObject(i);
				terrainObj.Add(cObject);
			}
			dicObjectItem_.Add(i, terrainObj);
		}
		//=============Items

		if (randomBulletSystem == null)
		{
			GameObject _randomBulletSystem = new GameObject("RandomBulletObject");
			_randomBulletSystem.transform.parent = this.transform;
			Utils.InitTransform(_randomBulletSystem.transform);
			randomBulletSystem = _randomBulletSystem.AddComponent<RandomBulletSystem>();
			randomBulletSystem.InitCreateSystem();
		}

		return true;
	}

	// 도로 배경 초기화.
	public void ResetTerrain(bool _reset = false)
	{
		if (_reset)
		{
			blockDistanceList_.Clear();
			NOTEDATA startData = new NOTEDATA();
			startData.line_ = 0;
			startData.position_ = 0f;
			blockDistanceList_.Add(startData);

			blockTotalDistance_ = 0f;

			for (int i = 0; i < loopRoadBack_.Length; i++)
			{
				float fOffset = loopRoadBack_[i].ResetRoadBlock();
				// Each road is placed at the running total, and the total then advances by its
				// length plus the 4.5 gap.
				ObjectZAxis(loopRoadBack_[i].transform, blockTotalDistance_, false, (int)loopRoadBack_[i].RoadAttribute);
				blockTotalDistance_ += fOffset + betweenRoadSpace_;

				NOTEDATA noteData = new NOTEDATA();
				noteData.line_ = (int)loopRoadBack_[i].RoadAttribute;
				// currentline_ here holds the block's start z truncated to int, not a lane, and
				// position_ holds the block's length.
				noteData.currentline_ = (int)(blockTotalDistance_ - (fOffset + betweenRoadSpace_));
				noteData.position_ = fOffset;
				blockDistanceList_.Add(noteData);

				if (loopRoadBack_[i].RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_ROAD)
				{
					// The lane walk continues from the previous value rather than restarting at
					// the centre.
					RandomLine();
					loopRoadBack_[i].SchanzePositionChange(currentVisibleLine_);
				}
			}

			for (int i = 0; i < loopBottomBack_.Length; i++)
			{
				ObjectZAxis(loopBottomBack_[i].transform, i * 30, false, 0);
			}
			currentDistance_ = 0f;

			// 버렛 초기화도 같이.
			randomBulletSystem.VisibleDistanceValueReset();
		}

		// Note data is reloaded on every call, even when _reset is false.
		ObjectReassignment(true);
	}

	/// <summary>
	/// 장애물 노드의 재 할당.
	/// </summary>
	private void ObjectReassignment(bool _reset = false)
	{
		if (_reset)
		{
			// Loading is spread over frames, so visiblePosition_ can be incomplete for the first
			// frames after a reset.
			StartCoroutine("ObjectResetting");
			RandomLine();
		}

		// 게임이 시작되었다면 아이템을 새로 할당한다.
		if (GameManager.instance_.CurrentGameState == GameManager.GAME_STATE.PLAYING)
			UpdateItem();
	}

	/// <summary>
	/// 코루틴을 이용하여 Node를 Back채운다.
	/// </summary>
	/// <returns></returns>
	IEnumerator ObjectResetting()
	{
		stageData_ = Resources.Load<StageNodeData>("NoteData/" + GameManager.instance_.SelectMusicName);
		if (stageData_)
		{
			visiblePosition_.Clear( );
			visibleOriginPosition_.Clear( );

			for (int iCnt = 0; iCnt < stageData_.NodeInfos.Count; iCnt++)
			{
				if (iCnt > 0)
				{
					// A note within 0.1s of the previous raw note is skipped, even when that
					// previous note was itself skipped.
					if (((stageData_.NodeInfos[iCnt].Time) -
						(stageData_.NodeInfos[iCnt - 1].Time)) < 0.1f)
						continue;
				}

				var nodeData = stageData_.NodeInfos[iCnt];
				var noteData = new NOTEDATA();
				noteData.line_ = nodeData.BeatType;
				RandomLine();
				noteData.currentline_ = currentVisibleLine_;
				// Track z is time times velocity plus 8.5. For example, 2s at a velocity of 10
				// gives 28.5.
				noteData.position_ = nodeData.Time * GameManager.instance_.CharVelocity + 8.5f;
				visiblePosition_.Add(noteData);
				visibleOriginPosition_.Add(noteData);

				// Yields every 100 notes to spread the load across frames.
				if (iCnt % 100 == 0)
				{
					yield return null;
				}
			}

			itemParent_.transform.localPosition = Vector3.zero;
			for (int iCnt = 0; iCnt < itemParent_.transform.childCount; iCnt++)
			{
				itemParent_.transform.GetChild(iCnt).gameObject.SetActive(false);
			}
		}
		yield return null;
	}

	// 도로 배경 업데이트
	public void TerrainUpdate(Vector3 _cPos)
	{
		// Distance is counted 4 units behind the player.
		currentDistance_ = _cPos.z - 4.0f;

		for (int i = 0; i < loopRoadBack_.Length; i++)
		{
			// A road the player has fully passed is moved to the end of the chain. Removing index
			// 0 afterwards keeps the list size fixed, assuming the oldest block is first.
			if (loopRoadBack_[i].transform.localPosition.z + loopRoadBack_[i].ObjectDistance < _cPos.z)
			{
				float fOffset = loopRoadBack_[i].ResetRoadBlock();
				ObjectZAxis(loopRoadBack_[i].transform, blockTotalDistance_, false, (int)loopRoadBack_[i].RoadAttribute);
				blockTotalDistance_ += fOffset + betweenRoadSpace_;

				NOTEDATA noteData = new NOTEDATA();
				noteData.line_ = (int)loopRoadBack_[i].RoadAttribute;
				noteData.currentline_ = (int)(blockTotalDistance_ -
					(fOffset + betweenRoadSpace_));

				noteData.position_ = fOffset;
				blockDistanceList_.Add(noteData);

				if (loopRoadBack_[i].RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_ROAD)
				{
					RandomLine();
					loopRoadBack_[i].SchanzePositionChange(currentVisibleLine_);
				}
				blockDistanceList_.RemoveAt(0);
			}
		}

		for (int i = 0; i < loopBottomBack_.Length; i++)
		{
			// A bottom piece behind the player's 30-unit floor jumps ahead by 30 times the piece
			// count, which is 120.
			if (loopBottomBack_[i].transform.localPosition.z < (int)(_cPos.z / 30) * 30)
				ObjectZAxis(loopBottomBack_[i].transform, (30 * loopBottomBack_.Length), true, 0);
		}


		ObjectReassignment();

		randomBulletSystem.BulletSystemUpdate(_cPos);
	}


	/// <summary>
	/// 지정한 트랜스폼의 위치를 변경한다.
	/// </summary>
	/// <param name="_trans"></param>
	/// <param name="_value"></param>
	/// <param name="_accumulate"></param>
	/// <param name="_yAxisMove">0 = 무브, 1 = 배경</param>
	private void ObjectZAxis(Transform _trans, float _value, bool _accumulate = false, int _yAxisMove = 0)
	{
		Vector3 vec = _trans.localPosition;

		if (_accumulate)
			vec.z += _value;
		else
			vec.z = _value;

		if (_yAxisMove == 1)
			vec.y = -4.5f;

		_trans.localPosition = vec;
	}

	/// <summary>
	/// 오브젝트를 생성하고 지정한 Transform에 넣은 후 지정한 위치로 이동시킨다.
	/// </summary>
	/// <param name="_object"></param>
	/// <param name="_parent"></param>
	/// <param name="_pos"></param>
	/// <returns></returns>
	private GameObject CreatePositionObject(GameObject _object, Transform _parent, Vector3 _pos)
	{
		GameObject temp = GameObject.Instantiate(_object);
		temp.transform.parent = _parent;
		temp.transform.localPosition = _pos;
		return temp;
	}

	/// <summary>
	/// Terrain에서 사용할 아이템 오브젝트 생성용
	/// </summary>
	/// <param name="_eAttribute"></param>
	/// <param name="_pos"></param>
	private void initDicObject(TerrainObject.TerrainAttribute _eAttribute, Vector3 _pos)
	{
		List<TerrainObject> objList = dicObjectItem_[(int)_eAttribute];
		for (int i = 0; i < objList.Count; ++i)
		{
			var nonObj = objList[i];
			if (nonObj.IsUse == false)
			{
				nonObj.VisibleObject(_pos);
				return;
			}
		}

		// When the pool is exhausted it grows by one instead of failing.
		TerrainObject cObject = CreatePositionObject(itemObj_[(int)_eAttribute], itemParent_.transform, Vector3.zero).GetComponent<TerrainObject>();
		cObject.InitObject((int)_eAttribute);
		cObject.VisibleObject(_pos);
		objList.Add(cObject);
	}

	/// <summary>
	/// 지정한 거리만큼 오브젝트를 남겨두고 나머지는 비 활성화 시킨다.
	/// </summary>
	/// <param name="_eAttribute"></param>
	/// <param name="_distance"></param>
	private void disableDicObject(TerrainObject.TerrainAttribute _eAttribute, float _distance)
	{
		List<TerrainObject> objList = dicObjectItem_[(int)_eAttribute];
		for (int i = 0; i < objList.Count; ++i)
		{
			var nonObj = objList[i];
			if (nonObj.IsUse == false)
			{
				continue;
			}
			// An item 1.5 units behind the distance and never hit counts as missed. IsCrash makes
			// the combo reset happen only once per item.
			if (nonObj.transform.localPosition.z <
				(_distance - 1.5f) && nonObj.IsCrash == false)
			{
				GameUIManager.instance_.ComboCountReset();
				nonObj.IsCrash = true;
			}
			// Items 10 units behind are returned to the pool.
			if (nonObj.transform.localPosition.z < (_distance - 10.0f))
				nonObj.SpareReturnObject();
		}
	}

	/// <summary>
	/// 아이템 관리.
	/// </summary>
	private void UpdateItem()
	{
		// Only BOOSTITEM is passed, but notes with line_ 0 are placed as BOOSTITEM_2 inside
		// UpdateObjectList.
		UpdateObjectList(visiblePosition_, TerrainObject.TerrainAttribute.BOOSTITEM);

		disableDicObject(TerrainObject.TerrainAttribute.BOOSTITEM, currentDistance_);
		disableDicObject(TerrainObject.TerrainAttribute.BOOSTITEM_2, currentDistance_);
	}

	private void RandomLine()
	{
		// 32% 확률로 레인을 변경한다.
		int iRand = Random.Range(0, 100);
		// Values 68 to 99 give the 32 percent chance.
		if (iRand >= 68)
		{
			// 양 끝 레인에서는 가운데 레인으로 돌아온다.
			if (currentVisibleLine_ == -1 || currentVisibleLine_ == 1)
				currentVisibleLine_ += currentVisibleLine_ * -1;
			else
			{
				int iRandom = 1;
				// 50% 확률로 반대 방향으로 이동한다.
				if (Random.Range(0, 10) < 5)
					iRandom *= -1;

				currentVisibleLine_ += iRandom;
			}
		}
	}

	/// <summary>
	/// 현재 도로의 위치가 도로의 맥시멈에 도달했을 때 현재 라인값과 같은지 판단한다.
	/// </summary>
	/// <param name="_fVisiblePos"></param>
	/// <param name="_visibleLine"></param>
	/// <returns></returns>
	private bool ObjectLineFixed(float _fVisiblePos, int _visibleLine)
	{
		for (int i = 0; i < loopRoadBack_.Length; i++)
		{
			float position_ = loopRoadBack_[i].ObjectPosition + loopRoadBack_[i].ObjectDistance;

			// Matches notes in the last 9 units of a block, where the obstacle sits 2 units before
			// the end.
			if ((position_ - 9.0f) < _fVisiblePos && position_ > _fVisiblePos)
			{
				// With lanes -1, 0 and 1, equal absolute values plus a non-zero lane means the
				// same or the mirrored side lane. The -100 marker never matches.
				int line_ = Mathf.Abs(loopRoadBack_[i].SchanzeLine) - Mathf.Abs(_visibleLine);

				if (line_ == 0 && loopRoadBack_[i].SchanzeLine != 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 표시 거리 안에 들어온 노트 데이터로 아이템을 배치하고 목록에서 제거한다.
	/// </summary>
	/// <param name="_visibleList"></param>
	/// <param name="_eType"></param>
	private void UpdateObjectList(List<NOTEDATA> _visibleList, TerrainObject.TerrainAttribute _eType)
	{
		int iListCount = 0;
		for (int iCnt = 0; iCnt < _visibleList.Count; ++iCnt)
		{

			var iter = _visibleList[iCnt];
			float position_ = iter.position_ + GameManager.instance_.AddPlayDistance;
			// Assumes the list is sorted by position, so it stops at the first note more than 60
			// units ahead.
			if (position_ < (currentDistance_ + 60.0f))
			{
				int iYPosValue = TerrainObjectYAxis(position_);
				// A note that falls on no block, such as in a gap, is counted for removal and
				// never placed.
				if (iYPosValue == -1)
				{
					iListCount++;
					continue;
				}
				int iLinevalue = iter.currentline_;
				float fHeight = 0f;
				// A result of 1 is BOTTOM_ROAD, so the item is lowered and moved to the centre
				// lane near an obstacle.
				if (iYPosValue == 1)
				{
					fHeight = -4.5f;
					if (ObjectLineFixed(position_, iLinevalue))
					{
						iLinevalue = 0;
					}
				}

				if (iter.line_ == 0)
					initDicObject(TerrainObject.TerrainAttribute.BOOSTITEM_2,
						new Vector3(iLinevalue * 1.5500001f, fHeight, position_));
				else
					initDicObject(_eType, new Vector3(iLinevalue * 1.5500001f, fHeight, position_));

				iListCount++;
			}
			else
			{
				break;
			}
		}

		if (0 < iListCount)
			_visibleList.RemoveRange(0, iListCount);
	}

	/// <summary>
	/// 도로의 위치와 오브젝트의 위치를 더해 지정한 위치가 도로 조각에 있는지 판단한다.
	/// 그리고 반환값으로 도로의 라인값을 반환한다.
	/// </summary>
	/// <param name="_pos"></param>
	/// <returns></returns>
	private int TerrainObjectYAxis(float _pos)
	{
		for (int iCnt = 0; iCnt < blockDistanceList_.Count; ++iCnt)
		{
			var iter = blockDistanceList_[iCnt];
			// currentline_ holds the block's start z, offset by the manager's position.
			float BlockPosition = iter.currentline_ + transform.position.z;

			// Keeps a 3-unit margin at both ends of a block and returns its RoadAttribute as int.
			if (BlockPosition + 3.0f < _pos)
			{
				if (BlockPosition + iter.position_ - 3.0f > _pos)
				{
					return iter.line_;
				}
			}
		}
		// -1 means the position lies on no tracked block.
		return -1;
	}
	

	/// <summary>
	/// 노트 데이터용 구조체.
	/// </summary>
	private struct NOTEDATA
	{
		public int line_;
		public int currentline_;
		public float position_;
	};
	
	public void BackgroundBitAnimation()
	{
		for (int i = 0; i < loopBottomBack_.Length; i++)
		{
			loopBottomBack_[i].BitAnimation();
		}
	}
}
