/*
 * Builds and runs the tile grid the player walks on, both in the castle hub and on the random
 * tower floors, and turns arrow input into one-cell steps. Awake finds scene objects, loads every
 * prefab from Resources and creates one Wall per cell a single time. LoadMainMap and LoadLevel
 * reuse those walls after ClearMap resets the shared grids (flag, obticals, enemyWall, itemlist,
 * mapBlock) and inititemlist, the list of objects the player can bump into. LoadLevel builds four
 * rooms around a cross of corridors at column 16 and row 11, then scatters chests, items,
 * obstacles with hidden contents, traps, mystery items and monsters onto cells whose flag is still
 * 0. FixedUpdate polls input; CanMove vets the target cell and stores any trap, item or entrance
 * found there in fields, which RefreshByPlayer later consumes and clears. ShowDes and AdjustDes
 * fill and place the nine labels around the player, while ThrowItem, DieThrow and BossDieThrow
 * drop loot onto the grid during play.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Devildom
{
	/// <summary>
	/// Single scene instance, reachable through the static Instance field set in Awake. Grid arrays
	/// are indexed [x, y], with x a column below DataConst.COLS and y a row below DataConst.ROWS. A
	/// cell's world position is its index times DataConst.ONE_STEP, and y grows upward, so
	/// Direction.UP adds 1 to y.
	/// </summary>
	public class MapManager : MonoBehaviour
    {
		//地图样式数组[编号*地图样式](地图随机样式编号分配，1~9)  [坐标系]  [朝向:0:右，1左,2上,3下]
		public Wall[,] Walls = new Wall[DataConst.COLS, DataConst.ROWS];
        [Header("测试炸弹能否炸掉资源")]
        public bool ceshi=false;
        //判断某坐标是否为障碍，用于坐标系对应
        public bool[,] enemyWall = new bool[DataConst.COLS, DataConst.ROWS];
        /// <summary>
        /// Marks cells that hold an unbroken Obtical block. ShowDes skips any list entry standing
        /// on a true cell, so a coin or item placed under an obstacle stays unlabelled until
        /// CanMove clears the flag. enemyWall, just above, is a separate grid handed to Enemy.Init.
        /// It is set for room walls, obstacles, corridor cells and cells taken by enemies.
        /// </summary>
        public bool[,] obticals = new bool[DataConst.COLS, DataConst.ROWS];
        //碰撞参数量[现在在哪层楼]
        [Header("以上为测试内容")]
        public int mapIndex = 0;
		//1表示是墙，但不随机生成npc带火把，2生成随机npc带火把，3生成资源和障碍物，4生成杂兵，5周围放怪，6传送门，7初始位置，8陷阱,9初始化宝箱，10物品,11黑暗区域,12两格墙
		//				13武器宝箱14食物宝箱15.16衣服神装石头宝箱宝箱17武器宝箱没出现武器出现食物24神秘21太晚了20
		public int[,] flag = new int[DataConst.COLS, DataConst.ROWS];
        //小地图里的地图对象
        public Obtical[,] mapBlock = new Obtical[DataConst.COLS, DataConst.ROWS];
		//组件承载对象
		private Canvas canvas;
		//地图配置对象
		private MapConfig mapConfig;
		//地图对象
		private Map map;
		//控制自身的对象
		public static MapManager Instance;
        //猫猫对话协程
        public Coroutine maomaoTalkCor;
        //当前地板样式
        private FloorType floorType = FloorType.None;
        //敌人列表
        public System.Collections.Generic.List<Enemy> enemyList = new System.Collections.Generic.List<Enemy>();
        //物品描述位置
        private Vector3[] desPos = new Vector3[9];

		//地图预制条
		private GameObject wallPrefab;
		private GameObject obticalPrefab;
		private GameObject trapPrefab;
        private GameObject mysteryPrefab;
		//怪物预制条,0是蝙蝠，1是丘丘，2是雪怪，3是是熔岩小怪，4是花朵
		private GameObject[] monsterPrefabs = new GameObject[DataConst.Monster_Num];
        //super怪
        private GameObject monsterSuper;
		//传送门预制条
		private GameObject entrancePrefab;
        /// <summary>
        /// When true, LoadLevel leaves the darkness mask inactive, so the whole floor stays
        /// visible. LoadMainMap turns the mask off regardless of this flag.
        /// </summary>
        public bool ShiYeQuanKai = false;
		//boss预制条，总共4种，分别对应最后4个50变成的boss
		private GameObject[] bossPrefabs = new GameObject[DataConst.Boss_Num];
		//道具预制条，1是铜钱，2-3是加血少量，4加血中量，5-6加血大量，7是金条，8是一般钻石，9是大钻石，10是火把
		private GameObject coin00Prefab;
        /// <summary>
        /// Three coin and three diamond prefabs, loaded from coin_0..coin_2 and
        /// diamond_0..diamond_2. ThrowItem picks them by its single-digit codes: for example, code
        /// 1 gives coin_2, 4 gives coin_1 and 9 gives coin_0.
        /// </summary>
        private GameObject coin01Prefab;
        private GameObject coin02Prefab;
        private GameObject diamond00Prefab;
        private GameObject diamond01Prefab;
        private GameObject diamond02Prefab;
        /// <summary>
        /// torch_0 and torch_1. Random floor items give at most one torch per floor. ThrowItem code
        /// 71 gives torch_0, and any other code in the seventies gives torch_1.
        /// </summary>
        private GameObject torch00Prefab;
        private GameObject torch01Prefab;
		/// <summary>
		/// Equipment prefabs that ThrowItem configures through Item.SetItemIndex, passing
		/// weaponSpriteIndex for weapons and defenseLevel for armour.
		/// </summary>
		private GameObject weaponPrefab;
        private GameObject ringPrefab;
        private GameObject defensePrefab;
		//血物预制条
		private GameObject[] hpPrefabs = new GameObject[DataConst.Hp_Num];
        //宝箱预制条0一级，1二级，2三级，3四级
        private GameObject[] chestPrefabs = new GameObject[DataConst.Chest_Num];
        /// <summary>
        /// Test switch. When true, LoadLevel fills a block of the floor with chests of tier
        /// ChestLevel (an index into chestPrefabs) and skips both the starting weapon chest and the
        /// random room chests.
        /// </summary>
        public bool CeShiBaoXiang=false;
        /// <summary>
        /// Chest placed one cell right of the spawn on the first floor of each run. Its level is
        /// chosen from the current character index in LoadLevel.
        /// </summary>
        private GameObject weaponChestPrefab;
        public int ChestLevel = 0;
        //玩家
        public Player player;
		//玩家走了几步
		public int playerStep = 0;
		//计时器，暂停用
		public float timer = 0;

		//临时文件
		private int tempX, tempY;
		/// <summary>
		/// Scratch values shared by LoadLevel, DieThrow and the placement loops. tempRandom holds
		/// the room slot during the room switch and is then reused for chest tiers and item rolls,
		/// so each value must be read before the next step overwrites it.
		/// </summary>
		private int tempRandom,tempRandom2;
		/// <summary>
		/// The most recently instantiated object. ThrowItem and both CreateEntrance methods also
		/// write it, so it is only meaningful right after the Instantiate that set it.
		/// </summary>
		private GameObject temp;
        //标记是否是入口传送门
        public EntranceType entranceType;
        //物品
        private Item item;
        //陷阱
        private Trap tempTrap;
        //屏幕遮罩
        public GameObject mask;
        //物品描述
        public Text[] itemDes;
		//物品描述的颜色
		private string ColorRed = "<color=#FF0000>";
		/// <summary>
		/// Rich-text colour prefix used for gains in item labels. ColorRed marks losses, and every
		/// use is closed with &lt;/color&gt;.
		/// </summary>
		public string ColorGreen = "<color=#7FFF00>";
        /// <summary>
        /// Boss and special-enemy name panels, found under the canvas in Awake. Both LoadMainMap
        /// and LoadLevel hide them when a map starts.
        /// </summary>
        private GameObject bossName;
        private GameObject specialName;
        //实例化出来的所有物体
        public MapItemFather[,] itemlist = new MapItemFather[DataConst.COLS, DataConst.ROWS];
        //坐标系
        public System.Collections.Generic.List<MapItemFather> inititemlist = new System.Collections.Generic.List<MapItemFather>();
        //boss音乐标记
        public bool bgm2Flagboss = false;
        //特殊敌人音乐标记
        public bool bgm2FlagSpecial = false;
        //怪父节点
        public Transform obticalstrans;
        //陷阱父节点
        private Transform trapstrans;
        //怪父节点
        private Transform enemystrans;
        //物品父节点
        public Transform itemstrans;

        /***************************************主城地图变量***************************/
        //珍海城堡
        public Transform mainCity;
        //角色数组
        public Npc[] roles;
        //商店老板
        public Npc goldShop;
        //排行老板
        public Npc rank;
        //每日领金币
        public Npc dailyAward;        
        //层数界面
        public GameObject MapLevel;
        //是否是刚进游戏
        private bool first=false;
        //上次死亡层数
        public int dieLevel;
        //当前boss
        public Enemy boss=null;       
        //当前特殊敌人
        public Enemy special = null;
        //甩炸弹参数
        public int dieThrowX;
        /// <summary>
        /// Centre of the 9x9 block DieThrow scatters loot into. DieThrow takes it from the player's
        /// target cell and then pulls it inside the current room.
        /// </summary>
        public int dieThrowY;
        /************************************主城地图结束*******************************/
        
        /****************************************老板对话************************/
        public GameObject dailyTalk;
        /// <summary>
        /// Speech bubbles for the hub NPCs. Awake looks them up by name and Start hides them all.
        /// After that they are toggled by CanMove when the player steps toward certain cells, by
        /// the Invoke-driven Show/Hide pairs and by the ShowMaoMaoTalk coroutine.
        /// </summary>
        public GameObject goldTalk;
        public GameObject rmbTalk;
        public GameObject maomaoTalk;
        public GameObject tuziTalk;
        /// <summary>
        /// Fractional counter for special-enemy spawns. It carries over across the floors of one
        /// run and is reset to 0 when the player enters the tower.
        /// </summary>
        private float superIndex = 0;
        /// <summary>
        /// Turns left on a blindness effect. CanSee lowers it by one per turn and restores sight
        /// when it reaches 0.
        /// </summary>
        public int cantSeeIndex = 0;
        /// <summary>
        /// Floor on which the current run started. LoadLevel raises the stored difficulty only when
        /// the floor is more than 5 past this value.
        /// </summary>
        public int levelThisTime = 0;
        /// <summary>
        /// Raised by LoadLevel on level 4 while the one-use power is still available and its guide
        /// flag is 0. SetPauseFalse shows the power notice whenever it runs while this stays true.
        /// </summary>
        public bool superGuide = false;
        #region 地图通用变量
        /// <summary>
        /// Room bounds of the current floor, in cells. roomWidth1/roomHeight1 are the left and
        /// bottom floor edges of the lower-left room; roomWidth2/roomHeight2 the right and bottom
        /// of the lower-right; roomWidth3/roomHeight3 the right and top of the upper-right;
        /// roomWidth4/roomHeight4 the left and top of the upper-left. Defaults of 0, 32 and 22 mean
        /// that room is not built yet. Column 16 and row 11 between the rooms are the corridors.
        /// </summary>
        private int roomWidth1 = 0, roomWidth2 = 32, roomWidth3 = 32, roomWidth4 = 0, roomHeight1 = 0, roomHeight2 = 0, roomHeight3 = 22, roomHeight4 = 22;//标记地图边界
        /// <summary>
        /// Records which of the four room slots LoadLevel has already built on this floor, so each
        /// slot is used exactly once.
        /// </summary>
        private bool[] flagMap = new bool[4];//标记已产生的地图
        #endregion
  
	     /// <summary>
	     /// Runs after every Awake. Shows either the Done or the NotDone daily-reward marker,
	     /// depending on whether the stored claim date is today. It then hides all five talk
	     /// bubbles, so they only appear when something triggers them.
	     /// </summary>
	     void Start()
         {
             GameManager.Instance.done = GameObject.Find("Done");
             GameManager.Instance.notDone = GameObject.Find("NotDone"); 
             // Dates are stored as year * 1000 + day of year. For example, day 45 of year Y is
             // stored as Y*1000 + 45, so a claim made on any other day no longer matches.
             if (PlayerPrefs.GetInt("devildom_Date") != DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear)            
             {
                 GameManager.Instance.done.SetActive(false);
             }
             else
                 GameManager.Instance.notDone.SetActive(false);
             maomaoTalk.SetActive(false);
             dailyTalk.SetActive(false);
             goldTalk.SetActive(false);
             rmbTalk.SetActive(false);
             tuziTalk.SetActive(false);

         }

	     /// <summary>
	     /// Finds every scene object and UI element this class drives by name, loads all prefabs
	     /// and builds the wall grid. It must finish before LoadMainMap or LoadLevel runs.
	     /// </summary>
	     void Awake()
         {
             // If another instance has already registered, this GameObject is destroyed. Destroy
             // takes effect at the end of the frame, so the lines below still run for it.
             if (Instance != null)
             {
                Destroy(gameObject);
             }
             Instance = this;
             bossName = GameObject.Find("Canvas").transform.FindChild("ItemDes/BossName").gameObject;
             specialName = GameObject.Find("Canvas").transform.FindChild("ItemDes/SpecialName").gameObject;
             canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
             dailyTalk = GameObject.Find("DailyTalk");
             goldTalk = GameObject.Find("GoldTalk");
             rmbTalk = GameObject.Find("RmbTalk");
             maomaoTalk = GameObject.Find("MaoMaoTalk");
             tuziTalk = GameObject.Find("Tuzi");
             // Picks the cat's hint text from the stored guide stage, 0 to 3. Stage 0 points to
             // the portal and stage 1 to the upgrade merchant. Stage 2 points to the pet machine
             // once the stored level is 12 or more, and otherwise back to upgrading. Any other
             // stage keeps the text set in the scene.
             switch (PlayerPrefs.GetInt("devildom_guide",0))
             {
                 case 0:
                     maomaoTalk.GetComponentInChildren<Text>().text = "进入传送门开始冒险！喵~";
                     break;
                 case 1:
                     maomaoTalk.GetComponentInChildren<Text>().text = "和<color=#77FF77FF>强化商人</color>对话升级人物属性！喵~";
                     break;
                 case 2:
                     if (PlayerPrefs.GetInt("devildom_level") >= 12)
                         maomaoTalk.GetComponentInChildren<Text>().text = "进入<color=#FFBE58FF>宠物机</color>购买宠物提示能力！喵~";
                     else
                         maomaoTalk.GetComponentInChildren<Text>().text = "有金币记得去<color=#77FF77FF>强化商人</color>那里强化哦！喵~";
                     break;
                 case 3:

                     maomaoTalk.GetComponentInChildren<Text>().text = "有金币记得去<color=#77FF77FF>强化商人</color>那里强化哦！喵~";
                     break;
             }
             MapLevel = GameObject.Find("MapLevel");
             MapLevel.SetActive(false);
             // Nine labels, Text0..Text8, one per cell of the 3x3 block around the player. ShowDes
             // and ThrowItem index them with (player.x - x + 1) * 3 + (player.y - y + 1), the same
             // index used for desPos.
             itemDes = new Text[9];
             for (int i = 0; i < 9; i++)
             {
                 itemDes[i] = GameObject.Find("ItemDes").transform.FindChild("Text" + i).GetComponent<Text>();
             }

             player = GameObject.Find("Player").GetComponent<Player>();

             // 主场景
             mainCity = GameObject.Find("MainCity").transform;
             // Role NPCs, in the order GetComponentsInChildren returns them; LoadMainMap positions
             // them by that index. Characters the player owns, stored as devildom_characterHave<i>
             // = 1, get their sprite tinted white.
             roles = mainCity.FindChild("Role").GetComponentsInChildren<Npc>();
             for (int i = 0; i < DataConst.CharacterNum;i++)
                 if (PlayerPrefs.GetInt("devildom_characterHave" + i,0) == 1)
                     roles[i].GetComponent<SpriteRenderer>().color = Color.white;
             goldShop = mainCity.Find("goldShop").GetComponent<Npc>();
             rank = mainCity.Find("rank").GetComponent<Npc>();
             dailyAward = mainCity.Find("dailyAward").GetComponent<Npc>();

             // Prefabs come from Resources paths under devildom/Prefabs. A missing asset makes
             // Resources.Load return null, and the later Instantiate of it throws.
             wallPrefab = Resources.Load<GameObject>("devildom/Prefabs/wall");
             obticalPrefab = Resources.Load<GameObject>("devildom/Prefabs/obtical");
             trapPrefab = Resources.Load<GameObject>("devildom/Prefabs/trap");
             mysteryPrefab = Resources.Load<GameObject>("devildom/Prefabs/mystery");
            entrancePrefab= Resources.Load<GameObject>("devildom/Prefabs/entrance");
            for (int i = 0; i < monsterPrefabs.Length; i++)
                 monsterPrefabs[i] = Resources.Load<GameObject>("devildom/Prefabs/enemy/monster" + i);
             // Boss files are numbered from 1, so slot i loads boss<i+1>; monster files above are
             // numbered from 0.
             for (int i = 0; i < bossPrefabs.Length; i++)
                bossPrefabs[i] = Resources.Load<GameObject>("devildom/Prefabs/boss/boss" + (i+1));
             monsterSuper = Resources.Load<GameObject>("devildom/Prefabs/enemy/monsterSuper");
             coin00Prefab = Resources.Load<GameObject>("devildom/Prefabs/item/coin_0");
             coin01Prefab = Resources.Load<GameObject>("devildom/Prefabs/item/coin_1");
             coin02Prefab = Resources.Load<GameObject>("devildom/Prefabs/item/coin_2");
             diamond00Prefab = Resources.Load<GameObject>("devildom/Prefabs/item/diamond_0");
             diamond01Prefab = Resources.Load<GameObject>("devildom/Prefabs/item/diamond_1");
             diamond02Prefab = Resources.Load<GameObject>("devildom/Prefabs/item/diamond_2");
             torch00Prefab = Resources.Load<GameObject>("devildom/Prefabs/item/torch_0");
             torch01Prefab = Resources.Load<GameObject>("devildom/Prefabs/item/torch_1");
             weaponChestPrefab = Resources.Load<GameObject>("devildom/Prefabs/item/weaponChest");
             for (int i = 0; i < DataConst.Hp_Num; i++)
                 hpPrefabs[i] = Resources.Load<GameObject>("devildom/Prefabs/item/hp_" + i);
             for (int i = 0; i < chestPrefabs.Length; i++)
                 chestPrefabs[i] = Resources.Load<GameObject>("devildom/Prefabs/item/chest_0" + (i + 1));
             weaponPrefab = Resources.Load<GameObject>("devildom/Prefabs/item/equipment/weapon");
             ringPrefab = Resources.Load <GameObject>("devildom/Prefabs/item/equipment/ring");
             defensePrefab = Resources.Load<GameObject>("devildom/Prefabs/item/equipment/defense");
             trapstrans = GameObject.Find("Trap").transform;
             obticalstrans = GameObject.Find("Obtical").transform;
             enemystrans = GameObject.Find("Enemy").transform;
             itemstrans = GameObject.Find("Item").transform;
             entranceType = EntranceType.None;
             // Creates every Wall once, one per cell, as children of this object at ONE_STEP
             // spacing. Later maps never instantiate walls again: they call Refresh on these, and
             // ClearMap resets them to WallType.None.
             for (int i = 0; i < DataConst.ROWS; i++)
             {
                 for (int j = 0; j < DataConst.COLS; j++)
                 {
                     temp = Instantiate(wallPrefab);
                     temp.transform.SetParent(transform);
                     temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * j, DataConst.ONE_STEP * i);
                     Walls[j, i] = temp.GetComponent<Wall>();
                 }
             }
             // Room shapes come from the MapJson text asset, read with LitJson into MapConfig.
             // GetMapConfig later picks one of its roomNx/roomNy pairs.
             TextAsset textAsset= Resources.Load<TextAsset>("devildom/Json/MapJson");
             mapConfig = JsonMapper.ToObject<MapConfig>(textAsset.text);
         }
        private bool upBtn=false;
        private bool downBtn = false;
        private bool leftBtn = false;
        private bool rightBtn = false;
        /// <summary>
        /// On-screen button handlers. Each press sets a flag that FixedUpdate treats like the
        /// matching arrow key held down, and the matching ...Over handler clears it on release. A
        /// held button therefore keeps stepping every 0.3 s, just like a held key.
        /// </summary>
        public void Up()
        {
            upBtn = true;
        }
        public void Down()
        {
            downBtn = true;
        }
        public void Left()
        {
            leftBtn = true;
        }
        public void Right()
        {
            rightBtn = true;
        }
        public void UpOver()
        {
            upBtn = false;
        }
        public void DownOver()
        {
            downBtn = false;
        }
        public void LeftOver()
        {
            leftBtn = false;
        }
        public void RightOver()
        {
            rightBtn = false;
        }
        //判断是否可移动
        private bool CanMove(Vector2 pos, Direction dir)
        {

            // Checks the cell one step from pos in dir and also reacts to what is there: it may
            // toggle hub speech bubbles, hit an obstacle, open a chest, talk to an NPC, or store
            // an item, trap or entrance for RefreshByPlayer. It returns true only when the player
            // should actually walk. This first test hides the cat bubble on every attempt except
            // in guide stages 0 and 1, or stage 2 once the stored level reaches petGuideLevel.
            // That is the same condition under which LoadMainMap starts the cat cycle.
            if ((PlayerPrefs.GetInt("devildom_guide", 0) == 0) || (PlayerPrefs.GetInt("devildom_guide", 0) == 1) || (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= GameManager.Instance.petGuideLevel))
            { }
            else
            {
                maomaoTalk.SetActive(false);
            }
            // The rabbit bubble is hidden first, so it only stays on while the step targets one of
            // the hub cells checked below.
            tuziTalk.SetActive(false);
            Vector2 temppos = pos;
            switch (dir)
            {
                case Direction.UP:
                    temppos = new Vector2(temppos.x, temppos.y + 1);
                    break;
                case Direction.DOWN:
                    temppos = new Vector2(temppos.x, temppos.y - 1);
                    break;
                case Direction.LEFT:
                    temppos = new Vector2(temppos.x - 1, temppos.y);
                    break;
                case Direction.RIGHT:
                    temppos = new Vector2(temppos.x + 1, temppos.y);
                    break;
            }
            // In the hub, stepping toward (6..8, 9) or (6..7, 10) shows the rabbit bubble.
            if (GameManager.Instance.mainCityUI.activeSelf)
            {

                if (temppos == new Vector2(6, 9) || temppos == new Vector2(7, 9) || temppos == new Vector2(8, 9) || temppos == new Vector2(6, 10) || temppos == new Vector2(7, 10))
                    tuziTalk.SetActive(true);
            }
            // Seven hub cells in columns 17..19, rows 9..11, show the cat bubble. It stays on
            // until a later attempt hides it under the guide rule above or the cat coroutine turns
            // it off.
            if (GameManager.Instance.mainCityUI.activeSelf)
            {
                               if (temppos == new Vector2(17, 10) || temppos == new Vector2(17, 9) || temppos == new Vector2(17, 11) || temppos == new Vector2(18, 10) || temppos == new Vector2(18, 9) || temppos == new Vector2(19, 9)||temppos == new Vector2(19, 10))
                               { 
                                  maomaoTalk.SetActive(true);
                               }
            }
            // The five cells formed by the daily-award NPC's cell (3,4) and its four neighbours.
            bool nearDailyAward = false;                                                   
            if (temppos == new Vector2(2, 4) || temppos == new Vector2(4, 4) || temppos == new Vector2(3, 3) || temppos == new Vector2(3, 5) || temppos == new Vector2(3, 4))
            {
                nearDailyAward = true;
            }       
            // CanMove only steers this bubble once today's reward is claimed (stored date equals
            // today's code) and outside itempay mode. Before the claim, the Show/HideDailyTalk
            // Invoke cycle started by LoadMainMap drives it.
            if (PlayerPrefs.GetInt("devildom_Date") == DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear  && GameManager.Instance.itempay==false)
            {
                if (nearDailyAward && GameManager.Instance.mainCityUI.activeSelf)
                {
                    dailyTalk.SetActive(true);
                }
                else
                    dailyTalk.SetActive(false);
            }
            // Walls block the step, and nothing behind them is inspected.
            if (Walls[(int)temppos.x, (int)temppos.y].wallType == WallType.OUT_Wall)
                return false;
            // Stays false until the scan below meets an entrance on the target. After that, traps
            // on the same cell are no longer recorded.
            bool onEntrance = false;
			// Scans from the end of the list. Contents hidden in an obstacle are added to
			// inititemlist before the obstacle itself, so the obstacle has the higher index and is
			// met first; a bump therefore hits the block instead of picking up what is inside. A
			// match is an active object on the target, or the Rank NPC when the target is its cell
			// or one cell to either side, which gives that NPC a three-cell footprint.
			for (int i = inititemlist.Count-1; i >=0; i--)
			{
                if ((inititemlist[i] != null && inititemlist[i].gameObject.activeSelf && inititemlist[i].pos == temppos) || (inititemlist[i].maptype==MapType.NPC&& (inititemlist[i] as Npc).npcType==NpcType.Rank&&(inititemlist [i].pos == temppos|| inititemlist[i].pos == temppos+Vector2.left ||inititemlist[i].pos == temppos+Vector2.right)))
				{
                    // An object of type bomb on the target blocks the step and has no other
                    // effect.
                    if (inititemlist[i].maptype==MapType.bomb)
                    {
                        return false;
                    }
                    else if (inititemlist[i].maptype == MapType.Obtical)
                    {

                        // Bumping an obstacle spends a turn without moving. timer is set to 0.3 to
                        // delay the next input, every enemy moves, and the blindness countdown
                        // advances.
                        timer = 0.3f;
                        EnemyMove();
                        CanSee();
                        // When obticalTimes is 1, obticals is cleared for this cell before ShowDes
                        // runs, so anything placed under the block gets labelled from now on.
                        if ((inititemlist[i] as Obtical).obticalTimes ==1)
                        {
                            obticals[(int)inititemlist[i].pos.x, (int)inititemlist[i].pos.y] = false;
                            ShowDes();
                        }
                        // FindWar runs 0.29 s later, 0.01 s before the 0.3 s turn timer expires,
                        // so the adjacency check happens before the next step can be taken.
                        Invoke("FindWar", 0.29f);
                        (inititemlist[i] as Obtical).BeAttacked();
                        return false;
                    }

					// Chests are handled immediately below. Any other item is only stored in item
					// and is eaten by RefreshByPlayer once the player has walked onto it.
					if (inititemlist[i].maptype == MapType.Item)
                    {
                        // Chests, including the weapon chest, are opened from the neighbouring
                        // cell. The turn passes, GameManager.EatItem receives the chest, and the
                        // chest is removed from the list and destroyed; the player does not move.
                        // Removing index i during the scan is harmless because the method returns
                        // at once.
                        if ((inititemlist[i] as Item).itemtype == ItemType.Chest||(inititemlist[i] as Item).itemtype==ItemType.ChestWeapon)
                        {
                            Invoke("FindWar", 0.3f - 0.01f);
                            EnemyMove();
                            CanSee();
                            timer = 0.3f;
                            GameManager.Instance.EatItem(inititemlist[i] as Item,(inititemlist[i] as Item).pos);
                            temp = inititemlist[i].gameObject;
                            inititemlist.Remove(inititemlist[i]);
                            Destroy(temp);
                            AudioManager.Instance.PlayEffectMusic("trest", 0, 1);
                            return false;
                        }
                        else
                            item=inititemlist[i] as Item;
                    }
                    else if (inititemlist[i].maptype == MapType.NPC)
                    {
                        // Talking to an NPC never moves the player. Most cases set ispause, so
                        // FixedUpdate ignores input while the opened screen is up. The daily-award
                        // NPC opens the gift-code screen in itempay mode and otherwise claims the
                        // reward directly.
                        timer = 0.3f;
                        switch ((inititemlist[i] as Npc).npcType)
                        {
                       
                            case NpcType.GoldShop:
                                GameManager.Instance.ispause = true;
                                GameManager.Instance.GotoGoldShop();
                                break;
                            case NpcType.DailyAward:
                                if (GameManager.Instance.itempay)
                                    GameManager.Instance.GotoGiftCode();
                                else
                                    GameManager.Instance.GetDailyAward();
                                timer = 0.3f;
                                break;
                            case NpcType.Rank:
                                if (player.position != new Vector2(12, 10)) { 
                                GameManager.Instance.ispause = true;
                                    GameManager.Instance.OpenRank();
                                }
                                break;
                                
                            case NpcType.Role:
                                GameManager.Instance.ispause = true;
                                GameManager.Instance.GotoCharacter((inititemlist[i] as Npc).roleIndex);
                                break;
                            case NpcType.RMBShop:
                                GameManager.Instance.ispause = true;
                                GameManager.Instance.GotoRmbShop();
                                break;
                            case NpcType.PetShop:
                                GameManager.Instance.ispause = true;
                                GameManager.Instance.GoToPetShop();
                                break;
                                
                        }
                        return false;
                    }
                    else if(inititemlist[i].maptype==MapType.Entrance)
                    {
                        // Entrances do not block. The type is stored and the step proceeds;
                        // RefreshByPlayer then either enters the tower or finishes the floor.
                        entranceType = (inititemlist[i] as Entrance).entranceType;  
                        onEntrance = true;                      
                    }
                    // A trap on the target is stored in tempTrap, and RefreshByPlayer applies its
                    // damage after the step.
                    if (!onEntrance&&inititemlist[i].maptype == MapType.Trap)
					{
                        tempTrap = inititemlist[i] as Trap;
					}
				}
			}
            // No blocking object was found, so walking is allowed. Any item, trap or entrance
            // stored above is acted on by RefreshByPlayer.
            return true;
        }

		//获取地图配置对象
		private Map GetMapConfig(int level)
		{
            // Returns a Map holding the x and y arrays of one room shape from MapConfig. LoadLevel
            // reads index 0 of each array as the room's size and the remaining entries as offsets
            // of extra wall or obstacle cells.
            Map temp = new Map();
            // Random.Range with ints excludes the upper bound, so shapes level/3+1 to level/3+3
            // are possible. For example, level 7 gives shapes 3 to 5 and level 0 gives 1 to 3.
            // From level 20 up, the pool is fixed at shapes 6 to 15.
            int minRoom = level / 3 + 1;
            int maxRoom = level / 3 + 4;
            if (level >= 20)
            {
                minRoom = 6;
                maxRoom = 16;
            }
            // Every value the range can produce has a case: the lowest is 1 at level 0, the
            // highest below level 20 is 9, and from level 20 the range is 6 to 15. Both arrays are
            // therefore always filled.
            switch (Random.Range(minRoom, maxRoom))
            {
                case 11:
                    temp.x = mapConfig.room11x;
                    temp.y = mapConfig.room11y;
                    break;
                case 12:
                    temp.x = mapConfig.room12x;
                    temp.y = mapConfig.room12y;
                    break;
                case 13:
                    temp.x = mapConfig.room13x;
                    temp.y = mapConfig.room13y;
                    break;
                case 14:
                    temp.x = mapConfig.room14x;
                    temp.y = mapConfig.room14y;
                    break;
                case 15:
                    temp.x = mapConfig.room15x;
                    temp.y = mapConfig.room15y;
                    break;
                case 10:
                    temp.x = mapConfig.room10x;
                    temp.y = mapConfig.room10y;
                    break;
                case 1:
                    temp.x = mapConfig.room1x;
                    temp.y = mapConfig.room1y;
                    break;
                case 2:
                    temp.x = mapConfig.room2x;
                    temp.y = mapConfig.room2y;
                    break;
                case 3:
                    temp.x = mapConfig.room3x;
                    temp.y = mapConfig.room3y;
                    break;
                case 4:
                    temp.x = mapConfig.room4x;
                    temp.y = mapConfig.room4y;
                    break;
                case 5:
                    temp.x = mapConfig.room5x;
                    temp.y = mapConfig.room5y;
                    break;
                case 6:
                    temp.x = mapConfig.room6x;
                    temp.y = mapConfig.room6y;
                    break;
                case 7:
                    temp.x = mapConfig.room7x;
                    temp.y = mapConfig.room7y;
                    break;
                case 8:
                    temp.x = mapConfig.room8x;
                    temp.y = mapConfig.room8y;
                    break;
                case 9:
                    temp.x = mapConfig.room9x;
                    temp.y = mapConfig.room9y;
                    break;
            }
            return temp;
		}

        #region 地图的加载与处理
        //从推送进游戏
        public void ShowFromTuiSong()
        {
            // Starts the unpause and appear coroutines that LoadMainMap skips when
            // GameManager.tuiSong is set.
            StartCoroutine(SetPauseFalse());
            StartCoroutine(ShowUp());
        }
	    public void CreateEntrance()
	    {
            // Tower entrance of the hub, placed at grid cell (15,10). It is registered in
            // inititemlist so CanMove detects stepping on it, but not in itemlist. Its world
            // position is set directly in world units rather than computed from cell times
            // ONE_STEP.
            temp = Instantiate(entrancePrefab);
            temp.transform.position = new Vector3(720, 480, 0);
            temp.GetComponent<Entrance>().Init(EntranceType.Tower, new Vector2(15, 10),false);
            inititemlist.Add(temp.GetComponent<Entrance>());
            temp.transform.SetParent(obticalstrans);
            GameManager.Instance.towerEntrance.SetActive(true);
            
	    }
		//加载主地图
		public void LoadMainMap()
		{
            // Returns the player to the hub. It clears the floor label, stops every pending Invoke
            // (talk cycles and any delayed FindWar), hides the boss labels, restores sight, pauses
            // input, hides the player and removes notices, before ClearMap wipes the grid and
            // object lists.
            GameManager.Instance.transform.FindChild("Level").GetComponent<Text>().text = string.Empty;
            CancelInvoke();
            bossName.SetActive(false);
            specialName.SetActive(false);
            ReSee();
            GameManager.Instance.arrow.GetComponent<Animation>().Stop();
            GameManager.Instance.arrow.SetActive(false);
            //游戏暂停
            GameManager.Instance.ispause = true;
            player.SetPlayer(false);
            foreach (Transform notice in GameManager.Instance.notice)
            {
                Destroy(notice.gameObject);
            }
            // ClearMap must run before anything is added to inititemlist below, because it clears
            // the list and destroys the parent objects.
            ClearMap();
			playerStep = 0;
			GameManager.Instance.mainCityUI.SetActive(true);
            //标记当前在主界面
            GameManager.Instance.isInTheMain = true;
			//传送至城堡门口
			player.Move(new Vector2(9 + GameManager.Instance.characterIndex % 4 * 3 - GameManager.Instance.characterIndex/4, 6 - GameManager.Instance.characterIndex/4 * 3));
			//让主角延迟后动起来
            mask.SetActive(false);
            // The appear and unpause coroutines start here unless a push entry is pending. With
            // tuiSongPet set, they are also held back once the guide stage is 3 or more.
            // ShowFromTuiSong starts the same pair.
            if (!GameManager.Instance.tuiSong)
                if (!GameManager.Instance.tuiSongPet || PlayerPrefs.GetInt("devildom_guide", 0) < 3)
                {
                    StartCoroutine(SetPauseFalse());
                    StartCoroutine(ShowUp());
                }

            if (PlayerPrefs.GetInt("devildom_guide", 0) == 1 || PlayerPrefs.GetInt("devildom_guide", 0) == 2)
                GameManager.Instance.towerEntrance.SetActive(false);
            CreateEntrance();
            // The cat bubble cycle runs only in guide stages 0 and 1, or in stage 2 once the
            // stored level reaches petGuideLevel. The handle is kept so RefreshByPlayer can stop
            // the cycle when the player enters the tower.
            if ((PlayerPrefs.GetInt("devildom_guide", 0) == 0) || (PlayerPrefs.GetInt("devildom_guide", 0) == 1) || (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= GameManager.Instance.petGuideLevel))
                maomaoTalkCor=StartCoroutine(ShowMaoMaoTalk());
			// Role i is placed at (9 + i%4*3 - i/4, 6 - i/4*3): four per row, three cells apart,
			// with each row three cells lower and shifted one left. For i = 5 that is (11, 3). The
			// player was moved with the same formula using its own character index, so it lands on
			// that role's cell.
			for (int i = 0; i < roles.Length; i++)
			{
            roles[i].GetComponent<Npc>().Move(new Vector2(9 + i % 4 * 3 - i/4, 6 - i/4 * 3));
            roles[i].GetComponent<Npc>().pos=new Vector2(9 + i % 4 * 3 - i/4, 6 - i/4 * 3);
			inititemlist.Add (roles[i].GetComponent<Npc> ());
			roles[i].GetComponent<Npc>().SetNpcType(NpcType.Role);
			}
			goldShop.GetComponent<Npc>().Move (new Vector2(3, 7));
			goldShop.GetComponent<Npc>().pos=new Vector2(3, 7);
			// The rank sprite is moved to (9, 11), but its logical pos is (9, 10). CanMove widens
			// that pos to the three cells 8..10 of row 10.
			rank.GetComponent<Npc>().Move (new Vector2(9, 11));
			rank.GetComponent<Npc>().pos=new Vector2(9, 10);
			dailyAward.GetComponent<Npc>().Move (new Vector2(3, 4));
            dailyAward.GetComponent<Npc>().pos=new Vector2(3, 4);
            inititemlist.Add(goldShop.GetComponent<Npc>());
            inititemlist.Add(rank.GetComponent<Npc>());
            inititemlist.Add(dailyAward.GetComponent<Npc>());
            // The paid-shop layout exists only in itempay mode. Six rmbShop NPCs fill x 20..22, y
            // 2..3, and the two pet machine halves sit at (12,10) and (13,10). Otherwise those
            // cells, plus column 23 of rows 2..3, become walls.
            if (GameManager.Instance.itempay)
            {
            // t counts 0..5 across the nested loops. The inner loop runs y = 2 then 3, so rmbShop0
            // sits at (20,2) and rmbShop1 at (20,3).
            int t = 0; for (int i = 20; i <= 22;i++){
                    for (int j = 2; j <= 3; j++)
                    {
                   Npc tmpNpc=mainCity.FindChild("rmbShop" + t++).GetComponent<Npc>();
                        tmpNpc.pos = new Vector2(i, j);
                        inititemlist.Add(tmpNpc);
                    }            
            }
            Npc tmpNpc1 = mainCity.FindChild("PetShop0").GetComponent<Npc>();
            tmpNpc1.pos = new Vector2(12, 10);
            inititemlist.Add(tmpNpc1);
            tmpNpc1 = mainCity.FindChild("PetShop1").GetComponent<Npc>();
            tmpNpc1.pos = new Vector2(13, 10);
            inititemlist.Add(tmpNpc1);
            }
            else
            {
                Walls[12, 10].Refresh(WallType.OUT_Wall, FloorType.None, 0, false, 0);
                Walls[13, 10].Refresh(WallType.OUT_Wall, FloorType.None, 0, false, 0);
            for (int i = 20; i <= 23;i++){
                for (int j = 2; j <= 3; j++)
                {
                Walls[i,j].Refresh(WallType.OUT_Wall,FloorType.None, 0, false, 0);
                } 
        }
            }
#region 生成城墙
//为生成的地图修饰外墙
for (int i = 1; i <= 23; i++)
    Walls [i, 1].Refresh (WallType.OUT_Wall,FloorType.None, 0, false, 0);
		// Hub boundary: row 1 from x 1 to 23 (just above), column 0 for rows 0..10, column 24 for
		// rows 1..10, and row 10 except at x 8..10, 12..13 and 15. Those gaps hold the rank NPC,
		// the pet machine (walled off outside itempay mode) and the tower entrance at (15,10). The
		// wall at (15,11) closes the cell behind the entrance.
		for (int j = 0; j <= 10; j++)
			Walls [0, j].Refresh (WallType.OUT_Wall,FloorType.None, 0, false, 0);
			for (int k = 1; k <= 7; k++)
				Walls [k, 10].Refresh (WallType.OUT_Wall,FloorType.None, 0, false, 0);
			Walls [11, 10].Refresh (WallType.OUT_Wall,FloorType.None, 0, false, 0);
			Walls [14, 10].Refresh (WallType.OUT_Wall,FloorType.None, 0, false, 0);
			Walls [16, 10].Refresh (WallType.OUT_Wall,FloorType.None, 0, false, 0);
			Walls [17, 10].Refresh (WallType.OUT_Wall,FloorType.None, 0, false, 0);
            Walls[18, 10].Refresh(WallType.OUT_Wall, FloorType.None, 0, false, 0);
            Walls[15, 11].Refresh(WallType.OUT_Wall, FloorType.None, 0, false, 0);
             Walls[22, 9].Refresh(WallType.OUT_Wall, FloorType.None, 0, false, 0);
             Walls[23, 9].Refresh(WallType.OUT_Wall, FloorType.None, 0, false, 0);
            for (int m = 19; m <= 23; m++)
                Walls[m, 10].Refresh(WallType.OUT_Wall, FloorType.None, 0, false, 0);
			for (int l = 1; l <= 10; l++)
				Walls [24, l].Refresh (WallType.OUT_Wall,FloorType.None, 0, false, 0);
#endregion
            // Until today's reward is claimed, and outside itempay mode, the daily bubble shows
            // for 5 s. After that, HideDailyTalk and ShowDailyTalk alternate it, 5 s on and 3 s
            // off, until the stored date matches today.
            if (PlayerPrefs.GetInt("devildom_Date") != DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear && GameManager.Instance.itempay==false)
            { 
                dailyTalk.SetActive(true);
                Invoke("HideDailyTalk", 5);
            }
            // In itempay mode the paid-shop bubble cycle starts after 2 s. The gold-shop cycle
            // starts after 5 s unless the guide stage is 1.
            if (GameManager.Instance.itempay)
            {
                Invoke("ShowRmbTalk", 2);
            }
            if (PlayerPrefs.GetInt("devildom_guide", 0) != 1)
                Invoke("ShowGoldTalk", 5);
		}
        /// <summary>
        /// Endless loop for the cat bubble: 5 s on, 4 s off. CancelInvoke does not stop coroutines,
        /// so this keeps running until StopCoroutine is called with maomaoTalkCor, which
        /// RefreshByPlayer does on entering the tower.
        /// </summary>
        private IEnumerator ShowMaoMaoTalk()
        {
            while (true)
            {
                maomaoTalk.SetActive(true);
                yield return new WaitForSeconds(5);
                maomaoTalk.SetActive(false);
                yield return new WaitForSeconds(4);
            }
        }
        /// <summary>
        /// ShowRmbTalk and HidermbTalk re-schedule each other through Invoke, giving 5 s visible
        /// and 4 s hidden. The chain only ends when CancelInvoke runs in LoadMainMap or LoadLevel.
        /// </summary>
        private void ShowRmbTalk()
        {
            rmbTalk.SetActive(true);
            Invoke("HidermbTalk", 5);
        }
        private void HidermbTalk()
        {
            rmbTalk.SetActive(false);
            Invoke("ShowRmbTalk", 4);
        }
        /// <summary>
        /// Same ping-pong for the gold-shop bubble, 5 s on and 4 s off. Reaching guide stage 1 ends
        /// the chain here, because no further Invoke is scheduled.
        /// </summary>
        private void ShowGoldTalk()
        {
            if (PlayerPrefs.GetInt("devildom_guide") == 1)
                return;
            goldTalk.SetActive(true);
            Invoke("HidegoldTalk", 5);
        }
        private void HidegoldTalk()
        {
            goldTalk.SetActive(false);
            Invoke("ShowGoldTalk", 4);
        }
        /// <summary>
        /// Daily bubble cycle, 5 s on and 3 s off. Both halves re-check the stored claim date, so
        /// the chain stops by itself at the first check after the reward is claimed.
        /// </summary>
        private void ShowDailyTalk()
        {
            if (PlayerPrefs.GetInt("devildom_Date") != DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear)
            { 
            dailyTalk.SetActive(true);
            Invoke("HideDailyTalk", 5);
            }
        }
        private void HideDailyTalk()
        {
            dailyTalk.SetActive(false);
            if(PlayerPrefs.GetInt("devildom_Date") != DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear)
            Invoke("ShowDailyTalk", 3);
        }
        //清空地图信息
        private void ClearMap()
        {
            // Resets a map before a new one is built. The four parent objects are destroyed with
            // DestroyImmediate and recreated empty under the same names, which removes every trap,
            // obstacle, enemy and item instance at once instead of at the end of the frame. Then
            // each cell's flag, obticals, enemyWall, itemlist and mapBlock entries are reset, and
            // every Wall is refreshed to WallType.None.
            inititemlist.Clear();
            enemyList.Clear();
            //实例化物体清除
            DestroyImmediate(trapstrans.gameObject);
            trapstrans = new GameObject("Trap").transform;
            DestroyImmediate(obticalstrans.gameObject);
            obticalstrans = new GameObject("Obtical").transform;
            DestroyImmediate(enemystrans.gameObject);
            enemystrans = new GameObject("Enemy").transform;
            DestroyImmediate(itemstrans.gameObject);
            itemstrans = new GameObject("Item").transform;
            for (int i = 0; i < DataConst.ROWS; i++)
            {
                for (int j = 0; j < DataConst.COLS; j++)
                {
					flag [j, i] = 0;
                    obticals[j, i] = false;
                    enemyWall[j, i] = false;
                    itemlist[j, i] = null;
                    Walls[j, i].Refresh(WallType.None, FloorType.None, 0, false, 0);
                    mapBlock[j, i] = null;
                }
            }
        }
		//游戏准备开始
		private IEnumerator SetPauseFalse()
		{
			// Unpauses the game 0.9 s after a map load, or later while GameManager.timePause is
			// set, polling once per physics step. It then shows the arrow hint and any guide
			// notices, and calls RefreshByPlayer on the current cell so sight, labels and the
			// adjacent-enemy check are up to date at the start.
			yield return new WaitForSeconds(0.9f);
            while (GameManager.Instance.timePause)
            {
                yield return new WaitForFixedUpdate();
            }
			GameManager.Instance.ispause = false;
			GameManager.Instance.arrow.SetActive(true);
            GameManager.Instance.arrow.GetComponent<Animation>().Play("UpDown");
            if (superGuide)
                GameManager.Instance.ShowGuideNotice("每隔5层就会有强力的<color=orange>精英怪守卫</color>,让我们按<color=yellow>确认键</color>使用<color=17F1FFFF>天神下凡</color>，使自己变强!", 9, true);
            // The notice about the power's limits shows only once: the stored value 1 becomes 2
            // before it is displayed, so later runs skip it.
            if (PlayerPrefs.GetInt("devildom_guide_super_over", 0) == 1)
            {
                PlayerPrefs.SetInt("devildom_guide_super_over",2);
                GameManager.Instance.ShowGuideNotice("<color=#17F1FFFF>天神下凡</color>的效果<color=#17F1FFFF>只能持续2层</color>，并且每次进入冒险<color=#17F1FFFF>只可以使用1次</color>，使用前一定要谨慎哦！", 6,false);
            }
            RefreshByPlayer(player.position);
		}
		//角色显示出来
		private IEnumerator ShowUp()
		{
			// Reveals the player 0.5 s after a load, before the 0.9 s unpause, plays the appear
			// sound and sets the animator to the current character index.
			yield return new WaitForSeconds(0.5f);
            while (GameManager.Instance.timePause)
            {
                yield return new WaitForFixedUpdate();
            }
			player.SetPlayer(true);

			//调用脚本中播放动画方法
			
			AudioManager.Instance.PlayEffectMusic("ShowUp",0, 1);
			player.GetComponentInChildren<Animator> ().SetInteger ("characterIndex", GameManager.Instance.characterIndex);
		}
        /// <summary>
        /// Ends a blindness effect immediately. It clears cantSeeFlag, restores the mask to 10 +
        /// (sight + torch) * 1.5 on both axes and hides the black overlay; for sight 2 and torch 1
        /// the scale is 14.5.
        /// </summary>
        public void ReSee()
        {

            if (GameManager.Instance.cantSeeFlag)
            {
                GameManager.Instance.cantSeeFlag = false;
                GameManager.Instance.mask.localScale = new Vector2(10 + (GameManager.Instance.sight + GameManager.Instance.torch) * 1.5f, 10 + (GameManager.Instance.sight + GameManager.Instance.torch) * 1.5f);
                GameManager.Instance.black.SetActive(false);
            }
        }
		//加载地图（设置地图预制体、生成随机障碍）
		public void LoadLevel(int level)
		{
            // Builds one tower floor for the 0-based level. Before building, the guide panels are
            // hidden. When level is above 49 and more than 5 floors past levelThisTime, the stored
            // difficulty value also grows by 0.1.
            GameManager.Instance.petGuide.SetActive(false);
            GameManager.Instance.firstGuide.SetActive(false);
            GameManager.Instance.shopGuide.SetActive(false);
            //难度增加
            if (level >49&&level-levelThisTime>5)
            PlayerPrefs.SetFloat("devildom_nandu", PlayerPrefs.GetFloat("devildom_nandu") + 0.1f);
            // The one-use power button is hidden on the first four floors and shown afterwards
            // while superOnce is still false.
            if (level <= 3)
            {
                GameManager.Instance.superUI.SetActive(false);
            }
            else if (GameManager.Instance.superOnce == false)
            {
                GameManager.Instance.superUI.SetActive(true);
            }
            // In itempay mode, a per-floor factor stored under devildom_level_minus<level> steps
            // down each time this floor is loaded. 1.2 (the default when unset) becomes 1, then
            // 0.8, 0.6, 0.4, 0.2 and finally 0.05, where it stays because no branch matches it.
            // Each comparison allows 0.01 of slack for the stored floats.
            if (GameManager.Instance.itempay)
            {
                if (Mathf.Abs(PlayerPrefs.GetFloat("devildom_level_minus" + level, 1.2f) - 1.2f) < 0.01f)
                {
                    PlayerPrefs.SetFloat("devildom_level_minus" + level,1);
                }
                else if (Mathf.Abs(PlayerPrefs.GetFloat("devildom_level_minus" + level, 1.2f) - 1f) < 0.01f)
                {
                    PlayerPrefs.SetFloat("devildom_level_minus" + level, 0.8f);
                }
                else if (Mathf.Abs(PlayerPrefs.GetFloat("devildom_level_minus" + level, 1.2f) - 0.8f) < 0.01f)
                {
                    PlayerPrefs.SetFloat("devildom_level_minus" + level, 0.6f);
                }
                else if (Mathf.Abs(PlayerPrefs.GetFloat("devildom_level_minus" + level, 1.2f) - 0.6f) < 0.01f)
                {
                    PlayerPrefs.SetFloat("devildom_level_minus" + level, 0.4f);
                }
                else if (Mathf.Abs(PlayerPrefs.GetFloat("devildom_level_minus" + level, 1.2f) - 0.4f) < 0.01f)
                {
                    PlayerPrefs.SetFloat("devildom_level_minus" + level, 0.2f);
                }
                else if (Mathf.Abs(PlayerPrefs.GetFloat("devildom_level_minus" + level, 1.2f) - 0.2f) < 0.01f)
                {
                    PlayerPrefs.SetFloat("devildom_level_minus" + level, 0.05f);
                }
            }
            // Level 4 is the fifth floor. superGuide is raised there when the power is still
            // unused and its guide flag is still 0.
            if (GameManager.Instance.superOnce == false && level == 4 && PlayerPrefs.GetInt("devildom_super_guide", 0) == 0)
                superGuide = true;
            // The on-screen floor number is level + 1, so level 0 shows as floor 1.
            GameManager.Instance.transform.FindChild("Level").GetComponent<Text>().text = "第 " + (level+ 1) + " 层";
            // Drops the hub talk cycles and any delayed FindWar left over from the previous map.
            CancelInvoke();
            ReSee();
            dailyTalk.SetActive(false);
            goldTalk.SetActive(false);
            rmbTalk.SetActive(false);
            bgm2Flagboss=false;
            bgm2FlagSpecial=false;
            AudioManager.Instance.PlayNormalMusic();
            bossName.SetActive(false);
            specialName.SetActive(false);
            GameManager.Instance.arrow.GetComponent<Animation>().Stop();
            GameManager.Instance.arrow.SetActive(false);
            //游戏暂停
            GameManager.Instance.ispause = true;
            dieLevel =10;
            // Both coroutines start before the floor is built, but they wait 0.5 s and 0.9 s. The
            // synchronous build below is therefore complete when the player appears and input is
            // unpaused.
            StartCoroutine(SetPauseFalse());
			StartCoroutine(ShowUp());
            foreach (Transform notice in GameManager.Instance.notice)
            {
                Destroy(notice.gameObject);
            }
            // Rerolls the floor style from 0..3 until it differs from the previous floor's, so two
            // floors in a row never share a style.
            do
            {
                tempRandom = Random.Range(0, 4);
            } while (tempRandom== (int)floorType);
            floorType = (FloorType)System.Enum.ToObject(typeof(FloorType), tempRandom);
            
            MapLevel.GetComponentInChildren<Text>().text = "第 " + (level + 1) + " 层";
            MapLevel.gameObject.SetActive(true);
			mainCity.gameObject.SetActive(false);
            GameManager.Instance.playScene.SetActive(true);
			GameManager.Instance.mainCityUI.SetActive(false);
            if(ShiYeQuanKai==false)
                mask.SetActive(true);
            //标记当前不再主界面
            GameManager.Instance.isInTheMain = false;
            GameManager.Instance.warFlag = true;
			playerStep = 0;
            // After ClearMap every flag is 0. The four room slots are then marked unbuilt, and the
            // bounds go back to their defaults (0 for left and bottom edges, 32 for right, 22 for
            // top), which the outside-marking loops treat as no room.
            ClearMap();
            for (int i = 0; i < 4;i++)
            {
                flagMap[i] = false;
            }
            roomWidth1 = 0; roomWidth4 = 0; roomWidth2 = 32; roomWidth3 = 32; roomHeight1 = 0; roomHeight2 = 0; roomHeight4 = 22; roomHeight3 = 22;
            //循环建造所有小房间
			for (int i = 0; i < 4; i++)
			{
			// Each of the four iterations draws a fresh room shape and a slot not used yet, so
			// every floor has four rooms, one per quadrant. The iteration number, not the slot,
			// decides the content: iteration 1 holds the spawn, 2 a chest, 3 the exit (with a boss
			// every fifth floor), and 0 a possible special enemy plus a chest.
			map = GetMapConfig (level);          
			// Redraws until an unused slot comes up. With four iterations and four slots, this
			// always ends.
			do {
				tempRandom = Random.Range (0,4);
			} while (flagMap [tempRandom]);
                flagMap[tempRandom] = true;     
			switch (tempRandom) {
			        // Slot 0 is the lower-left room, with its inner corner at (15,10) next to the
			        // corridors. With map.x[0] = 5 and map.y[0] = 4: roomWidth1 = 11 and
			        // roomHeight1 = 7. The wall row is y 6 for x 10..15, the wall column is x 10
			        // for y 6..10, and the floor covers x 11..15, y 7..10.
			        case 0:
                    roomWidth1 = 16 - map.x[0];
                    roomHeight1 = 11 - map.y[0];
                        for (int k = 15-map.x[0]; k <=15; k++)
                        {
                            flag[k, 10 - map.y[0]] = 1;
                            Walls[k, 10 - map.y[0]].Refresh(WallType.OUT_Wall, floorType, 10 - map.y[0], false, k);
                            enemyWall[k, 10 - map.y[0]] = true;
					    }
                    for (int k = 10-map.y[0]; k <= 10; k++)
                    {
                        flag[15-map.x[0], k] = 1;
                        Walls[15-map.x[0], k].Refresh(WallType.OUT_Wall, floorType, k, false, 15-map.x[0]);
                        enemyWall[15-map.x[0], k] = true;
                    }
                    //不进为障碍或资源，进去为资源
                    for (int j = 1; j < map.x.Length; j++)
                    {
                        // Each further shape entry is a cell offset from (16, 11). It always joins
                        // enemyWall and, if still free, becomes a plain wall with chance 2 in 5
                        // (flag 1) or a breakable obstacle otherwise (flag 2). Slots 1 to 3 below
                        // make the same roll without first checking that the cell is free.
                        enemyWall[16-map.x[j], 11 - map.y[j]] = true;
                        if (flag[16 - map.x[j], 11 - map.y[j]] == 0)
                        {
						if(Random.Range(0,5)<2)
						{
							flag[16-map.x[j], 11 - map.y[j]]=1;
							Walls[16-map.x[j], 11 - map.y[j]].Refresh(WallType.OUT_Wall, floorType, 11 - map.y[j], true, 0);
						}
						else
						{
							flag[16-map.x[j], 11 - map.y[j]]=2;
							temp = Instantiate(obticalPrefab);
                            obticals[16-map.x[j], 11 - map.y[j]] = true;
							temp.transform.SetParent(obticalstrans);
							temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * (16-map.x[j]), DataConst.ONE_STEP * (11 - map.y[j]));
						    temp.GetComponent<Obtical>().pos = new Vector2 (16-map.x[j], 11 - map.y[j]);
						    inititemlist.Add (temp.GetComponent<Obtical> ());
							temp.GetComponent<Obtical> ().SetFloorType(floorType);
                            Walls[16 - map.x[j], 11 - map.y[j]].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                            // sortingOrder 500 - y * 10 + 1 draws lower rows over higher ones. The
                            // +1 keeps the block above traps and mystery items on the same row,
                            // which use 500 - y * 10. For y = 7 the order is 431.
                            temp.GetComponent<SpriteRenderer>().sortingOrder = 500-(11 - map.y[j])*10+1;
                            mapBlock[16 - map.x[j], 11 - map.y[j]] = temp.GetComponent<Obtical>();
						}
                        }
					}
                    // Fills the room interior with floor, skipping cells already taken by walls
                    // (1) or obstacles (2). Only free, spawn (7) and starting-chest (9) cells are
                    // repainted.
                    for (int k = 16 - map.x[0]; k <= 15; k++)
                    {
                        for (int j = 11 - map.y[0]; j <= 10; j++)
                        {
                            if (flag[k, j] == 0 || flag[k,j]==7||flag[k,j]==9)
                            {
                                Walls[k, j].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                            }
                        }
                    }
                    break;
                // Slot 1 mirrors slot 0 into the lower-right quadrant, with its inner corner at
                // (17,10). roomWidth2 = 16 + x[0] is the right-most floor column; for example,
                // x[0] = 5 gives floor x 17..21 and a wall column at 22.
                case 1:
                    roomWidth2 = 16 + map.x[0];
                    roomHeight2 = 11 - map.y[0];
                    for (int k = 17; k <= 17 + map.x[0]; k++)
                    {
                        flag[k, 10 - map.y[0]] = 1;
                        Walls[k, 10 - map.y[0]].Refresh(WallType.OUT_Wall, floorType, 10 - map.y[0], false, k);
                        enemyWall[k, 10 - map.y[0]] = true;
                    }
                    for (int k = 10 - map.y[0]; k <= 10; k++)
                    {
                        flag[17 + map.x[0], k] = 1;
                        Walls[17 + map.x[0], k].Refresh(WallType.OUT_Wall, floorType, k, false, 17+map.x[0]);
                        enemyWall[17 + map.x[0], k] = true;
                    }
                    //不进为障碍或资源，进去为资源
                    for (int j = 1; j < map.x.Length; j++)
                    {
                        enemyWall[16 + map.x[j], 11 - map.y[j]] = true;
                        if (Random.Range(0, 5) < 2)
                        {
                            flag[16 + map.x[j], 11 - map.y[j]] = 1;
                            Walls[16 + map.x[j], 11 - map.y[j]].Refresh(WallType.OUT_Wall, floorType, 11 - map.y[j], true, 0);
                        }
                        else
                        {
                            flag[16 + map.x[j], 11 - map.y[j]] = 2;
                            temp = Instantiate(obticalPrefab);
                            obticals[16 + map.x[j], 11 - map.y[j]] = true;
                            temp.transform.SetParent(obticalstrans);
                            temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * (16 + map.x[j]),
                                DataConst.ONE_STEP*(11 - map.y[j]));
                            temp.GetComponent<Obtical>().pos = new Vector2(16 + map.x[j], 11 - map.y[j]);
                            inititemlist.Add(temp.GetComponent<Obtical>());
                            temp.GetComponent<Obtical>().SetFloorType(floorType);
                            Walls[16 + map.x[j], 11 - map.y[j]].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                            temp.GetComponent<SpriteRenderer>().sortingOrder = 500 - (11 - map.y[j]) * 10 + 1;
                            mapBlock[16 + map.x[j], 11 - map.y[j]] = temp.GetComponent<Obtical>();
                        }
                    }
                    for (int k = 17; k <= 16+map.x[0]; k++)
                    {
                        for (int j = 11 - map.y[0]; j <= 10; j++)
                        {
                            if (flag[k, j] == 0 || flag[k, j] == 7 || flag[k, j] == 9)
                            {
                                Walls[k, j].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                            }
                        }
                    }
                    break;
                // Slot 2 is the upper-right room, starting from corner (17,12). roomHeight3 = 11 +
                // y[0] is its top floor row; for example, y[0] = 4 gives floor y 12..15 and a wall
                // row at 16.
                case 2:
                    roomWidth3 = 16 + map.x[0];
                    roomHeight3 = 11 + map.y[0];
                    for (int k = 17; k <= 17 + map.x[0]; k++)
                    {
                        flag[k, 12 + map.y[0]] = 1;
                        Walls[k, 12 + map.y[0]].Refresh(WallType.OUT_Wall, floorType, 12 + map.y[0], false, k);
                        enemyWall[k, 12 + map.y[0]] = true;
                    }
                    for (int k = 12; k <= 12 + map.y[0]; k++)
                    {
                        flag[17 + map.x[0], k] = 1;
                        Walls[17 + map.x[0], k].Refresh(WallType.OUT_Wall, floorType, k, false, 17+map.x[0]);
                        enemyWall[17 + map.x[0], k] = true;
                    }
                    //enemywall
                    for (int j = 1; j < map.x.Length; j++)
                    {
                        enemyWall[16 + map.x[j], 11 + map.y[j]] = true;
                        if (Random.Range(0, 5) < 2)
                        {
                            flag[16 + map.x[j], 11 + map.y[j]] = 1;
                            Walls[16 + map.x[j], 11 + map.y[j]].Refresh(WallType.OUT_Wall, floorType, 11 + map.y[j], true, 0);
                        }
                        else
                        {
                            flag[16 + map.x[j], 11 + map.y[j]] = 2;
                            temp = Instantiate(obticalPrefab);
                            obticals[16 + map.x[j], 11 + map.y[j]] = true;
                            temp.transform.SetParent(obticalstrans);
                            temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * (16 + map.x[j]),
                                DataConst.ONE_STEP * (11 + map.y[j]));
                            temp.GetComponent<Obtical>().pos = new Vector2(16 + map.x[j], 11 + map.y[j]);
                            inititemlist.Add(temp.GetComponent<Obtical>());
                            temp.GetComponent<Obtical>().SetFloorType(floorType);
                            Walls[16 + map.x[j], 11 + map.y[j]].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                            temp.GetComponent<SpriteRenderer>().sortingOrder = 500 - (11 + map.y[j]) * 10 + 1;
                            mapBlock[16 + map.x[j], 11 + map.y[j]] = temp.GetComponent<Obtical>();
                        }
                    }
                    for (int k = 17; k <= 16+map.x[0]; k++)
                    {
                        for (int j = 12; j <= 11 + map.y[0]; j++)
                        {
                            if (flag[k, j] == 0 || flag[k, j] == 7 || flag[k, j] == 9)
                            {
                                Walls[k, j].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                            }
                        }
                    }
                    break;
                // Slot 3 is the upper-left room, starting from corner (15,12). roomWidth4 is its
                // left floor column and roomHeight4 its top floor row.
                case 3:
                    roomWidth4 = 16 - map.x[0];
                    roomHeight4 = 11 + map.y[0];
                    for (int k = 15 - map.x[0]; k <= 15; k++)
                    {
                        flag[k, 12 + map.y[0]] = 1;
                        Walls[k, 12+map.y[0]].Refresh(WallType.OUT_Wall, floorType, 12 + map.y[0], false, k);
                        enemyWall[k, 12 + map.y[0]] = true;
                    }
                    for (int k = 12; k <= 12 + map.y[0]; k++)
                    {
                        flag[15 - map.x[0], k] = 1;
                        Walls[15 - map.x[0], k].Refresh(WallType.OUT_Wall, floorType, k, false, 15-map.x[0]);
                        enemyWall[15 - map.x[0], k] = true;
                    }
                    //enemywall
                    for (int j = 1; j < map.x.Length; j++)
                    {
                        enemyWall[16 - map.x[j], 11 + map.y[j]] = true;
                        if (Random.Range(0, 5) < 2)
                        {
                            flag[16 - map.x[j], 11 + map.y[j]] = 1;
                            Walls[16 - map.x[j], 11 + map.y[j]].Refresh(WallType.OUT_Wall, floorType, 11 + map.y[j], true, 0);
                        }
                        else
                        {
                            flag[16 - map.x[j], 11 + map.y[j]] = 2;
                            temp = Instantiate(obticalPrefab);
                            obticals[16 - map.x[j], 11 + map.y[j]] = true;
                            temp.transform.SetParent(obticalstrans);
                            temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * (16 - map.x[j]),
                                DataConst.ONE_STEP * (11 + map.y[j]));
                            temp.GetComponent<Obtical>().pos = new Vector2(16 - map.x[j], 11 + map.y[j]);
                            inititemlist.Add(temp.GetComponent<Obtical>());
                            temp.GetComponent<Obtical>().SetFloorType(floorType);
                            Walls[16 - map.x[j], 11 + map.y[j]].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                            temp.GetComponent<SpriteRenderer>().sortingOrder = 500 - (11 + map.y[j]) * 10 + 1;
                            mapBlock[16 - map.x[j], 11 + map.y[j]] = temp.GetComponent<Obtical>();
                        }
                    }
                    for (int k = 16 - map.x[0]; k <= 15; k++)
                    {
                        for (int j = 12; j <= 11 + map.y[0]; j++)
                        {
                            if (flag[k, j] == 0 || flag[k, j] == 7 || flag[k, j] == 9)
                            {
                                Walls[k, j].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                            }
                        }
                    }
                    break;
}
                //赋值为不可见
                if (roomWidth1 != 0)
                {
                    // After each room, every cell outside the rooms built so far is marked 11, so
                    // the random placement loops, which accept only flag 0, never pick it. A bound
                    // still at its default skips its block. For example, roomWidth1 = 11 marks
                    // columns 0..10 of rows 0..11, including the room's own wall column.
                    for (int j = 0; j < roomWidth1; j++)
                    {
                        for (int k = 0; k <= 11; k++)
                        {
                            flag[j, k] = 11;
                        }
                    }
                }
                if (roomHeight1 != 0)
                {
                    for (int j = 0; j <= 16; j++)
                    {
                        for (int k = 0; k < roomHeight1; k++)
                        {
                            flag[j, k] = 11;
                        }
                    }
                }
                if (roomWidth2 != 32)
                {
                    for (int j = 32; j > roomWidth2; j--)
                    {
                        for (int k = 0; k <= 11; k++)
                        {
                            flag[j, k] = 11;
                        }
                    }
                }
                if (roomHeight2 != 0)
                {
                    for (int j = 17; j < DataConst.COLS; j++)
                    {
                        for (int k = 0; k < roomHeight2; k++)
                        {
                            flag[j, k] = 11;
                        }
                    }
                }
                if (roomWidth3 != 32)
                {
                    for (int j = 32; j > roomWidth3; j--)
                    {
                        for (int k = 12; k < DataConst.ROWS; k++)
                        {
                            flag[j, k] = 11;
                        }
                    }
                }
                if (roomHeight3 != 22)
                {
                    for (int j = 17; j < DataConst.COLS; j++)
                    {
                        for (int k = 22; k > roomHeight3; k--)
                        {
                            flag[j, k] = 11;
                        }
                    }
                }
                if (roomWidth4 != 0)
                {
                    for (int j = 0; j < roomWidth4; j++)
                    {
                        for (int k = 12; k < DataConst.ROWS; k++)
                        {
                            flag[j, k] = 11;
                        }
                    }
                }
                if (roomHeight4 != 22)
                {
                    for (int j = 0; j <= 16; j++)
                    {
                        for (int k = 22; k > roomHeight4; k--)
                        {
                            flag[j, k] = 11;
                        }
                    }
                }
                //出生点
                if (i == 1)
                {
                    // The spawn lies at the centre of the room built in iteration 1, using integer
                    // division. For slot 0 with roomWidth1 = 11 and roomHeight1 = 7, that is
                    // ((16+11)/2, (11+7)/2) = (13, 9).
                    switch (tempRandom)
                    {
                        case 0:
                            tempX = (16 + roomWidth1) / 2;
                            tempY = (11 + roomHeight1) / 2;
                            break;
                        case 1:
                            tempX = (17 + roomWidth2) / 2;
                            tempY = (11 + roomHeight2) / 2;
                            break;
                        case 2:
                            tempX = (17 + roomWidth3) / 2;
                            tempY = (12 + roomHeight3) / 2;
                            break;
                        default:
                            tempX = (16 + roomWidth4) / 2;
                            tempY = (12 + roomHeight4) / 2;
                            break;
                    }
                    //坐标设置以及朝向
                    player.Move(new Vector2(tempX, tempY));
                    // The spawn cell and the one to its left are forced to free floor (flag 7),
                    // even if the room shape put a wall or obstacle there. Item and monster
                    // placement later avoid cells next to flag 7.
                    flag[tempX, tempY] = 7;
					flag[tempX-1, tempY] = 7;
                    enemyWall[tempX, tempY] = false;
                    enemyWall[tempX - 1, tempY] = false;
                    Walls[tempX, tempY].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                    Walls[tempX - 1, tempY].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                    obticals[tempX, tempY] = false;
                    obticals[tempX - 1, tempY] = false;
                    // Obstacles removed here are destroyed but stay referenced from inititemlist
                    // and mapBlock. A destroyed Unity object compares equal to null, which the
                    // null checks in CanMove, ShowDes and BombEffect rely on.
                    if (mapBlock[tempX, tempY]!=null)
                        Destroy(mapBlock[tempX, tempY].gameObject);
                    if (mapBlock[tempX - 1, tempY] != null)
                        Destroy(mapBlock[tempX - 1, tempY].gameObject);
                    // The camera jumps to the spawn, and the player stays hidden until ShowUp
                    // reveals it.
                    Camera.main.GetComponent<FollowPlayer>().SetPosition(player.transform.position);
                    player.SetPlayer(false);
                      //出生给个宝箱
                      if (this.first && !CeShiBaoXiang)
                      {
                          // Only the first floor of a run gets this chest: first is set on
                          // entering the tower and cleared here. The chest goes one cell right of
                          // the spawn and is flagged 9. Characters 1-3 get level 1, 4-5 level 2
                          // and 6-7 level 3; other indices keep the prefab's level. Character 2
                          // initialises every item with the extra true argument.
                          temp = Instantiate(weaponChestPrefab);
                          temp.transform.SetParent(itemstrans);
                          temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * (tempX + 1), DataConst.ONE_STEP * tempY);
                          temp.GetComponent<Item>().pos = new Vector2(tempX + 1, tempY);
                          switch (GameManager.Instance.characterIndex)
                          {
                              case 1:
                              case 2:
                              case 3:
                                  temp.GetComponent<Item>().SetWeaponChestLevel(1);
                                  break;
                              case 4:
                              case 5:
                                  temp.GetComponent<Item>().SetWeaponChestLevel(2);
                                  break;
                              case 6:
                              case 7:
                                  temp.GetComponent<Item>().SetWeaponChestLevel(3);
                                  break;
                          }
                          inititemlist.Add(temp.GetComponent<Item>());
                          itemlist[tempX + 1, tempY] = temp.GetComponent<Item>();
                          flag[tempX + 1, tempY] = 9;
                          obticals[tempX + 1, tempY] = false;
                          enemyWall[tempX + 1, tempY] = false;
                          Walls[tempX + 1, tempY].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                          if (mapBlock[tempX + 1, tempY] != null)
                              Destroy(mapBlock[tempX + 1, tempY].gameObject);
                          if (GameManager.Instance.characterIndex == 2)
                              temp.GetComponent<Item>().Init(player.position, true);
                          else
                              temp.GetComponent<Item>().Init(player.position);
                          first = false;
                      }                   
                } 
                else if (i == 2)
                {
                    //清空障碍,坐标修改,物体渲染层级修改,4层之后有随机宝箱
                if(CeShiBaoXiang)
                        for (int p =10; p <= 22;p++){
                            // Test mode: places a chest of tier ChestLevel on every cell of x
                            // 10..22, y 6..16, without flag or itemlist bookkeeping.
                            for (int q = 6; q <= 16;q++)
                            {
                                temp = Instantiate(chestPrefabs[ChestLevel]);
                                temp.transform.SetParent(itemstrans);
                                temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * p, DataConst.ONE_STEP * q);
                                temp.GetComponent<Item>().pos = new Vector2(p, q);
                                inititemlist.Add(temp.GetComponent<Item>());
                                Walls[p, q].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                                if (GameManager.Instance.characterIndex == 2)
                                    temp.GetComponent<Item>().Init(player.position, true);
                                else
                                    temp.GetComponent<Item>().Init(player.position);
                            }
                           
                        }
                    else
                    {
                    // Places a random chest in the room from iteration 2. Above level 15, the
                    // candidate box is pulled away from the central corridors (x up to 12 or from
                    // 20, y up to 7 or from 15). The draw repeats until the cell's flag is 0.
                    switch (tempRandom)
                    {
                        case 0:
                            if (level > 15)
                            {
                                tempX = Random.Range(roomWidth1, 13);
                                tempY = Random.Range(roomHeight1, 8);
                            }
                            else
                            {
                                tempX = Random.Range(roomWidth1, 16);
                                tempY = Random.Range(roomHeight1, 11);
                            }
                            break;
                        case 1:
                            if (level > 15)
                            {
                                tempX = Random.Range(20, roomWidth2 + 1);
                                tempY = Random.Range(roomHeight2, 8);
                            }
                            else
                            {
                                tempX = Random.Range(17, roomWidth2 + 1);
                                tempY = Random.Range(roomHeight2, 11);
                            }
                            break;
                        case 2:
                            if (level > 15)
                            {
                                tempX = Random.Range(20, roomWidth3 + 1);
                            tempY = Random.Range(15, roomHeight3 + 1);
                            }
                            else
                            {
                                tempX = Random.Range(17, roomWidth3 + 1);
                                tempY = Random.Range(12, roomHeight3 + 1);
                            }
                            break;
                        default:
                            if (level >15)
                            {
                                tempX = Random.Range(roomWidth4, 13);
                                tempY = Random.Range(15, roomHeight4 + 1);
                            }
                            else
                            {
                                tempX = Random.Range(roomWidth4, 16);
                                tempY = Random.Range(12, roomHeight4 + 1);
                            }
                            break;
                    }
    					while (flag [tempX, tempY] != 0){
                            switch (tempRandom)
                            {
                                case 0:
                                    if (level > 15)
                                    {
                                        tempX = Random.Range(roomWidth1, 13);
                                        tempY = Random.Range(roomHeight1, 8);
                                    }
                                    else
                                    {
                                        tempX = Random.Range(roomWidth1, 16);
                                        tempY = Random.Range(roomHeight1, 11);
                                    }
                                    break;
                                case 1:
                                    if (level > 15)
                                    {
                                        tempX = Random.Range(20, roomWidth2 + 1);
                                        tempY = Random.Range(roomHeight2, 8);
                                    }
                                    else
                                    {
                                        tempX = Random.Range(17, roomWidth2 + 1);
                                        tempY = Random.Range(roomHeight2, 11);
                                    }
                                    break;
                                case 2:
                                    if (level > 15)
                                    {
                                        tempX = Random.Range(20, roomWidth3 + 1);
                                        tempY = Random.Range(15, roomHeight3 + 1);
                                    }
                                    else
                                    {
                                        tempX = Random.Range(17, roomWidth3 + 1);
                                        tempY = Random.Range(12, roomHeight3 + 1);
                                    }
                                    break;
                                default:
                                    if (level > 15)
                                    {
                                        tempX = Random.Range(roomWidth4, 13);
                                        tempY = Random.Range(15, roomHeight4 + 1);
                                    }
                                    else
                                    {
                                        tempX = Random.Range(roomWidth4, 16);
                                        tempY = Random.Range(12, roomHeight4 + 1);
                                    }
                                    break;
                            }
                        }
                        // The chest tier is drawn from 0 to min(level / Chest_By_Level + 1, 4) -
                        // 1. With pet 11 there is a Chest_Up_Rate in 10 chance of one tier more,
                        // capped at 3. Characters 0-2 are then capped at tier 1, characters 4 and
                        // up get at least tier 1, and character 3 keeps the roll.
                        tempRandom = Random.Range(0, (level / DataConst.Chest_By_Level + 1>4?4:level / DataConst.Chest_By_Level + 1));
                        if (GameManager.Instance.petIndex==11&&Random.Range(1,11)<=DataConst.Chest_Up_Rate)
                        {
                            tempRandom= tempRandom+1>3?3:tempRandom+1;
                        }
                        if (GameManager.Instance.characterIndex <= 2 && tempRandom > 1)
                            tempRandom = 1;
                        if (GameManager.Instance.characterIndex > 3 && tempRandom == 0) tempRandom = 1;
                        flag[tempX, tempY] = 3;
                        temp = Instantiate(chestPrefabs[tempRandom]);
						temp.transform.SetParent(itemstrans);
						temp.transform.localPosition = new Vector2 (DataConst.ONE_STEP*tempX,DataConst.ONE_STEP*tempY);
                        temp.GetComponent<Item>().pos = new Vector2 (tempX,tempY);
						inititemlist.Add(temp.GetComponent<Item>());
						itemlist[tempX, tempY] = temp.GetComponent<Item>();
					
						Walls[tempX, tempY].Refresh(WallType.FLOOR, floorType, 0, false, 0);
						if (GameManager.Instance.characterIndex == 2)
							temp.GetComponent<Item>().Init(player.position,true);
						else
							temp.GetComponent<Item>().Init(player.position);
                    }
				}
				else if(i==3)
				{
                    // The exit goes within three cells of the outer corner of the room from
                    // iteration 3, along either its outer floor row or its outer floor column. For
                    // slot 0 that is x roomWidth1..roomWidth1+2 on row roomHeight1+1, or column
                    // roomWidth1 at y roomHeight1+1..+3. Draws repeat until a free cell is found.
                    bool searching = true ;
                    //XY坐标赋值
                    while (searching)
                    {
                        switch (tempRandom)
                        {
                            case 0:
                                if (Random.Range(0, 2) == 0)
                                {
                                    tempX = Random.Range(roomWidth1, roomWidth1 + 3);
                                    tempY = roomHeight1 + 1;
                                }
                                else
                                {
                                    tempY = Random.Range(roomHeight1 + 1, roomHeight1 + 4);
                                    tempX = roomWidth1;
                                }
                                break;
                            case 1:
                                if (Random.Range(0, 2) == 0)
                                {
                                    tempX = Random.Range(roomWidth2 - 2, roomWidth2 + 1);
                                    tempY = roomHeight2 + 1;
                                }
                                else
                                {
                                    tempY = Random.Range(roomHeight2 + 1, roomHeight2 + 4);
                                    tempX = roomWidth2;
                                }
                                break;
                            case 2:
                                if (Random.Range(0, 2) == 0)
                                {
                                    tempY = roomHeight3;
                                    tempX = Random.Range(roomWidth3 - 2, roomWidth3 + 1);
                                }
                                else
                                {
                                    tempY = Random.Range(roomHeight3 - 2, roomHeight3 + 1);
                                    tempX = roomWidth3;
                                }
                                break;
                            default:
                                if (Random.Range(0, 2) == 0)
                                {
                                    tempY = roomHeight4;
                                    tempX = Random.Range(roomWidth4, roomWidth4 + 3);
                                }
                                else
                                {
                                    tempY = Random.Range(roomHeight4 - 2, roomHeight4 + 1);
                                    tempX = roomWidth4;
                                }
                                break;
                        }
                        if (flag[tempX, tempY] == 0)
                        {
                            // Flag 6 reserves the exit cell. CreateEntrance(pos) places a Normal
                            // entrance there, which RefreshByPlayer turns into a win.
                            flag[tempX, tempY] = 6;
                            searching = false;
                            CreateEntrance(new Vector2(tempX, tempY));
							//5层生成Boss
					if (level%5==4)
					{
                        //初始化怪的范围
                          for(int p=tempX-2;p<=tempX+2;p++){
                              // Every fifth floor (level % 5 == 4, shown as floors 5, 10, 15 ...),
                              // the boss stands on the exit cell itself. The 5x5 block around it,
                              // clipped to the grid, is flagged 5 so no items, obstacles or
                              // monsters are placed there.
                              for(int q=tempY-2;q<=tempY+2;q++){
                                if(p>=0&&p<=DataConst.COLS-1&&q>=0&&q<=DataConst.ROWS-1)
                                {
                                    flag[p, q] = 5;
                                }
							}
						}

						// The boss prefab comes from CreateBossByLevel. Its position is lowered by
						// TUNING_BY_PIVOT like every enemy, and it is tracked in both lists and in
						// boss so ShowDes can refresh it.
						temp=CreateBossByLevel(level);
						temp.transform.SetParent (enemystrans);
						temp.transform.position = new Vector2 (DataConst.ONE_STEP*tempX, DataConst.ONE_STEP*tempY-DataConst.TUNING_BY_PIVOT);
						temp.GetComponentInChildren<Enemy>().pos = new Vector2 (tempX,tempY);
						inititemlist.Add (temp.GetComponentInChildren<Enemy>());
						enemyList.Add (temp.GetComponentInChildren<Enemy>());
						// Boss strength is level, plus (level-30)/5*2 above 34, minus 7 from 20
						// on, plus level-50 above 50 and level-100 above 100. Level 40 gives
						// 40+4-7 = 37; level 60 gives 60+12-7+10 = 75. Below 20, fixed bands
						// replace the formula: boss levels 4, 9, 14 and 19 draw 5..6, 5..6, 6..7
						// and 9..10.
						int enemyLevel=level+(level>34?(level-30)/5*2:0)-(level>=20?7:0) +(level>50?level-50:0)+(level>100?level-100:0);
                        if (level >= 2 && level < 4)
                            enemyLevel = 4;
						if(level>=4&&level<9)
							enemyLevel=Random.Range(5,6+1);
						if(level>=9&&level<=13)
							enemyLevel=Random.Range(5,6+1);//12
						if(level>=13&&level<17)
							enemyLevel=Random.Range(6,7+1);//15
						if(level>=17&&level<18)
							enemyLevel=Random.Range(7,8+1)+1;//19，24
						if(level>=18&&level<20)
							enemyLevel=Random.Range(8,9+1)+1;//19，24
                            
                        //层级重新选择
						temp.GetComponentInChildren<Enemy> ().Init (enemyWall, player,enemyLevel,level,tempX,tempY);
                        // The boss cell joins enemyWall after Init. targetPos records the cell
                        // that ShowDes measures the sight distance from.
                        enemyWall[tempX, tempY] = true;
								boss = temp.GetComponentInChildren<Enemy>();
					boss.targetPos = new Vector2 (tempX, tempY);
                }

                        }
                    }
                }
                else
                {
                    // Iteration 0: from level 21 on, superIndex grows by 0.3 to 0.49 per floor,
                    // and each time it passes 1 a special enemy is placed and 1 is subtracted. For
                    // example, three floors at 0.4 reach 1.2 on the third, giving one spawn and
                    // 0.2 carried over.
                    if (level > 20)
                        superIndex +=  Random.Range(0.3f, 0.49f);
                    if (superIndex > 1f)
                    {
                        superIndex--;
                        bool searching = true;
                        //XY坐标赋值
                        while (searching)
                        {
                            switch (tempRandom)
                            {
                                case 0:
                                    if (Random.Range(0, 2) == 0)
                                    {
                                        tempX = Random.Range(roomWidth1, roomWidth1 + 3);
                                        tempY = roomHeight1 + 1;
                                    }
                                    else
                                    {
                                        tempY = Random.Range(roomHeight1 + 1, roomHeight1 + 4);
                                        tempX = roomWidth1;
                                    }
                                    break;
                                case 1:
                                    if (Random.Range(0, 2) == 0)
                                    {
                                        tempX = Random.Range(roomWidth2 - 2, roomWidth2 + 1);
                                        tempY = roomHeight2 + 1;
                                    }
                                    else
                                    {
                                        tempY = Random.Range(roomHeight2 + 1, roomHeight2 + 4);
                                        tempX = roomWidth2;
                                    }
                                    break;
                                case 2:
                                    if (Random.Range(0, 2) == 0)
                                    {
                                        tempY = roomHeight3;
                                        tempX = Random.Range(roomWidth3 - 2, roomWidth3 + 1);
                                    }
                                    else
                                    {
                                        tempX = roomWidth3;
                                        tempY = Random.Range(roomHeight3 - 2, roomHeight3 + 1);
                                    }
                                    break;
                                default:
                                    if (Random.Range(0, 2) == 0)
                                    {
                                        tempY = roomHeight4;
                                        tempX = Random.Range(roomWidth4, roomWidth4 + 3);
                                    }
                                    else
                                    {
                                        tempX = roomWidth4;
                                        tempY = Random.Range(roomHeight4 - 2, roomHeight4 + 1);
                                    }
                                    break;
                            }
                            // The special enemy uses the same corner search as the exit. Its cell
                            // and its four neighbours are flagged 5 to keep loot and monsters off
                            // them.
                            if (flag[tempX, tempY] == 0)
                            {
                                searching = false;
                                flag[tempX, tempY] = 5;
                                flag[tempX - 1, tempY] = 5;
                                flag[tempX+1, tempY] = 5;
                                flag[tempX, tempY+1] = 5;
                                flag[tempX, tempY-1] = 5;
                                temp = Instantiate(monsterSuper);
                                temp.transform.SetParent(enemystrans);
                                temp.transform.position = new Vector2(DataConst.ONE_STEP * tempX, DataConst.ONE_STEP * tempY - DataConst.TUNING_BY_PIVOT);
                                temp.GetComponentInChildren<Enemy>().pos = new Vector2(tempX, tempY);
                                inititemlist.Add(temp.GetComponentInChildren<Enemy>());
                                enemyList.Add(temp.GetComponentInChildren<Enemy>());
                                // Special strength starts from the larger of the stored best level
                                // and the current level, adds 0 or 1, adds (level-30)/5 above 34,
                                // adds the level-50 and level-100 terms, and subtracts 10. At
                                // level 40 with a stored 45, that gives 45 + 0..1 + 2 - 10 = 37 or
                                // 38.
                                int enemyLevel = (PlayerPrefs.GetInt("devildom_level") > level? PlayerPrefs.GetInt("devildom_level") : level) +Random.Range(0,2) +(level > 34 ? (level - 30) / 5 : 0) - 10 + (level > 50 ? level - 50 : 0) + (level > 100 ? level - 100 : 0);
                                //层级重新选择
                                temp.GetComponentInChildren<Enemy>().Init(enemyWall, player, enemyLevel, level, 0, 0);
                                enemyWall[tempX, tempY] = true;
                                special = temp.GetComponentInChildren<Enemy>();
                            }
                        }
                    }
                    // Chest for the room from iteration 0. It always uses the corridor-avoiding
                    // box, and its tier rules match the iteration-2 chest.
                    if (!CeShiBaoXiang)
                    {
                        //清空障碍,坐标修改,物体渲染层级修改,4层之后有随机宝箱
                        switch (tempRandom)
                        {
                            case 0:
                                tempX = Random.Range(roomWidth1, 13);
                                tempY = Random.Range(roomHeight1, 8);
                                break;
                            case 1:
                                tempX = Random.Range(20, roomWidth2 + 1);
                                tempY = Random.Range(roomHeight2, 8);
                                break;
                            case 2:
                                tempX = Random.Range(20, roomWidth3 + 1);
                                tempY = Random.Range(15, roomHeight3 + 1);
                                break;
                            default:
                                tempX = Random.Range(roomWidth4, 13);
                                tempY = Random.Range(15, roomHeight4 + 1);
                                break;
                        }
                        while (flag[tempX, tempY] != 0)
                        {
                            switch (tempRandom)
                            {
                                case 0:
                                    tempX = Random.Range(roomWidth1, 13);
                                    tempY = Random.Range(roomHeight1, 8);
                                    break;
                                case 1:
                                    tempX = Random.Range(20, roomWidth2 + 1);
                                    tempY = Random.Range(roomHeight2, 8);
                                    break;
                                case 2:
                                    tempX = Random.Range(20, roomWidth3 + 1);
                                    tempY = Random.Range(15, roomHeight3 + 1);
                                    break;
                                default:
                                    tempX = Random.Range(roomWidth4, 13);
                                    tempY = Random.Range(15, roomHeight4 + 1);
                                    break;
                            }
                        }
                        tempRandom = Random.Range(0, (level / DataConst.Chest_By_Level + 1 > 4 ? 4 : level / DataConst.Chest_By_Level + 1));
                        if (GameManager.Instance.petIndex == 11 && Random.Range(1, 11) <= DataConst.Chest_Up_Rate)
                        {
                            tempRandom = tempRandom + 1 > 3 ? 3 : tempRandom + 1;
                        }
                        if (GameManager.Instance.characterIndex <= 2 && tempRandom > 1)
                            tempRandom = 1;
                        if (GameManager.Instance.characterIndex > 3 && tempRandom == 0) tempRandom = 1;
                        flag[tempX, tempY] = 3;
                        temp = Instantiate(chestPrefabs[tempRandom]);
                        temp.transform.SetParent(itemstrans);
                        temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * tempX, DataConst.ONE_STEP * tempY);
						temp.GetComponent<Item>().pos = new Vector2 (tempX,tempY);
						inititemlist.Add(temp.GetComponent<Item>());
						itemlist[tempX, tempY] = temp.GetComponent<Item>();
						
						Walls[tempX, tempY].Refresh(WallType.FLOOR, floorType, 0, false, 0);
						if (GameManager.Instance.characterIndex == 2)
							temp.GetComponent<Item>().Init(player.position,true);
						else
							temp.GetComponent<Item>().Init(player.position);
                    }
                }
			}
			//生成向下的障碍物
            for (int j = 0; j < DataConst.COLS; j++)
            {
                // Row 11 is the horizontal corridor and is always in enemyWall. Strictly between
                // the inner edges of the rooms above and below, each cell becomes an obstacle with
                // chance 3 in 4. The remaining cells of the whole span, widened by one, become
                // walls.
                enemyWall[j,11]=true;
				if(Random.Range(0,4)!=0&&j>Mathf.Max(roomWidth1,roomWidth4)&&j<Mathf.Min(roomWidth2,roomWidth3))
				{
					flag[j, 11] = 2;
					temp = Instantiate(obticalPrefab);
					obticals[j, 11] = true;
					temp.transform.SetParent(obticalstrans);
					temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * j, DataConst.ONE_STEP*11);
					temp.GetComponent<Obtical>().pos = new Vector2 (j,11);
					inititemlist.Add (temp.GetComponent<Obtical> ());
					temp.GetComponent<Obtical> ().SetFloorType(floorType);
                    Walls[j, 11].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                    // Corridor-row obstacles get the fixed order 391, which is 500 - 11*10 + 1.
                    temp.GetComponent<SpriteRenderer>().sortingOrder = 391;
                    mapBlock[j, 11] = temp.GetComponent<Obtical>();
				}
                else if (j >= Mathf.Min(roomWidth1, roomWidth4) - 1 && j <= Mathf.Max(roomWidth2, roomWidth3) + 1)
                {
                    flag[j, 11] = 1;
                    // The Wall's fourth Refresh argument is true only within the span between the
                    // inner room edges, the same span where obstacles may appear.
                    if (j >= Mathf.Max(roomWidth1, roomWidth4) && j <= Mathf.Min(roomWidth2, roomWidth3))
                    {
                        Walls[j, 11].Refresh(WallType.OUT_Wall, floorType, 11, true, j);
                    }
                    else
                        Walls[j, 11].Refresh(WallType.OUT_Wall, floorType, 11, false, j);
                }
            }
            // Column 16 is the vertical corridor and is built the same way over rows. Row 11 is
            // skipped because the loop above already handled the crossing.
            for (int j = 0; j < DataConst.ROWS; j++)
            {
                if (j == 11)
                    continue;
                enemyWall[16, j] = true;
                if (Random.Range(0, 4) != 0 && j>Mathf.Max(roomHeight1,roomHeight2)&&j<Mathf.Min(roomHeight3,roomHeight4))
                {
                    flag[16, j] = 2;
                    temp = Instantiate(obticalPrefab);
                    temp.transform.SetParent(obticalstrans);
                    obticals[16, j] = true;
                    temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * 16, DataConst.ONE_STEP * j);
					temp.GetComponent<Obtical>().pos = new Vector2 (16,j);
					inititemlist.Add (temp.GetComponent<Obtical> ());
					temp.GetComponent<Obtical> ().SetFloorType(floorType);
                    Walls[16, j].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                    temp.GetComponent<SpriteRenderer>().sortingOrder = 500 - (j) * 10 + 1;
                    mapBlock[16, j] = temp.GetComponent<Obtical>();
                }
                else if(j<=Mathf.Max(roomHeight3,roomHeight4)+1&&j>=Mathf.Min(roomHeight1,roomHeight2)-1)
                {
                    flag[16, j] = 1;             
                    if (j <= Mathf.Min(roomHeight3, roomHeight4) && j >= Mathf.Max(roomHeight1, roomHeight2))
                        Walls[16, j].Refresh(WallType.OUT_Wall, floorType, j, true, 16);
                        else
                    Walls[16, j].Refresh(WallType.OUT_Wall, floorType, j, false, 16);
                }
            }
			//连接通道清除障碍物
            for (int j = 0; j < 4; j++)
            {
                // Gives each room a way to its neighbours. One random cell is drawn on each of the
                // four corridor arms (left and right part of row 11, lower and upper part of
                // column 16) and, if it is a wall, turned into a breakable obstacle. If the drawn
                // cell is already an obstacle, nothing changes.
                switch (j)
                {
                    case 0:
                        tempX = Random.Range(Mathf.Max(roomWidth1, roomWidth4), 16);
						tempY = 11;
                        break;
                    case 1:
                        tempX = Random.Range(17, Mathf.Min(roomWidth2, roomWidth3));
						tempY = 11;
                        break;
                    case 2:
                        tempX = 16;
                        tempY = Random.Range(Mathf.Max(roomHeight1, roomHeight2), 11);
                        break;
                    default:
                        tempX = 16;
                        tempY = Random.Range(12, Mathf.Min(roomHeight3, roomHeight4));
                        break;
                }     
                if (flag[tempX, tempY] == 1)
                {
                    flag[tempX, tempY] = 2;
                    temp=Instantiate (obticalPrefab);
                    temp.transform.SetParent(obticalstrans);
					temp.transform.localPosition = new Vector2(DataConst.ONE_STEP *tempX, DataConst.ONE_STEP * tempY);
					temp.GetComponent<Obtical>().pos = new Vector2 (tempX,tempY);
					inititemlist.Add (temp.GetComponent<Obtical> ());
					temp.GetComponent<Obtical> ().SetFloorType(floorType);
                    Walls[tempX, tempY].Refresh(WallType.FLOOR, floorType, 0, false, 0);
                    temp.GetComponent<SpriteRenderer>().sortingOrder = 500 -(tempY) * 10 + 1;
                    mapBlock[tempX, tempY] = temp.GetComponent<Obtical>();
                }
            }
			// Number of loose items: DataConst.Item_Num plus 0..5, or 3 + level/3 below level 15
			// (level 7 gives 5).
			int itemnum = DataConst.Item_Num+Random.Range(0, 6);
            if (level < 15)
                itemnum = 3 + level / 3;
            //物品分配
