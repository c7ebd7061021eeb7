using UnityEngine;

namespace Devildom
{
	public class Obtical : MapItemFather
	{
		//还能被撞几次
		public int obticalTimes = DataConst.Obtical_Attack_Times + 1;
		//箱子里的怪
		public Enemy enemy;
		//箱子里有炸弹
		public bool bomb;
		//箱子下放了钻石
		public bool coin;
		//各地板样式的箱子图片
		public Sprite[] sprites;

		public void SetFloorType(FloorType floorType)
		{
			GetComponent<SpriteRenderer>().sprite = sprites[(int)floorType];
		}

		//被玩家撞或被炸弹炸
		public void BeAttacked()
		{
			//已经碎了（同一帧又被撞或被炸）
			if (obticalTimes <= 0)
			{
				return;
			}
			obticalTimes--;
			AudioManager.Instance.PlayEffectMusic(AudioManager.WALL, 0f, 1f);
			if (obticalTimes > 0)
			{
				return;
			}
			MapManager map = MapManager.Instance;
			int x = (int)pos.x;
			int y = (int)pos.y;
			map.obticals[x, y] = false;
			map.enemyWall[x, y] = false;
			map.inititemlist.Remove(this);
			if (enemy != null)
			{
				//放出箱子里的怪，怪占着这个格子
				enemy.InTheBox(false);
				map.enemyWall[x, y] = true;
			}
			else if (bomb)
			{
				GameObject bombObject = Instantiate(Resources.Load<GameObject>("devildom/Prefabs/bomb"));
				bombObject.transform.SetParent(map.obticalstrans);
				bombObject.transform.position = new Vector2(x * DataConst.ONE_STEP, y * DataConst.ONE_STEP);
				bombObject.GetComponent<SpriteRenderer>().sortingOrder = 500 - y * 10 + 1;
				Bomb bombItem = bombObject.GetComponent<Bomb>();
				bombItem.SetBomb(pos);
				map.inititemlist.Add(bombItem);
				map.enemyWall[x, y] = true;
			}
			if (coin)
			{
				//钻石越常出现越少
				PlayerPrefs.SetFloat("devildom_diamend", PlayerPrefs.GetFloat("devildom_diamend", 1) + 0.1f);
			}
			Destroy(gameObject);
		}
	}
}
