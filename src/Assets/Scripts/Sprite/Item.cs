using UnityEngine;

namespace Devildom
{
	public class Item : MapItemFather
	{
		public ItemType itemtype;
		//宝箱等级0~3
		public int ChestIndex;
		//武器宝箱等级0~3
		public int WeaponChestLevel;
		//血瓶编号，HPn为n-1
		public int hpIndex;
		//装备编号：武器 种类*10+等级（5、6种类的升级数在百位），防具81~84，图腾91~95
		public int itemIndex;
		public int weaponSpriteIndex;
		public int defenseLevel;
		public int attackRate;
		public int defenseRate;
		public bool isGung;
		//不受层数收益系数影响的金币
		public bool fullMoney;
		public string ChineseName;
		//宝箱随机数
		public int ChestRandom1, ChestRandom2;
		//神秘药水随机数
		public int RandomNum1, RandomNum2, RandomNum3;
		//装备图片：武器按种类，防具按等级，图腾按编号
		public Sprite[] weaponSprites1, weaponSprites2, weaponSprites3, weaponSprites4, weaponSprites5, weaponSprites6;
		public Sprite[] defenseSprites;
		public Sprite[] ringSprites;
		private bool rolled;
		private bool findTreasure;

		public void Init(Vector2 playerPos, bool findTreasure = false)
		{
			if (!rolled)
			{
				rolled = true;
				int low = 0;
				int high = 100;
				if (itemtype == ItemType.Chest)
				{
					int[] rate = GameManager.Instance.itemConfig.chestRate[ChestIndex];
					low = rate[0];
					high = rate[6];
				}
				ChestRandom1 = Random.Range(low + 1, high + 1);
				ChestRandom2 = Random.Range(low + 1, high + 1);
				RandomNum1 = Random.Range(0, 100);
				RandomNum2 = Random.Range(1, 101);
				RandomNum3 = Random.Range(0, 100);
				if (string.IsNullOrEmpty(ChineseName))
				{
					ChineseName = DefaultName();
				}
			}
			this.findTreasure = findTreasure;
			GetComponent<SpriteRenderer>().sortingOrder = 500 - (int)pos.y * 10;
			bool covered = MapManager.Instance.obticals[(int)pos.x, (int)pos.y];
			Refresh(!covered && Vector2.Distance(pos, playerPos) <= 6.9f + GameManager.Instance.torch + GameManager.Instance.sight);
		}

		public void Refresh(bool inSight)
		{
			GetComponent<SpriteRenderer>().enabled = inSight || findTreasure;
		}

		public void SetWeaponChestLevel(int level)
		{
			WeaponChestLevel = level;
		}

		public void SetItemIndex(int itemIndex, int weaponSpriteIndex, int defenseLevel)
		{
			this.itemIndex = itemIndex;
			this.weaponSpriteIndex = weaponSpriteIndex;
			this.defenseLevel = defenseLevel;
			ItemConfig config = GameManager.Instance.itemConfig;
			int kind = itemIndex % 100 / 10;
			if (kind >= 1 && kind <= 6)
			{
				itemtype = ItemType.WEAPON;
				int level = kind <= 4 ? itemIndex % 10 : itemIndex / 100;
				attackRate = WeaponBase(kind) + DataConst.Weapon_Increase * level;
				string[] names = config.weaponName[kind - 1];
				if (this.weaponSpriteIndex == 0)
				{
					this.weaponSpriteIndex = Random.Range(1, names.Length + 1);
				}
				ChineseName = names[this.weaponSpriteIndex - 1];
				isGung = (kind == 1 && (this.weaponSpriteIndex == 7 || this.weaponSpriteIndex == 8)) || (kind == 2 && this.weaponSpriteIndex == 5);
				SetSprite(WeaponSprites(kind), this.weaponSpriteIndex - 1);
			}
			else if (kind == 8)
			{
				itemtype = ItemType.DEFENSE;
				int tier = itemIndex % 10;
				defenseRate = DefenseBase(tier) + DataConst.Defense_Increase * defenseLevel;
				ChineseName = config.defenseName[tier - 1];
				SetSprite(defenseSprites, tier - 1);
			}
			else if (kind == 9)
			{
				itemtype = ItemType.RING;
				ChineseName = config.ringName[itemIndex % 10 - 1];
				SetSprite(ringSprites, itemIndex % 10 - 1);
			}
		}

		private int WeaponBase(int kind)
		{
			switch (kind)
			{
				case 1:
					return DataConst.Weapon_Base1;
				case 2:
					return DataConst.Weapon_Base2;
				case 3:
				case 4:
					return DataConst.Weapon_Base34;
				default:
					return DataConst.Weapon_Base56;
			}
		}

		private int DefenseBase(int tier)
		{
			switch (tier)
			{
				case 1:
					return DataConst.Defense_Base1;
				case 2:
					return DataConst.Defense_Base2;
				case 3:
					return DataConst.Defense_Base3;
				default:
					return DataConst.Defense_Base4;
			}
		}

		private Sprite[] WeaponSprites(int kind)
		{
			switch (kind)
			{
				case 1:
					return weaponSprites1;
				case 2:
					return weaponSprites2;
				case 3:
					return weaponSprites3;
				case 4:
					return weaponSprites4;
				case 5:
					return weaponSprites5;
				default:
					return weaponSprites6;
			}
		}

		private void SetSprite(Sprite[] sprites, int index)
		{
			GetComponent<SpriteRenderer>().sprite = sprites[Mathf.Clamp(index, 0, sprites.Length - 1)];
		}

		//非装备物品的显示名
		private string DefaultName()
		{
			switch (itemtype)
			{
				case ItemType.HP01:
				case ItemType.HP02:
				case ItemType.HP03:
				case ItemType.HP04:
				case ItemType.HP05:
				case ItemType.HP06:
					return GameManager.Instance.itemConfig.foodName[hpIndex];
				case ItemType.COIN01:
					return "小金币";
				case ItemType.COIN02:
					return "金币";
				case ItemType.COIN03:
					return "金条";
				case ItemType.DIOMEND01:
					return "小钻石";
				case ItemType.DIOMEND02:
					return "钻石";
				case ItemType.DIOMEND03:
					return "大钻石";
				case ItemType.TORCH01:
					return "小火把";
				case ItemType.TORCH02:
					return "大火把";
				case ItemType.Mystery:
					return "神秘药水";
				default:
					return "宝箱";
			}
		}
	}
}
