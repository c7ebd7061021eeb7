using UnityEngine;

namespace Devildom
{
	public class Npc : MapItemFather
	{
		public NpcType npcType;
		//角色编号（角色npc）
		public int roleIndex;

		public void SetNpcType(NpcType npcType)
		{
			this.npcType = npcType;
		}

		//把npc画在格子上，不修改pos
		public void Move(Vector2 cell)
		{
			transform.position = new Vector3(cell.x * DataConst.ONE_STEP, cell.y * DataConst.ONE_STEP - DataConst.TUNING_BY_PIVOT);
			GetComponent<SpriteRenderer>().sortingOrder = 500 - (int)cell.y * 10 + 5;
		}
	}
}
