/*
 * Keeps a pool of five bullet objects under this transform. Each time the character's z passes a
 * randomly drawn threshold, it fires the first bullet whose Fire flag is false, from one of three
 * lanes. InitCreateSystem must fill the pool first, and VisibleDistanceValueReset sets the first
 * threshold.
 */
using UnityEngine;
using System.Collections.Generic;

using Common;

public class RandomBulletSystem : MonoBehaviour {

	private const int maxBulletCount_ = 5;

	private List<BulletObj> bulletList_ = new List<BulletObj>();

	// 다음 발사 거리.
	private float visibleDistance_;

	public void InitCreateSystem()
	{
		for (int i = 0; i < maxBulletCount_; i++)
		{
			GameObject obj = new GameObject("Bullet" + i);
			obj.transform.parent = this.transform;
			Utils.InitTransform(obj.transform);
			BulletObj bullet = obj.AddComponent<BulletObj>();
			bullet.InitBullet();
			bulletList_.Add(bullet);
		}
	}

	public void VisibleDistanceValueReset()
	{
		visibleDistance_ = Random.Range(20f, 60f);
	}

	// 캐릭터가 다음 거리를 지나면 쉬고 있는 총알 하나를 임의의 레인에서 쏜다.
	public void BulletSystemUpdate(Vector3 _charPos)
	{
		if (_charPos.z < visibleDistance_) return;
		// The threshold moves 20 to 60 units ahead even when every bullet is busy, so that chance
		// to fire is skipped.
		visibleDistance_ = _charPos.z + Random.Range(20f, 60f);

		for (int i = 0; i < bulletList_.Count; i++)
		{
			if (bulletList_[i].Fire == false)
			{
				// Random.Range on ints excludes the upper bound, so it gives -1, 0 or 1, and x is
				// -1.55, 0 or 1.55.
				bulletList_[i].FireBullet(new Vector3(Random.Range(-1, 2) * 1.5500001f, _charPos.y, _charPos.z));
				return;
			}
		}
	}
}