#region 物品分配
            tempRandom = Random.Range(GameManager.Instance.itemConfig.itemRate[2] + 1, GameManager.Instance.itemConfig.itemRate[7] + 1);
            // Food budget. Each food roll adds 1 or 2, and food is only placed while the total is
            // at most 2; later food rolls become coins. For example, a first food roll adding 2
            // places food, and a second adding 1 raises the total to 3 and gives a coin instead.
            int zhouwei=0;
            // Only the first torch roll of a floor gives a torch: small with 90 % chance above
            // level 15, 96 % at or below. Later torch rolls give a small coin.
            bool firstTorch = true;

            // The roll read here starts in (itemRate[2], itemRate[7]], so the first item always
            // comes from the food bands. Every later roll is 1..100. itemRate works as rising
            // thresholds: a roll r falls in band k when itemRate[k-1] < r <= itemRate[k].
            while (itemnum > 0)
            {//加小火把

                // Candidate cells are drawn over the box spanning all four rooms. A cell is
                // accepted only if it is free and none of its eight neighbours is a spawn cell, so
                // nothing lies right beside where the player appears. Each accepted cell is
                // flagged 10.
                tempX = Random.Range(Mathf.Min(roomWidth1, roomWidth4), Mathf.Max(roomWidth2, roomWidth3) + 1);
                tempY = Random.Range(Mathf.Min(roomHeight1, roomHeight2), Mathf.Max(roomHeight3, roomHeight4) + 1);
                //添加了障碍物，玩家黑暗区域，特效区域障碍不可能，玩家照成的
                if (flag[tempX, tempY] == 0&& flag[tempX - 1, tempY] != 7&& flag[tempX -1, tempY - 1] != 7 && flag[tempX -1, tempY +1] != 7 &&  flag[tempX, tempY - 1] != 7 && flag[tempX, tempY +1] != 7 &&  flag[tempX+ 1, tempY] != 7 && flag [tempX+ 1, tempY - 1] != 7 && flag[tempX+ 1, tempY +1] != 7) {
					itemnum--;
					flag[tempX, tempY] = 10;
                    // Above level 15 the roll picks a torch (up to itemRate[2]), one of five food
                    // sizes (bands 3 to 7), coins (bands 8 and 9) or diamonds (bands 10 and 11).
                    if (level > 15)
                    {

                        if (tempRandom > GameManager.Instance.itemConfig.itemRate[0] && tempRandom <= GameManager.Instance.itemConfig.itemRate[2])
                        {//加小火把

                            if (firstTorch)
                            {
                                if (Random.Range(0, 100) < 90)
                                    temp = Instantiate(torch00Prefab);
                                else temp = Instantiate(torch01Prefab);
                                firstTorch = false;
                            }
                            else
                                temp = Instantiate(coin00Prefab);
                        }//加小火把
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[2] && tempRandom <= GameManager.Instance.itemConfig.itemRate[3])
                        {
                            //物品是血上限四个，是血上限和小火把都行的，或者对应类型的，总共数量不能大于上限
                            zhouwei++;
                            if (zhouwei <= 2)
                                temp = Instantiate(hpPrefabs[0]);
                            else
                                temp = Instantiate(coin00Prefab);
                        }
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[3] && tempRandom <= GameManager.Instance.itemConfig.itemRate[4])
                        {
                            // Larger food weighs more: 7 in 10 rolls add 2 to the budget, so a
                            // single such item can use it all up.
                            if (Random.Range(1, 11) <= 7)
                                zhouwei += 2;
                            else
                                zhouwei++;
                            if (zhouwei <= 2)
                                temp = Instantiate(hpPrefabs[1]);
                            else
                                temp = Instantiate(coin00Prefab);
                        }
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[4] && tempRandom <= GameManager.Instance.itemConfig.itemRate[5])
                        {
                            if (Random.Range(1, 11) <= 7)
                                zhouwei += 2;
                            else
                                zhouwei++;
                            if (zhouwei <= 2)
                                temp = Instantiate(hpPrefabs[2]);
                            else
                                temp = Instantiate(coin01Prefab);
                        }
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[5] && tempRandom <= GameManager.Instance.itemConfig.itemRate[6])
                        {
                            if (Random.Range(1, 11) <= 7)
                                zhouwei += 2;
                            else
                                zhouwei++;
                            if (zhouwei <= 2)
                                temp = Instantiate(hpPrefabs[3]);
                            else
                                temp = Instantiate(coin01Prefab);
                        }
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[6] && tempRandom <= GameManager.Instance.itemConfig.itemRate[7])
                        {
                            if (Random.Range(1, 11) <= 7)
                                zhouwei += 2;
                            else
                                zhouwei++;
                            if (zhouwei <= 2)
                                temp = Instantiate(hpPrefabs[4]);
                            else
                                temp = Instantiate(coin01Prefab);
                        }
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[7] && tempRandom <= GameManager.Instance.itemConfig.itemRate[8])
                        {
                            temp = Instantiate(coin00Prefab);
                        }
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[8] && tempRandom <= GameManager.Instance.itemConfig.itemRate[9])
                            temp = Instantiate(coin01Prefab);
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[9] && tempRandom <= GameManager.Instance.itemConfig.itemRate[10])
                        {
                            // In itempay mode diamond_0 is replaced by coin_0 here, and diamond_1
                            // by coin_1 in the next band.
                            if (GameManager.Instance.itempay)
                                temp = Instantiate(coin00Prefab);
                            else
                                temp = Instantiate(diamond00Prefab);
                        }
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[10] && tempRandom <= GameManager.Instance.itemConfig.itemRate[11])
                        {
                            if (GameManager.Instance.itempay)
                                temp = Instantiate(coin01Prefab);
                            else
                                temp = Instantiate(diamond01Prefab);
                        }
                    }
                    else
                    {
                        // At or below level 15: up to itemRate[2] gives a torch, up to itemRate[5]
                        // small food, up to itemRate[7] the next food size (3 in 10 of those rolls
                        // cost 2), and anything higher a small coin.
                        if (tempRandom > 0 && tempRandom <= GameManager.Instance.itemConfig.itemRate[2])
                        {//加小火把
                            if (firstTorch)
                            {
                                if (Random.Range(0, 100) < 96)
                                    temp = Instantiate(torch00Prefab);
                                else temp = Instantiate(torch01Prefab);
                                firstTorch = false;
                            }
                            else
                                temp = Instantiate(coin00Prefab);
                        }//加小火把
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[2] && tempRandom <= GameManager.Instance.itemConfig.itemRate[5])
                        {
                            zhouwei++;
                            if (zhouwei <= 2)
                                temp = Instantiate(hpPrefabs[0]);
                            else
                                temp = Instantiate(coin00Prefab);
                        }
                        else if (tempRandom > GameManager.Instance.itemConfig.itemRate[5] && tempRandom <= GameManager.Instance.itemConfig.itemRate[7])
                        {
                            if (Random.Range(1, 11) <= 3)
                                zhouwei += 2;
                            else
                                zhouwei++;
                            if (zhouwei <= 2)
                                temp = Instantiate(hpPrefabs[1]);
                            else
                                temp = Instantiate(coin00Prefab);
                        }
                        else
                            temp = Instantiate(coin00Prefab);
                    }
                    // Every loose item is registered in inititemlist, for CanMove and ShowDes, and
                    // in itemlist, for drop placement. Init receives the player position;
                    // character 2 passes the extra true.
                    temp.transform.SetParent (itemstrans);
					temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * tempX, DataConst.ONE_STEP * tempY);
					temp.GetComponent<Item>().pos=new Vector2(tempX, tempY);
					inititemlist.Add(temp.GetComponent<Item>());
					itemlist[tempX, tempY] = temp.GetComponent<Item>();
					if (GameManager.Instance.characterIndex == 2)
						temp.GetComponent<Item>().Init(player.position,true);
					else
						temp.GetComponent <Item>().Init(player.position);
					// The next item's roll, 1..100. It is drawn only after a cell has been
					// accepted.
					tempRandom = Random.Range(1, 101);
				}
			}
            // Holds whatever is hidden inside the obstacle currently being placed.
            GameObject barrel=null;
			// shi enables the bonus counts for bombs, traps and mystery items on this floor: a
			// Banzi_Rate in 101 chance, and only above level 15.
			bool shi=Random.Range(0,101)<DataConst.Banzi_Rate&&level>15;
			//生成数量
			int wallnum = Random.Range(DataConst.Wall_Min, DataConst.Wall_Max);
			// Coins and monsters hidden in obstacles. Below level 15 the obstacle count grows with
			// the level, and half the obstacles (rounded down) hold coins.
			int moneynum=DataConst.Money_In_Box+Random.Range(0,4);
            int monsterInBox = Random.Range(DataConst.Wall_Monster_Min, DataConst.Wall_Monster_Max + 1);
            if (level < 15)
            {
                wallnum = Random.Range(DataConst.Wall_Min_Small + level,DataConst.Wall_Max_Small + level);
                moneynum = wallnum / 2;
            }
            // No boxed monsters below level 10, and exactly one from level 10 to 15.
            if (level < 10)
            {
                monsterInBox = 0;
            }else if (level >= 10&&level<16)
            {
                monsterInBox=1;
            }
            bool ban = false;
			// The extra bomb count needs shi and level 30 or more.
			if (shi&&level>=30)
			{
                ban = Random.Range(0, 100) <= DataConst.ZhaDan_Ban;
			}
            // Level 15 keeps the default bomb and mystery counts because neither branch below
            // covers it. Levels 16..21 get no base bombs, but a 1 in 2 chance of one.
            int bombinBox = Random.Range(DataConst.Wall_Bomb_Min, DataConst.Wall_Bomb_Max + 1)+(ban ? DataConst.ZhaDan_Ban_Num : 0);
			int shadownum=Random.Range(1,4);
            if (level < 15)
            {
                bombinBox = 0;
                shadownum = Random.Range(0, 2);
            }
            else  if(level >= 16&&level<22)
            {
                bombinBox = 0;
                shadownum = Random.Range(0, 3);
                if (Random.Range(0, 2) == 0)
                    bombinBox++;
            }
