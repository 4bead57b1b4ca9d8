using UnityEngine;

public class TerrainObject : MonoBehaviour {

	// 아이템 속성. TerrainManager.itemObj_ 순서.
	public enum TerrainAttribute { BOOSTITEM, BOOSTITEM_2 };

	// 배치되어 사용 중.
	private bool isUse_;

	// 획득했거나 놓친 것으로 처리됨.
	private bool isCrash_;

	public bool IsUse { get { return isUse_; } }

	public bool IsCrash { get { return isCrash_; } set { isCrash_ = value; } }

	public void InitObject(int _attribute)
	{
		SpareReturnObject();
	}

	// 지정한 위치에 표시한다.
	public void VisibleObject(Vector3 _pos)
	{
		transform.localPosition = _pos;
		isUse_ = true;
		isCrash_ = false;
		gameObject.SetActive(true);
	}

	// 숨기고 풀로 되돌린다.
	public void SpareReturnObject()
	{
		isUse_ = false;
		gameObject.SetActive(false);
	}

	private void OnTriggerEnter(Collider _other)
	{
		if (isCrash_ || _other.tag != "Player") return;
		isCrash_ = true;
		GameUIManager.instance_.ComboCountUp();
		// 노트를 맞히면 아래 배경이 비트에 맞춰 뛴다.
		TerrainManager.instance_.BackgroundBitAnimation();
		gameObject.SetActive(false);
	}
}
