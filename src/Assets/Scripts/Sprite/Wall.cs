using UnityEngine;

namespace Devildom
{
	public class Wall : MonoBehaviour
	{
		public WallType wallType;
		//各地板样式的墙和地板图片
		public Sprite[] wallSprites;
		public Sprite[] floorSprites;

		public void Refresh(WallType wallType, FloorType floorType, int row, bool block, int col)
		{
			this.wallType = wallType;
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
			//主城和空格子不画
			if (wallType == WallType.None || floorType == FloorType.None)
			{
				spriteRenderer.enabled = false;
				return;
			}
			Sprite[] sprites = wallType == WallType.OUT_Wall ? wallSprites : floorSprites;
			spriteRenderer.sprite = sprites[(int)floorType];
			spriteRenderer.sortingOrder = wallType == WallType.OUT_Wall ? 500 - row * 10 : 0;
			spriteRenderer.enabled = true;
		}
	}
}