#region  生成宝箱
			// Places obstacles and fills them in priority order: coins until moneynum is spent,
			// then boxed monsters, then bombs, then mystery items, then nothing. For example, 10
			// obstacles with 5 coins, 1 monster, 0 bombs and 1 mystery give 5 coin boxes, 1
			// monster box, 1 mystery box and 3 empty ones.
			while (wallnum > 0) {
				tempX = Random.Range(Mathf.Min(roomWidth1, roomWidth4), Mathf.Max(roomWidth2, roomWidth3) + 1);
				tempY = Random.Range(Mathf.Min(roomHeight1, roomHeight2), Mathf.Max(roomHeight3, roomHeight4) + 1);
				if (flag[tempX, tempY] == 0)
				{
					obticals[tempX, tempY] = true;
					// Drawn before the contents are chosen. Only the coin branch uses it,
					// comparing 0..99 against the rate thresholds.
					tempRandom=Random.Range(0,100);
					//连接对象障碍，标记占位符
					flag[tempX, tempY] = 2;
					//出现障碍物
					wallnum --;
					temp = Instantiate(obticalPrefab);
					temp.transform.SetParent(obticalstrans);
					temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * tempX, DataConst.ONE_STEP * tempY);
						temp.GetComponent<Obtical>().pos = new Vector2 (tempX,tempY);
						temp.GetComponent<SpriteRenderer>().sortingOrder =500-tempY*10+1;
						temp.GetComponent<Obtical> ().SetFloorType(floorType);
					mapBlock [tempX, tempY] = temp.GetComponent<Obtical> ();
					enemyWall [tempX, tempY] = true;
                    //不进包含小金币，小钻石和大钻石
                    if (moneynum > 0)
                    {
                        moneynum--;
                        if(GameManager.Instance.itempay==false)
                        {			//宽容
                if(tempRandom>=0&&tempRandom<DataConst.Little_Gold_Rate)
                                                {							//小金币
                                    barrel = Instantiate (coin00Prefab);
                                }
                            else if(tempRandom>=DataConst.Little_Gold_Rate&&tempRandom<DataConst.Little_Diamond_Rate)
                                {						//小钻石
                                    barrel = Instantiate (diamond00Prefab);

                            }
                        }
                        else
                        {
                            if (tempRandom >= 0 && tempRandom < DataConst.Little_Gold_Rate_Dandian)
                            {							//小金币
                                barrel = Instantiate(coin00Prefab);
                            }
                            else if (tempRandom >= DataConst.Little_Gold_Rate_Dandian && tempRandom < DataConst.Little_Diamond_Rate_Dandian)
                            {						//小钻石
                                // Diamond chance scales with the stored devildom_diamend value v:
                                // Random.Range(0, (int)(2 * v)) == 0. The default 1 gives 1 in 2,
                                // and a stored 2 gives 1 in 4. A diamond also sets the obstacle's
                                // coin flag.
                                if ((Random.Range(0, (int)(2 * PlayerPrefs.GetFloat("devildom_diamend", 1)))) == 0)
                                {
                                    barrel = Instantiate(diamond00Prefab);
                                    temp.GetComponent<Obtical>().coin = true;
                                }
                                else
                                    barrel = Instantiate(coin00Prefab);
                            }
                        }
                        // The content shares the obstacle's cell and itemlist slot, and is
                        // registered in inititemlist before the obstacle.
                        barrel.transform.SetParent (itemstrans);
                        barrel.transform.localPosition = new Vector2 (DataConst.ONE_STEP*tempX,DataConst.ONE_STEP*tempY);
						barrel.GetComponent<Item>().pos=new Vector2(tempX, tempY);
						inititemlist.Add(barrel.GetComponent<Item>());
						itemlist[tempX, tempY] = barrel.GetComponent<Item>();
						if (GameManager.Instance.characterIndex == 2)
							barrel.GetComponent<Item>().Init(player.position,true);
						else
							barrel.GetComponent<Item>().Init(player.position);
                     }
                    //玩家进入造成敌人伤害
                    else if (monsterInBox > 0)
                    {
                        monsterInBox--;
                        // Boxed monsters use index 8 into the floor's monster list, or a random
                        // entry when the list is shorter. They start with tp1 of 1 or 2, are
                        // marked InTheBox, and are linked to the obstacle through its enemy field.
                        barrel = CreateMonsterByLevel(level,8);
                        barrel.transform.SetParent (enemystrans);
                        barrel.transform.position=new Vector2(DataConst.ONE_STEP*tempX,DataConst.ONE_STEP*tempY-DataConst.TUNING_BY_PIVOT);
						barrel.GetComponentInChildren<Enemy>().pos = new Vector2 (tempX,tempY);

						inititemlist.Add (barrel.GetComponentInChildren<Enemy>());
						enemyList.Add (barrel.GetComponentInChildren<Enemy> ());
						int tp1=Random.Range(1,3);
						// Same strength formula as roaming monsters, but with tp1 of 1 or 2. Below
						// level 20 the fixed bands are one higher; for example, below level 9 it
						// draws 4..5 and adds 1.
						int enemyLevel=level+tp1-1+(level>34?(level-30)/5*2:0) -(level>=20?9:0)+( level>50 ? level - 50 : 0) + (level > 100 ? level - 100 : 0);
                        if (level<9)
                        enemyLevel = Random.Range(4, 5+1)+1;
						if(level>=9&&level<=13)
						enemyLevel=Random.Range(5,6+1)+1;
						if(level>=13&&level<17)
						enemyLevel=Random.Range(6,7+1)+1;
						if(level>=17&&level<18)
						enemyLevel=Random.Range(7,8+1)+1;
						if(level>=18&&level<20)
						enemyLevel=Random.Range(8,9+1)+1;
						barrel.GetComponentInChildren<Enemy> ().Init (enemyWall, player,enemyLevel,level,0,0,tp1);
						barrel.GetComponentInChildren<Enemy>().InTheBox(true);
                        temp.GetComponent<Obtical>().enemy = barrel.GetComponentInChildren<Enemy>();
						}
                    //不进资源，进去炸弹 
                    else if (bombinBox > 0)
                    {
                        bombinBox --;
                        // A bomb box holds no object; the Obtical's bomb flag carries the bomb.
                        temp.GetComponent<Obtical>().bomb = true;
					}
                    //不进资源，进去神秘物品
                    else if (shadownum > 0)
                    {
                        // Mystery contents are parented to the trap group and drawn at order 500 -
                        // y*10, just under the obstacle's order.
                        shadownum --;
                        barrel =Instantiate(mysteryPrefab);        
                        barrel.transform.SetParent(trapstrans);
						barrel.transform.localPosition = new Vector2 (DataConst.ONE_STEP*tempX,DataConst.ONE_STEP*tempY);
						barrel.GetComponent<Item>().pos = new Vector2(tempX, tempY);
						barrel.GetComponent<SpriteRenderer>().sortingOrder=500-tempY*10;
						inititemlist.Add(barrel.GetComponent<Item>());
						itemlist[tempX, tempY] = barrel.GetComponent<Item>();
						if (GameManager.Instance.characterIndex == 2)
							barrel.GetComponent<Item>().Init(player.position,true);
						else
							barrel.GetComponent<Item>().Init(player.position);
								}
						// Added after any contents, so the obstacle has the higher list index and
						// CanMove's backward scan meets it before what it hides.
						inititemlist.Add (temp.GetComponent<Obtical>());
					}
				}
