namespace Devildom
{
	//朝向 [0:右，1左,2上,3下]
	public enum Direction
	{
		RIGHT = 0,
		LEFT = 1,
		UP = 2,
		DOWN = 3
	}

	//怪物智商：低智商随机走，高智商视野内追赶玩家
	public enum EnemyIQType
	{
		LowIQ,
		HighIQ
	}

	//怪物速度，数值与怪物配置enemySpeedType对应 0慢 1中 2快
	public enum EnemySpeedType
	{
		LowSpeed = 0,
		MiddleSpeed = 1,
		HighSpeed = 2
	}

	//传送门类型：None没有待处理的传送门，Tower主城进塔，Normal下一层
	public enum EntranceType
	{
		None,
		Tower,
		Normal
	}

	//飘字提示类型
	public enum NoticeType
	{
		Gold,
		Diamond,
		Damage,
		Heal,
		Daily,
		LevelUp,
		BuyInfo,
		Equipment,
		Exp
	}

	//物品类型，0为不可被boss掉落覆盖的种类
	public enum ItemType
	{
		Chest = 0,
		ChestWeapon,
		HP01,
		HP02,
		HP03,
		HP04,
		HP05,
		HP06,
		COIN01,
		COIN02,
		COIN03,
		DIOMEND01,
		DIOMEND02,
		DIOMEND03,
		TORCH01,
		TORCH02,
		RING,
		WEAPON,
		DEFENSE,
		Mystery
	}

	//地图物体类型，None为未设置（如怪物）
	public enum MapType
	{
		None = 0,
		Item,
		NPC,
		Obtical,
		Trap,
		Entrance,
		bomb
	}

	//主城npc类型
	public enum NpcType
	{
		GoldShop,
		DailyAward,
		Rank,
		Role,
		RMBShop,
		PetShop
	}

	//格子类型
	public enum WallType
	{
		None,
		OUT_Wall,
		FLOOR,
		FLOOR_TRAP
	}

	//地板样式，0~3为随机样式，None为主城
	public enum FloorType
	{
		None = -1,
		Style1 = 0,
		Style2 = 1,
		Style3 = 2,
		Style4 = 3
	}
}
