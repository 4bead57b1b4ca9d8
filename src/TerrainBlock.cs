using UnityEngine;

public class TerrainBlock : MonoBehaviour {

	// 터레인 조각.
	[SerializeField]
	private Transform[] sizeBlock_;		

	// 장애물 노드.
	[SerializeField]
	private GameObject schanze_;		

	// 도로의 속성.
	public enum ROAD_ATTRIBUTE { UPPER_ROAD, BOTTOM_ROAD, BOTTOM_BACKGROUND };

	// 도로 속성.
	[SerializeField]
	private ROAD_ATTRIBUTE eRoadAttribute_;

	// 장애물 레인. 디폴트는 -100
	private int schanzeLine_ = -100;					 

	// 도로 길이.
	private float objectDistance_;

	// 장애물 객체.
	private GameObject schanzeObj_;		

	[SerializeField]
	private Animator bitRightAnimator_;

	[SerializeField]
	private Animator bitLeftAnimator_;

	/// <summary>
	/// 현재 도로의 위치.
	/// </summary>
	public float ObjectPosition
	{
		get
		{
			return transform.position.z;
		}
	}

	/// <summary>
	/// 도로 길이.
	/// </summary>
	public float ObjectDistance
	{
		get
		{
			return objectDistance_;
		}
	}

	/// <summary>
	/// 도로 속성.
	/// </summary>
	public ROAD_ATTRIBUTE RoadAttribute
	{
		get
		{
			return eRoadAttribute_;
		}
	}

	/// <summary>
	/// 장애물 레인.
	/// </summary>
	public int SchanzeLine
	{
		get
		{
			return schanzeLine_;
		}
	}

	/// <summary>
	/// 도로의 길이와 장애물 노드의 위치를 초기화시킨다.
	/// </summary>
	public float ResetRoadBlock()
	{
		// The integer Random.Range excludes its maximum, so the length factor is 10 to 20.
		int iRandomValue = Random.Range(10, 21);
		sizeBlock_[0].transform.localScale = new Vector3(sizeBlock_[0].transform.localScale.x, sizeBlock_[0].transform.localScale.y, iRandomValue);
		sizeBlock_[1].transform.localPosition = new Vector3(sizeBlock_[1].transform.localPosition.x, sizeBlock_[1].transform.localPosition.y, iRandomValue * 10 + 1);
		// Worked example: a factor of 15 gives a scale of 15, the end piece at z 151, a distance
		// of 152 and the obstacle at z 150.
		objectDistance_ = 2 + (iRandomValue * 10);
		// -100 marks a block with no obstacle lane. Only bottom roads get a real lane, through
		// SchanzePositionChange.
		schanzeLine_ = -100;

		// 아래쪽 도로인 경우만.
		if (eRoadAttribute_ == ROAD_ATTRIBUTE.BOTTOM_ROAD)
		{
			// 장애물 노드가 생성되지 않았다면 생성한다.
			if (schanzeObj_ == null)
				schanzeObj_ = GameObject.Instantiate(schanze_, transform);
			// 장애물 노드의 로컬 위치값을 설정한다.
			schanzeObj_.transform.localPosition = new Vector3(0f, 0f, (iRandomValue * 10));
		}
		return objectDistance_;
	}

	/// <summary>
	/// 장애물 노드의 로컬 위치를 변경한다.
	/// </summary>
	public void SchanzePositionChange(int _line)
	{
		schanzeLine_ = _line;
		// schanzeObj_ exists only after ResetRoadBlock has run on a bottom road. Lanes -1, 0 and 1
		// map to x of -1.55, 0 and 1.55.
		schanzeObj_.transform.localPosition = new Vector3(schanzeLine_ * 1.5500001f, schanzeObj_.transform.localPosition.y, schanzeObj_.transform.localPosition.z);
	}
	
/// <summary>
/// 비트 애니메이션을 재생한다.
/// </summary>
	public void BitAnimation()
	{
		bitRightAnimator_.SetTrigger("Bit1");
		bitLeftAnimator_.SetTrigger("Bit1");
	}

}