#endregion
#region 生成陷阱器
			// Trap count: none below level 11, 0..1 for levels 11..25, 1..3 from 26. Trap_Ban_Num
			// is added when shi holds above level 35 and the Trap_Ban roll succeeds.
			ban = false;
			if (shi&&level>35)
			{
                ban = Random.Range(0, 100) <= DataConst.Trap_Ban;
			}
			int trapnum =Random.Range (1,4)+ (ban ? DataConst.Trap_Ban_Num : 0);
            if (level < 11)
            {
                trapnum = 0;
            }else if (level >= 11&&level<26)
            {
                trapnum = Random.Range(0,2);
            }
			while (trapnum>0)
			{
                // Traps keep two cells inside the outer box edges: x runs from the smallest left
                // edge + 2 up to the largest right edge - 2, and y likewise.
                tempX = Random.Range(Mathf.Min(roomWidth1,roomWidth4)+2, Mathf.Max(roomWidth2,roomWidth3) - 1);
				tempY = Random.Range(Mathf.Min(roomHeight1,roomHeight2)+2, Mathf.Max(roomHeight3,roomHeight4)-1);
				if (flag[tempX, tempY] == 0)
				{
					// Flag 8 claims the cell, and the Wall switches to FLOOR_TRAP, which
					// BossDieThrow's eligibility test reads.
					flag[tempX, tempY] = 8;
					trapnum--;
					tempRandom=Random.Range(1,101);
					temp = Instantiate(trapPrefab);
					temp.transform.SetParent(trapstrans);
					temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * tempX, DataConst.ONE_STEP * tempY);
						temp.GetComponent<Trap>().pos=new Vector2(tempX,tempY);
						temp.GetComponent<SpriteRenderer>().sortingOrder=500-tempY*10;
						inititemlist.Add(temp.GetComponent<Trap>());
						itemlist[tempX, tempY] = temp.GetComponent<Trap>();
                        Walls[tempX, tempY].Refresh(WallType.FLOOR_TRAP, floorType, 0, false, 0);

                }
            }
