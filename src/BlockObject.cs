/*
 * A block that VisibleBlock shows at a local position steps toward negative z on each BlockUpdate
 * call and ends the game when it touches the player.
 */
using UnityEngine;

public class BlockObject : MonoBehaviour {

	// 블럭의 스피드.
	private float blockSpeed_ = 0.3f;

	// 블럭 활성화.
	public void VisibleBlock( Vector3 _vec)
	{
		gameObject.SetActive(true);
		transform.localPosition = _vec;
	}

	// 블럭 업데이트.
	public void BlockUpdate()
	{
		var _vec = transform.localPosition;
		// The step is fixed per call and is not scaled by frame time.
		_vec.z -= blockSpeed_;
		transform.localPosition = _vec;
	}
	private void OnCollisionEnter(Collision collision) 
	{
		if (collision.collider.tag == "Player")
		{
			GameManager.instance_.CurrentState(GameManager.GAME_STATE.RESULT);
		}
	}
}
