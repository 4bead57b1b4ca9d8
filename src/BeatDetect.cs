using UnityEngine;
using System.Collections.Generic;

namespace BeatDetect
{
	/// <summary>
	/// 스테이지 노트 데이터. Resources/NoteData/(음악 이름).
	/// </summary>
	public class StageNodeData : ScriptableObject
	{
		public List<NodeInfo> NodeInfos = new List<NodeInfo>();
	}

	// 노트 하나: 시간(초)과 비트 종류.
	[System.Serializable]
	public struct NodeInfo
	{
		public float Time;
		public int BeatType;
	}
}