#endregion
#region 生成神秘物品
			ban = false;
			if (shi)
			{
                ban = Random.Range(0, 100) <= DataConst.Mystery_Ban;
			}
			// Places 0 or 1 mystery item, plus the bonus when shi holds. Like traps, they take
			// flag 8 and keep the same two-cell margin.
			int mysterynum = Random.Range(0, 2)+ (ban ? DataConst.Mystery_Ban_Num : 0);
			while (mysterynum>0)
			{
                tempX = Random.Range(Mathf.Min(roomWidth1,roomWidth4)+2, Mathf.Max(roomWidth2,roomWidth3) - 1);
				tempY = Random.Range(Mathf.Min(roomHeight1,roomHeight2)+2, Mathf.Max(roomHeight3,roomHeight4)-1);
				if (flag[tempX, tempY] == 0)
				{
					flag[tempX, tempY] = 8;
					mysterynum--;
					tempRandom=Random.Range(1,101);
					temp = Instantiate(mysteryPrefab);
					temp.transform.SetParent(trapstrans);
					temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * tempX, DataConst.ONE_STEP * tempY);
						temp.GetComponent<Item>().pos=new Vector2(tempX, tempY);
						temp.GetComponent<SpriteRenderer>().sortingOrder=500-tempY*10;
						inititemlist.Add(temp.GetComponent<Item>());
						itemlist[tempX, tempY] = temp.GetComponent<Item>();
                    if (GameManager.Instance.characterIndex == 2)
                        temp.GetComponent<Item>().Init(player.position, true);
                    else
                        temp.GetComponent<Item>().Init(player.position);
                }
            }
