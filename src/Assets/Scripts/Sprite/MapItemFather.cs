using UnityEngine;

namespace Devildom
{
	public class MapItemFather : MonoBehaviour
	{
		//逻辑坐标（格子）
		public Vector2 pos;
		//地图物体类型（预制体数据）
		public MapType maptype;
	}
}