#endregion
			#region  生成杂兵
			// Roaming monster count: 8, or 3 + level/3 below level 15 (level 6 gives 5).
			int monnum =8;
            if (level < 15)
                monnum = 3 + level / 3;
			while (monnum > 0)
			{
                tempX = Random.Range(Mathf.Min(roomWidth1, roomWidth4), Mathf.Max(roomWidth2, roomWidth3) + 1);
                tempY = Random.Range(Mathf.Min(roomHeight1, roomHeight2), Mathf.Max(roomHeight3, roomHeight4) + 1);
                // Uses the same spawn-neighbourhood exclusion as loose items. Accepted cells are
                // flagged 5.
                if (flag[tempX, tempY] == 0 && (flag[tempX+ 1, tempY] != 7 && flag [tempX+ 1, tempY +1] != 7 &&  flag[tempX+ 1, tempY - 1] != 7 && flag[tempX, tempY +1] != 7 && flag[tempX -1, tempY +1] != 7 && flag[tempX-1, tempY - 1] != 7 && flag[tempX, tempY - 1] != 7 && flag[tempX- 1, tempY] != 7))
				{
					flag[tempX, tempY] = 5;
					monnum--;
					tempRandom=Random.Range(1,101);
                    int tp1 = Random.Range(0, 2);
						// monnum has already been decremented, so the indices passed count down:
						// for example, 5 monsters take list entries 4, 3, 2, 1 and 0.
						// CreateMonsterByLevel draws at random for an index past the end of the
						// list.
						temp = CreateMonsterByLevel(level,monnum);
						temp.transform.SetParent (enemystrans);
					temp.transform.position = new Vector2(DataConst.ONE_STEP * tempX, DataConst.ONE_STEP * tempY-DataConst.TUNING_BY_PIVOT);
					temp.GetComponentInChildren<Enemy>().pos = new Vector2 (tempX,tempY);
					inititemlist.Add (temp.GetComponentInChildren<Enemy>());
					enemyList.Add (temp.GetComponentInChildren<Enemy> ());
						// Strength is level + tp1 - 1 (tp1 is 0 or 1), plus (level-30)/5*2 above
						// 34, minus 9 from 20 on, plus the level-50 and level-100 terms. Level 40
						// with tp1 1 gives 40 + 4 - 9 = 35. Below 20 fixed bands apply, such as
						// 4..5 below level 9.
						int enemyLevel=level+tp1-1+(level>34?(level-30)/5*2:0) -(level>=20?9:0)+( level>50 ? level - 50 : 0) + (level > 100 ? level - 100 : 0);
					 if (level<9)
						enemyLevel=Random.Range(4,5+1);
					if(level>=9&&level<=13)
						enemyLevel=Random.Range(5,6+1);
					if(level>=13&&level<17)
						enemyLevel=Random.Range(6,7+1);
					if(level>=17&&level<18)
							enemyLevel=Random.Range(7,8+1);
					if(level>=18&&level<20)
							enemyLevel=Random.Range(8,9+1);
					temp.GetComponentInChildren<Enemy> ().Init (enemyWall, player,enemyLevel,level,0,0,tp1);
					// Like the boss, the monster's cell is marked in enemyWall after its Init.
					enemyWall[tempX, tempY] = true;
				}
            }     
			#endregion
#endregion
            // Labels any items next to the new spawn position.
            ShowDes();
		}
        /// <summary>
        /// Scatters a death drop of coins and diamonds around the cell the player is heading to.
        /// The centre is first pushed inside the current room so the 9x9 block fits in it; in the
        /// lower-left room it becomes at least roomWidth1 + 4 and roomHeight1 + 4. On column 16
        /// only y is moved, and on row 11 only x.
        /// </summary>
        public void DieThrow()
        {
            // Caps for valuable drops: at most 3 large, 3 medium and 8 small diamonds. Once a cap
            // is reached, that drop becomes a small coin instead.
            int diamond02Left = 3;
            int diamond01Left = 3;
            int diamond00Left = 8;
            dieThrowX = (int)player.targetpos.x;
            dieThrowY=(int)player.targetpos.y;
            if (dieThrowX<16)
            {
                if (dieThrowY <11)
                {
                    while (dieThrowX < roomWidth1 + 4)
                    {
                        dieThrowX++;
                    }
                    while (dieThrowY < roomHeight1 + 4)
                    {
                        dieThrowY++;
                    }
                }
                else if (dieThrowY > 11)
                {
                    while (dieThrowX < roomWidth4+4)
                    {
                        dieThrowX++;
                    }
                    while (dieThrowY > roomHeight4 -4)
                    {
                        dieThrowY--;
                    }
                }
                else
                {
                    while (dieThrowX < Mathf.Max(roomWidth1, roomWidth4) + 4)
                    {
                        dieThrowX++;
                    }
                }
            }
          else  if(dieThrowX>16)
            {
                if (dieThrowY <11)
                {
                    while (dieThrowX > roomWidth2 - 4)
                    {
                        dieThrowX--;
                    }
                    while (dieThrowY < roomHeight2 + 4)
                    {
                        dieThrowY++;
                    }
                }
                else if (dieThrowY > 11)
                {
                    while (dieThrowX > roomWidth3 - 4)
                    {
                        dieThrowX--;
                    }
                    while (dieThrowY > roomHeight3 - 4)
                    {
                        dieThrowY--;
                    }
                }
                else
                {
                    while (dieThrowX > Mathf.Min(roomWidth2, roomWidth3) - 4)
                    {
                        dieThrowX--;
                    }
                }
            }
            else
            {
                if (dieThrowY < 11)
                {
                    while (dieThrowY < Mathf.Max(roomHeight2, roomHeight1) + 4)
                    {
                        dieThrowY++;
                    }
                }
                else if (dieThrowY > 11)
                {
                    while (dieThrowY > Mathf.Min(roomHeight3, roomHeight4) - 4)
                    {
                        dieThrowY--;
                    }
                }
            }
            // Up to 8 cells are left empty. While blanks remain, each cell takes a blank with
            // chance 1 in 3. An ineligible cell also uses a blank when it falls through to the
            // decrement at the end.
            int blanksLeft = 8;

            for(int i=dieThrowX-4;i<=dieThrowX+4;i++){
                for(int j=dieThrowY-4;j<=dieThrowY+4;j++){
                    if (Random.Range(1, 4) == 1 && blanksLeft > 0)
                        blanksLeft--;
                        else
                        {
                            // Eligible cells are plain floor, not the player's target cell, not in
                            // enemyWall, and not holding a registered object.
                            if (i != player.targetpos.x || j != player.targetpos.y)
                                if (Walls[i, j].wallType == WallType.FLOOR && !enemyWall[i, j] && itemlist[i, j] == null)
                                {
                    // 3 in 10 drops are valuable: of those, 1 in 4 is a large diamond (code 6), 1
                    // in 4 a medium one (7) and 2 in 4 a small one (8). The remaining drops are
                    // split evenly between codes 1, 4 and 9 (coin_2, coin_1, coin_0).
                    if (Random.Range(1, 11) <= 3)
                    {
                        switch (Random.Range(1, 5))
                        {
                            case 1:
                                if (diamond02Left > 0)
                                {
                                    diamond02Left -= 1;
                                    ThrowItem(new Vector2(i, j), 6, 0, 0, true, 0);
                                }
                                else
                                    ThrowItem(new Vector2(i, j), 9, 0, 0, true, 0);
                                break;
                            case 2:
                                if (diamond01Left > 0)
                                {
                                    diamond01Left -= 1;
                                    ThrowItem(new Vector2(i, j), 7, 0, 0, true, 0);
                                }
                                else
                                    ThrowItem(new Vector2(i, j), 9, 0, 0, true, 0);
                                break;
                            case 3:
                            case 4:
                                if (diamond00Left > 0)
                                {
                                    ThrowItem(new Vector2(i, j), 8, 0, 0, true, 0);
                                    diamond00Left -= 1;
                                }
                                else
                                    ThrowItem(new Vector2(i, j), 9, 0, 0, true, 0);
                                break;
                        }
                    }
                    else { 
                        switch(Random.Range(1,4))
                        
                            {
                                case 1:
                                    ThrowItem(new Vector2(i, j), 1, 0, 0, true, 0);//铜钱
                                    break;
                                case 2:
                                    ThrowItem(new Vector2(i, j), 4, 0, 0, true, 0);//金币
                                    break;
                                case 3:
                                    ThrowItem(new Vector2(i, j), 9, 0, 0, true, 0);
                                    break;
                            }
                           }
					// continue skips the blank decrement below, so only cells that received no
					// drop reach it.
					continue;
					                                
                    }
                            blanksLeft--;
                        }
                }
            }
        }
		//boss死亡之后的宝箱设定
        public void BossDieThrow(Vector2 pos)
        {
              // Drops the boss loot on the 3x3 block around pos. The centre is first pulled one
              // cell inside the current room, the same way DieThrow uses four cells.
              int throwX=(int)pos.x;
              int throwY=(int)pos.y;

            if (throwX<16)
            {
                if (throwY <11)
                {
                    while (throwX < roomWidth1 + 1)
                    {
                        throwX++;
                    }
                    while (throwY < roomHeight1 + 1)
                    {
                        throwY++;
                    }
                }
                else if (throwY > 11)
                {
                    while (throwX < roomWidth4+ 1)
                    {
                        throwX++;
                    }
                    while (throwY > roomHeight4- 1)
                    {
                        throwY--;
                    }
                }
                else
                {
                    while (throwX < Mathf.Max(roomWidth1, roomWidth4) + 1)
                    {
                        throwX++;
                    }
                }
            }
            else if(throwX>16)
            {
                if (throwY <11)
                {
                    while (throwX > roomWidth2 - 1)
                    {
                        throwX--;
                    }
                    while (throwY < roomHeight2 + 1)
                    {
                        throwY++;
                    }
                }
                else if (throwY > 11)
                {
                    while (throwX > roomWidth3  - 1)
                    {
                        throwX--;
                    }
                    while (throwY > roomHeight3  - 1)
                    {
                        throwY--;
                    }
                }
                else
                {
                    while (throwX > Mathf.Min(roomWidth2, roomWidth3) - 1)
                    {
                        throwX--;
                    }
                }
            }
            else
            {
                if (throwY < 11)
                {
                    while (throwY <Mathf.Max(roomHeight2,roomHeight1)+ 1)
                    {
                        throwY++;
                    }
                }
                else if (throwY > 11)
                {
                    while (throwY > Mathf.Min(roomHeight3, roomHeight4)-1)
                    {
                        throwY--;
                    }
                }
            }
            // One each of coin_2 (code 1), coin_1 (code 4), food (-5) and a chest. A roll that
            // hits a type already dropped gives a small coin instead. The last argument is the
            // bombTimeMinus passed on to BombMoney.Bomb.
            int coin02Left = 1;
            int coin01Left = 1;
            int hpLeft = 1;
            int chestLeft = 1;
            for (int i = throwX - 1; i <= throwX + 1; i++)
            {
                for (int j = throwY - 1; j <= throwY + 1; j++)
                {
                    // Eligible cells are not the player's target, are floor or trap floor with no
                    // trap object, are not in enemyWall, and are not an entrance. They may already
                    // hold a loose item, but not a chest or equipment.
                    if (i != player.targetpos.x || j != player.targetpos.y)
                    if (((Walls[i, j].wallType == WallType.FLOOR_TRAP&&(itemlist[i, j] == null || itemlist[i, j] != null && !(itemlist[i, j] is Trap)))||Walls[i, j].wallType == WallType.FLOOR)
                        && !enemyWall[i, j]&&!(itemlist[i,j] is Entrance) && !(itemlist[i, j] is Trap))
                    {
                    if (itemlist[i, j] == null || (itemlist[i, j] != null && itemlist[i, j] is Item 
                        && (itemlist[i, j] as Item).itemtype != ItemType.Chest && (itemlist[i, j] as Item).itemtype != ItemType.DEFENSE && (itemlist[i, j] as Item).itemtype != ItemType.RING && (itemlist[i, j] as Item).itemtype != ItemType.WEAPON))
                    {
                            switch (Random.Range(1, 5))
                            {
                                case 1:
                                    if (coin02Left > 0)
                                    {
                                        coin02Left -= 1;
                                        ThrowItem(new Vector2(i, j), 1, 0, 0, true, 0.3f);
                                    }
                                    else
                                        ThrowItem(new Vector2(i, j), 9, 0, 0, true, 0.3f);
                                    break;
                                case 2:
                                    if (coin01Left > 0)
                                    {
                                        coin01Left -= 1;
                                        ThrowItem(new Vector2(i, j), 4, 0, 0, true, 0.3f);
                                    }
                                    else
                                        ThrowItem(new Vector2(i, j), 9, 0, 0, true, 0.3f);
                                    break;
                                case 3:
                                    if (hpLeft > 0)
                                    {
                                        hpLeft -= 1;
                                        ThrowItem(new Vector2(i, j), -5, 0, 0, true, 0.5f);
                                    }
                                    else
                                        ThrowItem(new Vector2(i, j), 9, 0, 0, true, 0.5f);
                                    break;
                                case 4:
                                    if (chestLeft > 0)
                                    {
                                        // The chest tier depends on (levelTower + 1) / 20; for
                                        // example, levelTower 45 gives 2. Code -1 is
                                        // chestPrefabs[0]. In band 0, characters 4 and up get -2
                                        // and others -1. In band 1, -2 goes to characters 4 and
                                        // up, to others half the time, or on a pet-11 upgrade.
                                        // Band 2 draws 1..3 and band 3+ draws 1..4, each raised by
                                        // a pet-11 upgrade up to the cap; characters 0-2 always
                                        // get -2 there.
                                        switch ((GameManager.Instance.levelTower + 1) / 20)
                                        {
                                            case 0:
                                                if (GameManager.Instance.characterIndex >= 4)
                                                    ThrowItem(new Vector2(i, j), -2, 0, 0, true, 0.1f);
                                                else ThrowItem(new Vector2(i, j), -1, 0, 0, true, 0.1f);
                                                break;
                                            case 1:
                                                if (GameManager.Instance.characterIndex >= 4 || Random.Range(0, 2) == 1 || GameManager.Instance.petIndex == 11 && Random.Range(1, 11) <= DataConst.Chest_Up_Rate)
                                                    ThrowItem(new Vector2(i, j), -2, 0, 0, true, 0.1f);
                                                else ThrowItem(new Vector2(i, j), -1, 0, 0, true, 0.1f);
                                                break;
                                            case 2:
                                                int sb = Random.Range(1, 4);
                                                if (GameManager.Instance.petIndex == 11 && Random.Range(1, 11) <= DataConst.Chest_Up_Rate)
                                                {
                                                    sb = sb + 1 > 3 ? 3 : sb + 1;
                                                }
                                                if (GameManager.Instance.characterIndex <= 2)
                                                    ThrowItem(new Vector2(i, j), -2, 0, 0, true, 0.1f);
                                                else 
                                                    ThrowItem(new Vector2(i, j), -sb, 0, 0, true, 0.1f);
                                                break;
                                            default:
                                                int sc = Random.Range(1, 5);
                                                if (GameManager.Instance.petIndex == 11 && Random.Range(1, 11) <= DataConst.Chest_Up_Rate)
                                                {
                                                    sc = sc + 1>4?4:sc+1;
                                                }
                                                if (GameManager.Instance.characterIndex <= 2)
                                                    ThrowItem(new Vector2(i, j), -2, 0, 0, true, 0.1f);
                                                else
                                                    ThrowItem(new Vector2(i, j), -sc, 0, 0, true, 0.1f);
                                                break;
                                        }
                                        chestLeft -= 1;
                                    }
                                    else
                                        ThrowItem(new Vector2(i, j), 9, 0, 0, true, 0.5f);
                                    break;
                            }
                        }
                        }
                    }
                }
		}

        //鸡生成的道具，会有爆炸效果

        public void ThrowItem(Vector2 pos, int itemIndex,int weaponSpriteIndex=0,int defenseLevel=0,bool bomb=false,float bombTimeMinus=0)
        {
            // Spawns one item from a numeric code and registers it at pos. Negative codes pick
            // chests -1..-4 (chestPrefabs 0..3) or food -5 (hpPrefabs[0]). For those codes,
            // itemIndex / 10 is 0 under C#'s truncating division and itemIndex % 10 is negative,
            // so the single-digit switch below matches nothing and the chosen prefab stays.
            if (itemIndex < 0)
            {
                switch (itemIndex)
                {
                    case -1://铁宝箱
                        temp = Instantiate(chestPrefabs[0]);
                        break;
                    case -2://银宝箱
                        temp = Instantiate(chestPrefabs[1]);
                        break;
                    case -3://金宝箱
                        temp = Instantiate(chestPrefabs[2]);
                        break;
                    case -4://四级宝箱
                        temp = Instantiate(chestPrefabs[3]);
                        break;
                    case -5://生命恢复30%
                        temp = Instantiate(hpPrefabs[0]);
                        break;
                }
            }
            // Codes 1..9: 1 coin_2; 2 large diamond (diamond_1 in itempay mode); 3 food
            // hpPrefabs[5]; 4 coin_1; 5 diamond_1 (coin_1 in itempay mode); 6 diamond_2; 7
            // diamond_1; 8 diamond_0; 9 coin_0.
            if (itemIndex / 10 == 0)
            {
                switch (itemIndex % 10)
                {
                    case 1:
                        temp = Instantiate(coin02Prefab);
                        break;
                    case 2:
                        if (GameManager.Instance.itempay)
                            temp = Instantiate(diamond01Prefab);
                        else
                            temp = Instantiate(diamond02Prefab);
                        break;
                    case 3:
                        temp = Instantiate(hpPrefabs[5]);
                        break;
                    case 4:
                        temp = Instantiate(coin01Prefab);
                        break;
                    case 5:
                        if (GameManager.Instance.itempay)
                            temp = Instantiate(coin01Prefab);
                        else
                            temp = Instantiate(diamond01Prefab);
                        break;
                    case 6:
                        temp = Instantiate(diamond02Prefab);
                        break;
                    case 7:
                        temp = Instantiate(diamond01Prefab);
                        break;
                    case 8:
                        temp = Instantiate(diamond00Prefab);
                        break;
                    case 9:
                        temp = Instantiate(coin00Prefab);
                        break;
                }
            }
            else if (itemIndex % 100 / 10 >= 1 && itemIndex % 100 / 10 <= 6)
            {
                // Longer codes: a tens digit of itemIndex % 100 from 1 to 6 means a weapon and 8
                // means armour. A code in the seventies is a torch (71 gives torch_0, others
                // torch_1), and one in the nineties is a ring. The weapon test runs first, so 35
                // is a weapon and 81 is armour.
                temp = Instantiate(weaponPrefab);         
                temp.GetComponent<Item>().SetItemIndex(itemIndex, weaponSpriteIndex, 0);
            }//武器
            else if (itemIndex / 10 == 7)
            {
                if (itemIndex % 10 == 1)
                {
                    temp = Instantiate(torch00Prefab);
                }
                else
                {
                    temp = Instantiate(torch01Prefab);
                }
            }//火把
            else if (itemIndex % 100 / 10 == 8)
            {
                temp = Instantiate(defensePrefab);
                temp.GetComponent<Item>().SetItemIndex(itemIndex, 0, defenseLevel);
            }//防具
            else if (itemIndex / 10 == 9)
            {
                temp = Instantiate(ringPrefab);
                temp.GetComponent<Item>().SetItemIndex(itemIndex, 0, 0);
            }//图腾
            //通用初始化
            temp.transform.SetParent(itemstrans);
            // Common setup: parent, world position pos * ONE_STEP, logical pos, Init, and
            // registration in inititemlist and in itemlist, where it replaces whatever entry the
            // cell had.
            temp.transform.localPosition = new Vector2(DataConst.ONE_STEP * pos.x, DataConst.ONE_STEP * pos.y);
            temp.GetComponent<Item>().pos = new Vector2(pos.x, pos.y);
            if (GameManager.Instance.characterIndex == 2)
                temp.GetComponent<Item>().Init(player.position, true);
            else
                temp.GetComponent<Item>().Init(player.position);
            inititemlist.Add(temp.GetComponent<Item>());
            itemlist[(int)pos.x, (int)pos.y] = temp.GetComponent<Item>();
            if (GameManager.Instance.characterIndex == 2)
                temp.GetComponent<Item>().Init(player.position, true);
            else
                temp.GetComponent<Item>().Init(player.position);
            //爆炸出现的道具才会执行
            if (bomb)
            {
                // Drops made with bomb get a BombMoney component, and a zero bombTimeMinus also
                // sets fullMoney. Code 8, the small diamond, additionally gets SetScale.
                if (bombTimeMinus == 0)
                    temp.GetComponent<Item>().fullMoney = true;
                BombMoney bomb1= temp.AddComponent<BombMoney>();
                bomb1.Bomb(bombTimeMinus);
                if (itemIndex == 8)
                    bomb1.SetScale();
            }
            // Only items landing orthogonally next to the player, at distance exactly 1, get a
            // label.
            if(Vector2.Distance(player.position,pos)!=1)
                return;
            // Label slot is (player.x - x + 1) * 3 + (player.y - y + 1). An item one cell right of
            // the player gives 0 * 3 + 1 = 1, and one above gives 1 * 3 + 0 = 3. The label sits 55
            // units above the item.
            desPos[(int)(player.position.x - pos.x+1) * 3 + (int)(player.position.y - pos.y+1)] =
                new Vector3(temp.transform.position.x,temp.transform.position.y+55, temp.transform.position.z);
            AdjustDes();
            switch (temp.GetComponent<Item>().itemtype)
            {
                case ItemType.HP06:
                    itemDes[(int)(player.position.x - pos.x+1) * 3 + (int)(player.position.y - pos.y+1)].text = temp.GetComponent<Item>().ChineseName + "\n" + ColorGreen + "生命恢复50%</color>";
                    break;
                case ItemType.RING:
                    string ringDes=null;
                    switch (temp.GetComponent<Item>().itemIndex % 10)
                    {
                        case 1:
                            ringDes = DataConst.Add_Gold_Des;
                            break;
                        case 2:
                            ringDes = DataConst.Avoid_Attack_Des;
                            break;
                        case 3:
                            ringDes = DataConst.Shadow_Des;
                            break;
                        case 4:
                            ringDes = DataConst.Attack_No_Miss;
                            break;
                        case 5:
                            ringDes = DataConst.Avoid_Hard_Attack;
                            break;
                    }
                    // Ring names are listed from index 0, so ring code 91 uses ringName[0]. The
                    // last digit also picks the effect text.
                    itemDes[(int)(player.position.x - pos.x+1) * 3 + (int)(player.position.y - pos.y+1)].text = GameManager.Instance.itemConfig.ringName[temp.GetComponent<Item>().itemIndex % 10 - 1]+"\n"+ColorGreen+ringDes+"</color>";
                    break;
                case ItemType.WEAPON:
                    // Weapon labels add crit for tens digits 4 and 6 and lifesteal for 3 and 5,
                    // then show the attack difference from the current value. For example, 35
                    // against a current 30 shows +5% in green, and 25 shows -5% in red.
                    string weaponDes = temp.GetComponent<Item>().ChineseName + "\n";
                    switch (temp.GetComponent<Item>().itemIndex%100/10)
                    {
                        case 4:
                            weaponDes = temp.GetComponent<Item>().ChineseName + ",<color=#FFB90F>暴击</color>\n";
                            break;
                        case 6:
                            weaponDes= temp.GetComponent<Item>().ChineseName+ ",<color=#FFB90F>暴击</color>\n";
                            break;
						case 3:
							weaponDes = temp.GetComponent<Item>().ChineseName + ",<color=red>吸血</color>\n";
							break;
						case 5:
							weaponDes = temp.GetComponent<Item>().ChineseName + ",<color=red>吸血</color>\n";
							break;
                    }

                    if (temp.GetComponent<Item>().attackRate >= GameManager.Instance.attackRate)
                    {
                        itemDes[(int)(player.position.x - pos.x+1) * 3 + (int)(player.position.y - pos.y+1)].text = weaponDes + "攻击" + ColorGreen + "+" + (temp.GetComponent<Item>().attackRate - GameManager.Instance.attackRate) + "%</color>";
                    }
                    else
                    {
                        itemDes[(int)(player.position.x - pos.x+1) * 3 + (int)(player.position.y - pos.y+1)].text = weaponDes + "攻击" + ColorRed + "-" + (GameManager.Instance.attackRate - temp.GetComponent<Item>().attackRate) + "%</color>";
                    }
                    break;
                case ItemType.DEFENSE:
                    if (temp.GetComponent<Item>().defenseRate >= GameManager.Instance.defenseRate)
                    {
                        itemDes[(int)(player.position.x - pos.x + 1) * 3 + (int)(player.position.y - pos.y + 1)].text = temp.GetComponent<Item>().ChineseName + "\n防御" + ColorGreen + "+" + (temp.GetComponent<Item>().defenseRate - GameManager.Instance.defenseRate) + "%</color>";
                    }
                    else
                    {
                        itemDes[(int)(player.position.x - pos.x + 1) * 3 + (int)(player.position.y - pos.y + 1)].text = temp.GetComponent<Item>().ChineseName + "\n防御" + ColorRed + "-" + (GameManager.Instance.defenseRate - temp.GetComponent<Item>().defenseRate) + "%</color>";
                    }
                    break;
                default:             
                    itemDes[(int)(player.position.x - pos.x+1) * 3 + (int)(player.position.y - pos.y+1)].text = temp.GetComponent<Item>().ChineseName;
                    break;
            }
        }
        //boss实例
        private GameObject CreateBossByLevel(int level)
		{
            // The boss type changes every five levels: level 14 gives 14 / 5 = 2, taken modulo
            // Boss_Num.
            return (Instantiate(bossPrefabs[(level / 5) % DataConst.Boss_Num]));
        }
        //怪实例
        private GameObject CreateMonsterByLevel(int level,int index)
        {
            // The monster theme changes every five levels and repeats after seven themes: level 12
            // gives (12 / 5) % 7 = 2, which is map3index. Config entries are 1-based prefab
            // numbers, hence the - 1, and an index at or past the list length picks a random
            // entry. For non-negative levels the default branch is never reached.
            switch ((level / 5) % 7)
            {

                case 0:
                    if(index>= GameManager.Instance.monsterConfig.map1index.Length)
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map1index[Random.Range (0,GameManager.Instance.monsterConfig.map1index.Length)] - 1]);
                    else
                    return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map1index[index] - 1]);
                case 1:
                    if (index>= GameManager.Instance.monsterConfig.map2index.Length)
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map2index[Random.Range (0,GameManager.Instance.monsterConfig.map2index.Length)] - 1]);
                    else
                    return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map2index[index] - 1]);
                case 2:
                    if (index >= GameManager.Instance.monsterConfig.map3index.Length)
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map3index[Random.Range(0, GameManager.Instance.monsterConfig.map3index.Length)] - 1]);
                    else
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map3index[index] - 1]);
                case 3:
                    if (index >= GameManager.Instance.monsterConfig.map4index.Length)
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map4index[Random.Range(0, GameManager.Instance.monsterConfig.map4index.Length)] - 1]);
                    else
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map4index[index] - 1]);
                case 4:
                    if (index >= GameManager.Instance.monsterConfig.map5index.Length)
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map5index[Random.Range(0, GameManager.Instance.monsterConfig.map5index.Length)] - 1]);
                    else
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map5index[index] - 1]);
                case 5:
                    if (index >= GameManager.Instance.monsterConfig.map6index.Length)
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map6index[Random.Range(0, GameManager.Instance.monsterConfig.map6index.Length)] - 1]);
                    else
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map6index[index] - 1]);
                case 6:
                    if (index >= GameManager.Instance.monsterConfig.map7index.Length)
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map7index[Random.Range(0, GameManager.Instance.monsterConfig.map7index.Length)] - 1]);
                    else
                        return Instantiate(monsterPrefabs[GameManager.Instance.monsterConfig.map7index[index] - 1]);
                default:

                    print("配关层数不对");
                    return null;
            }
        }
        //扔炸弹
        public Award ReliveBomb()
        {
            // Blows up every enemy that is neither boxed nor dead and lies within 6.9 + torch +
            // sight cells of the player (9.9 for torch 1 and sight 2). It returns the experience
            // gained: full for normal enemies, half for bosses and special enemies.
            Award tempaward = new Award();
            for (int i = enemyList.Count-1; i >=0; i--)
            {
                if (enemyList[i] != null && !enemyList[i].inTheBox && !enemyList[i].die && Vector2.Distance(enemyList[i].pos, player.position) <= 6.9f + GameManager.Instance.torch + GameManager.Instance.sight)
                {
                    if (enemyList[i].boss || enemyList[i].special)
                    {
                        tempaward.exp += enemyList[i].exp / 2;
                    }
                    else
                    {
                        tempaward.exp += enemyList[i].exp;
                    }
                    enemyList[i].Bomb(true);
                }
            }
            return tempaward;
        }
        //炸弹特效
        public void BombEffect(Vector2 pos)
        {
            // Explosion at grid cell pos. Enemies and the player are hit when within 120 world
            // units of pos * ONE_STEP, using positions raised by TUNING_BY_PIVOT to undo the
            // sprite offset. GameManager.BombEnemy is called only when at least one enemy was hit.
            // Every obstacle in the 5x5 cells around pos, clipped to the grid, takes one hit.
            int enemiesHit = 0;
            for (int i = enemyList.Count-1; i >=0; i--)
            {
                if (enemyList[i] != null&&!enemyList[i].inTheBox && !enemyList[i].die &&Vector2.Distance(enemyList[i].transform.position+new Vector3(0,DataConst.TUNING_BY_PIVOT,0),pos*DataConst.ONE_STEP) <120)
                {
                    enemyList[i].Bomb(false);
                    enemiesHit++;
                }
            }
            bool playerHit = false;
            if (Vector2.Distance(player.transform.position + new Vector3(0, DataConst.TUNING_BY_PIVOT, 0), pos * DataConst.ONE_STEP) < 120)
                {
                    GameManager.Instance.BeDamaged(false);
                    playerHit = true;
                }
       
            if (enemiesHit != 0)
                GameManager.Instance.BombEnemy(enemiesHit,playerHit);
            for (int i =(int)pos.x-2; i<=pos.x+2; i++)
            {
                for (int j = (int)pos.y-2; j <=pos.y+2;j++)
                {
                    if (i >= 0 && i < DataConst.COLS && j >= 0 && j < DataConst.ROWS)
                        if (mapBlock[i, j] != null)
                            mapBlock[i, j].BeAttacked();
                }
            }
            ShowDes();
        }
        /// <summary>
        /// Counts a blindness effect down by one per turn. When cantSeeIndex reaches 0 with
        /// cantSeeFlag set, sight is restored as in ReSee; a value of 3, for example, ends the
        /// effect on the third call. Once it drops below 0 it stops changing.
        /// </summary>
        private void CanSee()
        {
            if (cantSeeIndex >= 0)
            {
                cantSeeIndex--;
                if (cantSeeIndex == 0 && GameManager.Instance.cantSeeFlag)
                {
                    GameManager.Instance.cantSeeFlag = false;
                    GameManager.Instance.mask.localScale = new Vector2(10 + (GameManager.Instance.sight + GameManager.Instance.torch) * 1.5f, 10 + (GameManager.Instance.sight + GameManager.Instance.torch) * 1.5f);
                    GameManager.Instance.black.SetActive(false);
                }
            }
        }
		//玩家自身改动地图
        public void RefreshByPlayer(Vector2 pos)
        {
                // Runs once the player is on the new cell and acts on what CanMove stored. It
                // advances blindness, applies trap damage and removes the trap, eats a stored item
                // at pos, or handles an entrance. Each field is cleared after use, so it fires
                // only once.
                CanSee();
            if (tempTrap != null)
            {
                GameManager.Instance.BeDamaged(false);
                inititemlist.Remove(tempTrap);
                    Destroy(tempTrap.gameObject);
                    tempTrap = null;


            }
            if (item != null)
            {
                    GameManager.Instance.EatItem(item, pos);
                inititemlist.Remove(item);
                    Destroy(item.gameObject);
                    item = null;
            }
            if (entranceType != EntranceType.None)
            {
                switch (entranceType)
                {
                    case EntranceType.Tower:

                        // Entering the tower resets the stored difficulty to 1, stops the cat
                        // cycle, moves guide stage 0 to 1, and then starts a run.
                        PlayerPrefs.SetFloat("devildom_nandu", 1f);
                        if (maomaoTalkCor != null)
                            StopCoroutine(maomaoTalkCor);
                        maomaoTalk.SetActive(false);
                        if (PlayerPrefs.GetInt("devildom_guide", 0) == 0)
                        {
                            GameManager.Instance.firstGuide.SetActive(false);
                            PlayerPrefs.SetInt("devildom_guide", 1);
                            PlayerPrefs.Save();
                            GameManager.Instance.towerEntrance.SetActive(false);
                        }

                        UIControl.GetInstance().changeUIImmediatly(GameManager.Instance.playScene);
                        GameManager.Instance.isTower = true;
                        first = true;
                        superIndex = 0;
                        // Runs start from the stored devildom_level_use value. Outside itempay
                        // mode the start is four floors lower, but never below 0: 10 gives 6, and
                        // 2 gives 0.
                        if (GameManager.Instance.itempay == false)
                            GameManager.Instance.levelTower = PlayerPrefs.GetInt("devildom_level_use", 0) - 4 < 0 ? 0 : PlayerPrefs.GetInt("devildom_level_use", 0) - 4;
                        
                        else
                            GameManager.Instance.levelTower = PlayerPrefs.GetInt("devildom_level_use", 0);
                        // In itempay mode with free pet slots, a run has a 6 in 10 chance of
                        // setting tuiSongPet.
                        if (Random.Range(1, 11) <= 6 && GameManager.Instance.itempay && GameManager.Instance.PetFull() == false)
                            GameManager.Instance.tuiSongPet = true;
                        else
                            GameManager.Instance.tuiSongPet = false;

                        // first and superIndex were set above, so this first floor gets the weapon
                        // chest and the special counter starts at 0. The run flags and
                        // levelThisTime are only set after the floor is built.
                        LoadLevel(GameManager.Instance.levelTower);
                        GameManager.Instance.once = true;
                        GameManager.Instance.superOnce = false;
                        GameManager.Instance.guide.SetActive(false);
                        levelThisTime = GameManager.Instance.levelTower;
                        AudioManager.Instance.PlayBgMusic("bgm1", 1);

                        break;
                    case EntranceType.Normal:
                        GameManager.Instance.Win();
                        break;
                }
                // Entering an entrance skips the label refresh and war check below. entranceType
                // goes back to None, so the next step starts clean.
                entranceType = EntranceType.None;
                return;
            }
            else
            {
                // Normal step: refreshes the labels and checks for adjacent enemies.
                ShowDes();
                //伤害报信
                FindWar();
            }
            return;

        }
        //怪自身移动
        private void FindWar()
        {
            // Every enemy that is present, not boxed, not dead and exactly one cell from the
            // player's target cell in a straight line is passed to GameManager.AddWar. BeginWar is
            // called afterwards even when none was added.
            foreach (Enemy enemy in enemyList)
            {
                if (enemy != null && !enemy.inTheBox&&!enemy.die && Vector2.Distance(enemy.pos, player.targetpos) == 1)
                {
                    print("AddWar");
                    GameManager.Instance.AddWar(enemy);
                }
            }
            GameManager.Instance.BeginWar();
        }
        //清空显示物品信息
        public void ClearDes()
        {
            // Empties the label texts for slots 0..7. Slot 8 is the diagonal cell (player.x - 1,
            // player.y - 1), which the distance checks in ShowDes and ThrowItem never fill.
            for (int i = 0; i < itemDes.Length - 1; i++)
            {
                itemDes[i].text = string.Empty;
            }
        }
        //显示物品信息
        public void ShowDes(){
            // Recomputes every label and visibility flag around the player. The boss and the
            // special enemy count as seen when the cell one row above their targetPos is within
            // 6.9 + torch + sight of the player, and their music follows the same test.
            ClearDes();
            if (boss != null)
            {
                if (Vector2.Distance(boss.targetPos + new Vector2(0, 1), player.position) <= 6.9f + GameManager.Instance.torch + GameManager.Instance.sight)
                    boss.Refresh(true);
                else
                    boss.Refresh(false);
                if (Vector2.Distance(boss.targetPos + new Vector2(0, 1), player.position) <= 6.9f + GameManager.Instance.torch + GameManager.Instance.sight)
                    boss.RefreshMusic(true);
                else
                    boss.RefreshMusic(false);
            }
            if (special != null)
            {
                if (Vector2.Distance(special.targetPos + new Vector2(0, 1), player.position) <= 6.9f + GameManager.Instance.torch + GameManager.Instance.sight)
                    special.Refresh(true);
                else
                    special.Refresh(false);
                if (Vector2.Distance(special.targetPos + new Vector2(0, 1), player.position) <= 6.9f + GameManager.Instance.torch + GameManager.Instance.sight)
                    special.RefreshMusic(true);
                else
                    special.RefreshMusic(false);
            }	
            // List entries that are gone, or that stand on an unbroken obstacle, are skipped, so
            // hidden contents stay unseen.
            for (int i = 0; i < inititemlist.Count; i++)
            {
                if (inititemlist[i] == null || obticals[(int)inititemlist[i].pos.x, (int)inititemlist[i].pos.y]) continue;
                // Items are shown or hidden using the same sight radius.
                if (inititemlist[i].maptype == MapType.Item) { 

                    if (Vector2.Distance(inititemlist[i].pos, player.position) <= 6.9f + GameManager.Instance.torch + GameManager.Instance.sight)
                    (inititemlist[i] as Item).Refresh(true);
                    else
                        (inititemlist[i] as Item).Refresh(false);
                }
                // Role NPCs within distance 1 (their own cell or an orthogonal neighbour) get
                // their character name 100 units above them.
                if (inititemlist[i].maptype == MapType.NPC && inititemlist[i].gameObject.activeSelf && (inititemlist[i] as Npc).npcType == NpcType.Role)
                {
                    if (Vector2.Distance(inititemlist[i].pos, player.position) <= 1)
                    {

                        desPos[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + 
                            (int)(player.position.y - inititemlist[i].pos.y + 1)] =
                                    new Vector3(inititemlist[i].transform.position.x, inititemlist[i].transform.position.y + 100, inititemlist[i].transform.position.z);
                        itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + 
                            (int)(player.position.y - inititemlist[i].pos.y + 1)] .text= GameManager.Instance.characterConfig.name[(inititemlist[i] as Npc).roleIndex];
                        AdjustDes();
                    }
                }
                // Only Normal exits get the portal label, placed 80 units above the entrance.
                if (inititemlist[i].maptype == MapType.Entrance && (inititemlist[i] as Entrance).entranceType == EntranceType.Normal)
                {
                    if (Vector2.Distance(inititemlist[i].pos, player.position) <= 1)
                    {

                        desPos[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)] =
                            new Vector3(inititemlist[i].transform.position.x, inititemlist[i].transform.position.y + 80, inititemlist[i].transform.position.z);
                        itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = "传送门";
                        AdjustDes();
                    }
                }
                // Items orthogonally next to the player are labelled by type, 55 units above the
                // item.
                if (inititemlist[i].maptype == MapType.Item&&Vector2.Distance(inititemlist[i].pos, player.position) == 1)
                {
                    desPos[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)] =
                        new Vector3(inititemlist[i].transform.position.x, inititemlist[i].transform.position.y + 55, inititemlist[i].transform.position.z);
                    AdjustDes();
                    switch ((inititemlist[i] as Item).itemtype)
                    {
                        case ItemType.Mystery:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text ="<color=#FF00E2>神秘药水</color>";
                            break;
                            case ItemType.ChestWeapon:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text =((inititemlist[i] as Item).WeaponChestLevel+1)+"级宝箱";
                            break;
                        case ItemType.Chest:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChestIndex+1+"级宝箱";
                            break;
                        case ItemType.HP01:
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName + "\n"+ColorGreen+"生命恢复"+GameManager.Instance.itemConfig.foodRate[(inititemlist[i] as Item).hpIndex]+"%</color>" ;
                            break;
                        case ItemType.HP02:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName + "\n"+ColorGreen+"生命恢复"+GameManager.Instance.itemConfig.foodRate[(inititemlist[i] as Item).hpIndex]+"%</color>";
                            break;
                        case ItemType.HP03:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName + "\n"+ColorGreen+"生命恢复"+GameManager.Instance.itemConfig.foodRate[(inititemlist[i] as Item).hpIndex]+"%</color>";
                            break;
                        case ItemType.HP04:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName + "\n"+ColorGreen+"生命恢复"+GameManager.Instance.itemConfig.foodRate[(inititemlist[i] as Item).hpIndex]+"%</color>";
                            break;
                        case ItemType.HP05:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName + "\n"+ColorGreen+"生命恢复"+GameManager.Instance.itemConfig.foodRate[(inititemlist[i] as Item).hpIndex]+"%</color>";
                            break;
                        case ItemType.HP06:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 +(int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName + "\n"+ColorGreen+"生命恢复"+GameManager.Instance.itemConfig.foodRate[(inititemlist[i] as Item).hpIndex]+"%</color>";
                            break;
                        case ItemType.TORCH01:
                            // Torch labels compare with the torch level already held. A small
                            // torch shows +1 at torch 0, no change at 1 and -1 above that; a large
                            // torch shows +2 at 0, +1 at 1 and no change above.
                            if (GameManager.Instance.torch == 0)
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = "小火把\n视野" + ColorGreen + " + 1</color>";
                            else
                                if (GameManager.Instance.torch == 1)
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = "小火把";
                            else
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = "小火把\n视野" + ColorRed + " - 1</color>";
                            break;
                        case ItemType.TORCH02:
                            if (GameManager.Instance.torch == 0)
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = "大火把\n视野" + ColorGreen + " + 2</color>";
                            else
                                if (GameManager.Instance.torch == 1)
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = "大火把\n视野" + ColorGreen + " + 1</color>";
                            else
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = "大火把";
                            break;                  
                        case ItemType.RING:
                            string ringDes=null;
                            switch ((inititemlist[i] as Item).itemIndex % 10)
                            {
                                case 1:
                                    ringDes = DataConst.Add_Gold_Des;
                                    break;
                                case 2:
                                    ringDes =DataConst.Avoid_Attack_Des;
                                    break;
                                case 3:
                                    ringDes = DataConst.Shadow_Des;
                                    break;
                                case 4:
                                    ringDes = DataConst.Attack_No_Miss;
                                    break;
                                case 5:
                                    ringDes = DataConst.Avoid_Hard_Attack;
                                    break;
                            }
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = GameManager.Instance.itemConfig.ringName[(inititemlist[i] as Item).itemIndex % 10 - 1]+"\n"+ColorGreen+ringDes+"</color>";
                            break;
                        case ItemType.WEAPON:
                            string weaponDes = (inititemlist[i] as Item).ChineseName + "\n";
                            switch ((inititemlist[i] as Item).itemIndex % 100 / 10 )
                            {
                                case 4:
                                    weaponDes= (inititemlist[i] as Item).ChineseName + ",<color=#FFB90F>暴击</color>\n";
                                    break;
                                case 6:
                                    weaponDes= (inititemlist[i] as Item).ChineseName + ",<color=#FFB90F>暴击</color>\n";
                                    break;
								case 3:
									weaponDes = (inititemlist[i] as Item).ChineseName + ",<color=red>吸血</color>\n";
									break;
								case 5:
									weaponDes = (inititemlist[i] as Item).ChineseName + ",<color=red>吸血</color>\n";
									break;
                            }
                            if ((inititemlist[i] as Item).attackRate >= GameManager.Instance.attackRate)
                            {
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = weaponDes + "攻击" + ColorGreen+"+"+((inititemlist[i] as Item).attackRate - GameManager.Instance.attackRate)+"%</color>";
                            }
                            else
                            {
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = weaponDes + "攻击" + ColorRed+"-"+(GameManager.Instance.attackRate - (inititemlist[i] as Item).attackRate)+"%</color>";
                            }
                            break;
                        case ItemType.DEFENSE:
                            if ((inititemlist[i] as Item).defenseRate >= GameManager.Instance.defenseRate)
                            {
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName + "\n防御" + ColorGreen+"+"+((inititemlist[i] as Item).defenseRate-GameManager.Instance.defenseRate)+"%</color>";
                            }
                            else if ((inititemlist[i] as Item).defenseRate < GameManager.Instance.defenseRate)
                            {
                                itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName + "\n防御" + ColorRed+"-"+(GameManager.Instance.defenseRate - (inititemlist[i] as Item).defenseRate)+"%</color>";
                            }
                            break;
                        default:
                            itemDes[(int)(player.position.x - inititemlist[i].pos.x + 1) * 3 + (int)(player.position.y - inititemlist[i].pos.y + 1)].text = (inititemlist[i] as Item).ChineseName;
                            break;
                    }
                }
            }
        }
		//怪物移动
        private void EnemyMove()
        {
            // One game turn: the 0.3 s input delay restarts, playerStep grows by one, and every
            // enemy in enemyList runs its own EnemyMove with no filtering here.
            timer = 0.3f;
            playerStep++;
            foreach (Enemy enemy in enemyList)
            {
                enemy.EnemyMove();
            }         
        }
        /// <summary>
        /// Moves each label to the screen point of its desPos world position. It runs every frame
        /// from Update, so labels follow the camera.
        /// </summary>
        private void AdjustDes()
        {
            for (int i = 0; i < itemDes.Length; i++)
            {
                itemDes[i].transform.position = UIControl.GetInstance().WorldToUIPoint(desPos[i]);
            }
        }
        void Update()
        {
            AdjustDes();
        }
		//指令 动作播放
        void FixedUpdate()
        {
            // Input loop, run once per physics step. timer counts down by Time.deltaTime, which
            // inside FixedUpdate is the fixed step. No input is read while the player is moving or
            // the game is paused, and a new step is only taken once timer has run out.
            if (timer > 0)
			{
				timer -= Time.deltaTime;
			}   
            if (player.ismoving)
            {
                return;
            }
			//暂停中
            if (GameManager.Instance.ispause)
            {
                return;
            }
			//监听键盘按键，并转义为移动方向
            if ((leftBtn) || (Input.GetKey(KeyCode.LeftArrow)||ControlUITV.GetKeyDownForHandle(KeyCode.LeftArrow)))
            {
                // Directions are tried in the order left, up, right, down, and each branch returns
                // after acting, so at most one step happens per tick. A blocked step only turns
                // the player to face that way, although CanMove may still have spent the turn on
                // an obstacle, chest or NPC.
                if (timer <= 0)
                {
					//判断能否后退
                if (CanMove(player.position, Direction.LEFT))
                    {
						// The target cell is passed explicitly. EnemyMove then runs this turn's
						// enemy steps and restarts timer.
						player.Move(Direction.LEFT, new Vector2(player.position.x-1, player.position.y));
						EnemyMove();
                    }
                    else
                    {
						player.ChangeDir(Direction.LEFT);
                    }
                    return;
                }
            }
            if ((upBtn) || (Input.GetKey(KeyCode.UpArrow) ||ControlUITV.GetKeyDownForHandle(KeyCode.UpArrow)))
            {
                if (timer <= 0)
                {
					//判断能否前进
                    if (CanMove(player.position, Direction.UP))
                    {
						player.Move(Direction.UP, new Vector2(player.position.x, player.position.y+1));
						EnemyMove();
				
                    }
                    else
                    {
						player.ChangeDir(Direction.UP);
                    }
                    return;
                }
            }
            if ((rightBtn) || (Input.GetKey(KeyCode.RightArrow) || ControlUITV.GetKeyDownForHandle(KeyCode.RightArrow)))
            {
                if (timer <= 0)
                {
					//判断能否向右
                    if (CanMove(player.position, Direction.RIGHT))
                    {
						player.Move(Direction.RIGHT,new Vector2(player.position.x+1, player.position.y));
						EnemyMove();
                    }
                    else
                    {
						player.ChangeDir(Direction.RIGHT);
                    }
                    return;
                }
            }
            if ((downBtn) || (Input.GetKey(KeyCode.DownArrow) ||ControlUITV.GetKeyDownForHandle(KeyCode.DownArrow)))
            {
                if (timer <= 0)
                {
					//判断能否后退
                    if (CanMove(player.position, Direction.DOWN))
                    {
						player.Move(Direction.DOWN,new Vector2(player.position.x, player.position.y-1));
						EnemyMove();
                    }
                    else
                    {
						player.ChangeDir(Direction.DOWN);
                    }
                }
            }
        }
        //生成次层传送门
    public  void CreateEntrance(Vector2 pos)
	   {
            // Exit portal at a grid cell, with world position pos * ONE_STEP. It is registered in
            // inititemlist and in itemlist so drops avoid it, and the labels are refreshed at
            // once.
            temp = Instantiate(entrancePrefab);
            temp.transform.position = new Vector3(pos.x*DataConst.ONE_STEP, pos.y*DataConst.ONE_STEP, 0);
            temp.GetComponent<Entrance>().Init(EntranceType.Normal, pos, true);
            inititemlist.Add(temp.GetComponent<Entrance>());
            itemlist[(int)pos.x, (int)pos.y] = temp.GetComponent<Entrance>();
            temp.transform.SetParent(obticalstrans);
            ShowDes();
	   }
        #endregion
    }
}
