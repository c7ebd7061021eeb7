/*
 * A singleton MonoBehaviour that runs a floor-by-floor dungeon game: Awake reads a key=value
 * config text and JSON configs, caches every UI node and wires its buttons, and later methods only
 * toggle panels through UIControl. On the map, EatItem turns picked-up items into gold, healing,
 * gear or drops. Battles are queued in enemys and flow BeginWar → StartWar → BattleIenum →
 * CheckWar, with EnemyBeAttack and PlayerBeAttack changing HP. Death leads to GotoRelive or
 * GotoDead → GotoFail2 → GoToMainCity, which resets the run. Shared state (playerhp, ispause,
 * timePause, the held gear indices) and PlayerPrefs keys prefixed devildom tie shops, pets, guide
 * steps and offer panels together.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using LitJson;
using UnityEngine.SceneManagement;
using System.Text;
using UnityEngine.Events;
using GSDKUnityLib;

namespace Devildom
{
    /// <summary>
    /// Hidden from the Inspector; the single live copy is reached through the static Instance set
    /// in Awake.
    /// </summary>
    [HideInInspector]
    public class GameManager : MonoBehaviour
    {

        /// <summary>
        /// When false, Awake hides the "Touch" child so touch controls appear only on the mobile
        /// build.
        /// </summary>
        [Header("是否是手机版")]
        public bool Mobile;          //是否是手机版

        /// <summary>
        /// Time scale restored on every resume (ExitExitNotice, GoOn, GoToMainCity); BeDamaged
        /// applies trap damage only while this is 1.
        /// </summary>
        public int times = 1;

        /// <summary>
        /// Set elsewhere when the equipped pet changes; ClosePetShop consumes it and starts ShowPet
        /// so the map pet reappears once the shop closes.
        /// </summary>
        public bool petChange;
        /// <summary>
        /// Set when super mode is bought or triggered by the super guide; GotoSuperMan and the
        /// post-battle button refresh check it so the mode is offered once, and Win uses it to end
        /// the mode.
        /// </summary>
        public bool superOnce = false;
        GameObject superImage;
        /// <summary>
        /// Character index picked by GoToTuiSong and later bought by BuyHero, so the two must run
        /// in that order.
        /// </summary>
        int tuiSongIndex;
        GameObject TuiSongUI;
        GameObject PetTuiSongUI;
        /// <summary>
        /// Pet picture on the battle screen; hidden when no pet is saved or when the item-pay
        /// features are off.
        /// </summary>
        ImageAnimation battlePet;

        /// <summary>
        /// Set on a death without a relive offer; GoToMainCity reads it to open the character offer
        /// (or sometimes the pet offer) and then clears it.
        /// </summary>
        public bool tuiSong = false;
        /// <summary>
        /// When true and tuiSong is false, GoToMainCity opens the pet offer instead of the
        /// character offer; StartGame and the guide branches clear it.
        /// </summary>
        public bool tuiSongPet = false;

        GameObject goldImage;
        GameObject diamondImage;
        Text amount;
        GameObject relive;
        GameObject rmbShop;
        GameObject buyNotice;
        GameObject giftCode;
        GameObject myPet;
        GameObject petShop;
        GameObject petPrefabUI;
        Transform petContent;
        /// <summary>
        /// 1-based position of the highlighted pet in the full list of indexAll pets, moved one
        /// step at a time by ChangePetShow.
        /// </summary>
        int petChooseIndex;
        /// <summary>
        /// 1-based slot of the highlight inside the visible window of pinMuIndexAll entries; it
        /// decides whether a move shifts the highlight or scrolls the list.
        /// </summary>
        int petChooseIndexPinMu;
        int pinMuIndexAll = 5;
        int indexAll = 14;
        /// <summary>
        /// Horizontal scroll target for the pet list, always a multiple of -170 between 0 and -170
        /// * (indexAll - pinMuIndexAll); Update eases the content toward it.
        /// </summary>
        int targetX;
        GameObject up;
        GameObject down;
        Text petChooseName;
        Text ability;
        ImageAnimation petAni;
        GameObject PetGet;
        Text buyText;
        GameObject superMan;
        /// <summary>
        /// True while super mode is active; adds 2 sight in CountSight and grants 50% dodge and
        /// crit chances in the two attack methods.
        /// </summary>
        public bool isSuper;

        /// <summary>
        /// 1-based index of the equipped pet, or the -1 read from PlayerPrefs in Awake when none is
        /// saved; many formulas test it against fixed pet numbers.
        /// </summary>
        public int petIndex;
        public GameObject fireUI;
        /// <summary>
        /// Floor on which super mode began; Win ends the mode once levelTower exceeds superLevel +
        /// 1.
        /// </summary>
        int superLevel;
        public GameObject superUI;
        /// <summary>
        /// Pet entries built by GotoMyPet; rebuilt each time the panel opens, and searched by the
        /// buy methods to reveal a newly won pet.
        /// </summary>
        List<GameObject> petList = new List<GameObject>();
        /// <summary>
        /// Pet won from the pet offer and waiting to be equipped; -1 means nothing is pending, and
        /// ClosePetGet equips and resets it.
        /// </summary>
        int petTuiSongBuy = -1;

        [Header("以上为单点内容")]
        public int levelTower;
        /// <summary>
        /// Guide background index deferred by ShowGuideNotice with delay set; ExitGuide shows it
        /// and resets it to 0, and 0 means nothing is pending.
        /// </summary>
        private int guideIndexTemp;
        /// <summary>
        /// Extra key code that Update accepts, with the listed keys, as a confirm press on the
        /// entrance screen.
        /// </summary>
        private KeyCode DPAD_CENTER = (KeyCode)10;

        [HideInInspector]
        public static GameManager Instance;            //单例
        [HideInInspector]
        public Player player;
        int tempRandom;
        int tempNum;

        /// <summary>
        /// True while a guide or game notice dialog is open; the Arrow and ShowPet coroutines wait
        /// on it before acting.
        /// </summary>
        public bool timePause;
        /// <summary>
        /// Saved copy of ispause taken by GotoExitNotice and ShowGuideNotice and restored by
        /// ExitExitNotice and ExitGuide, so a dialog does not unpause a screen that was already
        /// paused.
        /// </summary>
        bool ispauseTemp;

        [HideInInspector]
        public SaveData savedata;
        [HideInInspector]
        public PetConfig petConfig;
        [HideInInspector]
        public CharacterConfig characterConfig;        //角色json
        [HideInInspector]
        public MonsterConfig monsterConfig;
        [HideInInspector]
        public int characterIndex;                     //角色id
        [HideInInspector]
        public int sight;
        /// <summary>
        /// Current HP; heal paths cap it at savedata.hpTotal and damage paths floor it at 0.
        /// </summary>
        public int playerhp;

        /// <summary>
        /// Set by Win when a floor beyond the stored best is reached; GotoDead uses it for the
        /// record badge and then clears it.
        /// </summary>
        bool newRecord;

        /// <summary>
        /// General input/game pause flag, starting true until StartGame's Arrow coroutine clears
        /// it.
        /// </summary>
        public bool ispause = true;                         //是否暂停
        [HideInInspector]
        public bool isInTheMain = true;                // 是否是在主场景

        /// <summary>
        /// Enemies waiting to fight; index 0 is fought next, AddWar skips duplicates and dead ones,
        /// and the win, death and cancel paths remove or clear them.
        /// </summary>
        public List<Enemy> enemys = new List<Enemy>();
        [HideInInspector]
        public bool warFlag = true;

        GameObject exitNotice;                              //退出游戏界面   
        /// <summary>
        /// Pointer object on the choose UI; its skeleton animation is set to ignore the time scale
        /// in Awake.
        /// </summary>
        Transform choose;                                   //选择指针
        [HideInInspector]
        public Transform notice;                            //展示的提示UI，例如获得了金币，生命上限提升

        GameObject noticeGold;
        GameObject noticeDiamond;
        GameObject noticeHeal;
        GameObject noticeDamage;
        GameObject noticelevelUp;
        GameObject noticeExp;
        GameObject noticeBuy;
        GameObject equipment;

        /// <summary>
        /// Root of the battle screen; its children supply enemy and player head UI, damage popups
        /// and death animations.
        /// </summary>
        public Transform battletrans;                       //战斗界面

        GameObject entrance;                       //开始界面

        [HideInInspector]
        public GameObject playScene;                       //主场景
        [HideInInspector]
        public GameObject playData;                        //数据（生命，经验条）
        public GameObject Money;                           //金钱显示UI
        [HideInInspector]
        public GameObject character;                       //选择角色UI
        GameObject price;
        Text characterText;                                 //选择角色界面的“购买！

        GameObject Pause;                                   //暂停界面
        public GameObject Fail1;                                    //失败界面1
        GameObject Fail2;

        RectTransform newRecord1;
        RectTransform newRecord2;
        Text levelText;
        Text MonsterText;
        Text levelTotalText;
        Text MonsterTotalText;

        [HideInInspector]
        public Text HpCurrent;                              //当前生命
        [HideInInspector]
        public Text HpCurrent2;//战斗界面生命
        [HideInInspector]
        public Text HpTotalRole;
        [HideInInspector]
        Text attackRole;
        [HideInInspector]
        Text defenseRole;

        public GameObject goldShop;                         //商店

        [HideInInspector]
        public Sprite spriteOrigin;
        [HideInInspector]
        public Sprite sprite;

        /// <summary>
        /// Run is inside the tower; only then does Win advance levelTower and load the next floor.
        /// </summary>
        [HideInInspector]
        public bool isTower = true;

        [HideInInspector]
        public GameObject mainCityUI;

        /// <summary>
        /// Diamonds picked up this run; GotoDead resets it to 0 while the saved total lives in
        /// savedata.
        /// </summary>
        [HideInInspector]
        public int diomend;

        /// <summary>
        /// Gold gained this run, reset to 0 by GotoDead; every gold gain also goes into
        /// savedata.gold.
        /// </summary>
        [HideInInspector]
        public int gold;

        /// <summary>
        /// Kills this run; GotoFail2 adds it to the stored total and then resets it to 0.
        /// </summary>
        [HideInInspector]
        public int monster;

        /// <summary>
        /// Player's vision mask; its scale is 10 + visible range * 1.5, except CantSee which sets a
        /// fixed 4.
        /// </summary>
        [HideInInspector]
        public Transform mask;

        /// <summary>
        /// Set to 0 for character 4 or while ring 93 is worn and to 4 otherwise; recomputed in
        /// Awake, ClearRing, ChangeRole and the ring pickup.
        /// </summary>
        [HideInInspector]
        public int enemySight;

        [HideInInspector]
        public ItemConfig itemConfig;
        Image Item1Image;
        Image GungImageUI;
        Image GungImageUI2;
        Image Item2Image;
        Image Item3Image;
        Image Item4Image;
        /// <summary>
        /// Held weapon item id; tens digit (after % 100) is the weapon family 1..6 and weaponIndex
        /// % 10 == 5 marks the top level, while 0 means no weapon.
        /// </summary>
        int weaponIndex;
        /// <summary>
        /// Sprite index of the held weapon, passed back to ThrowItem when the weapon is replaced so
        /// the dropped copy looks the same.
        /// </summary>
        public int weaponSpriteIndex;
        /// <summary>
        /// Level of the worn armor, compared with defenseLevel in the chest logic and passed back
        /// to ThrowItem when the armor is replaced.
        /// </summary>
        int defenseCurrentLevel;
        /// <summary>
        /// Worn armor item id; the chest logic uses defenseIndex % 10 as the armor kind 1..4, and 0
        /// means none.
        /// </summary>
        int defenseIndex;
        /// <summary>
        /// Worn ring id (91..95 in the checks below), or 0 for none; it decides the gold bonus,
        /// enemy sight and several hit/dodge rules.
        /// </summary>
        public int ringIndex;
        public int attackRate;
        public int defenseRate;
        /// <summary>
        /// Torch held: 0 none, 1 small, 2 large; it is added to sight when sizing the mask.
        /// </summary>
        public int torch;
        [HideInInspector]
        public Image weaponImage;
        [HideInInspector]
        public Image gungImageBattle;
        [HideInInspector]
        public Image gungImageBattle2;
        /// <summary>
        /// Per weapon family counters used by the chest: families 1..4 count pickups capped at 5,
        /// families 5 and 6 grow by 100 so the dropped id carries it in the hundreds digit.
        /// </summary>
        public int[] weaponLevel = new int[6];
        /// <summary>
        /// Per armor kind level counters used by chest drops; kinds 1..3 cap at 3 and kind 4 keeps
        /// counting.
        /// </summary>
        int[] defenseLevel = new int[4];
        ImageAnimation enemyUIAnimation;                      //怪物图片
        [HideInInspector]
        public ImageAnimation playerUIAnimation;                             //玩家图片
        ImageAnimation roleAnimation;                         //角色选择界面图片
        ImageAnimation goldShopAnimation;                     //商店角色图片
        public Sprite[] spriteItems0;                       //脚步
        public Sprite spriteTorch;                          //大火把

        SpriteRenderer weapon = null;
        SpriteRenderer gung = null;
        SpriteRenderer gung2 = null;
        public bool catchGung = false;

        int oldIndex;
        int chooseIndex;                                    //要选择或购买的角色
        Text nameText;                                      //角色选择界面角色名
        Text skill;                                         //角色选择界面技能名
        Text skillDes;                                      //角色选择界面技能
        Text priceText;
        Text nameText2;                                     //商店角色名
        Text skillDes2;                                     //商店技能

        public Sprite diamondSprite;

        /// <summary>
        /// Map HP bar; all bar targets are on a 0..253 scale, so full HP is 253.
        /// </summary>
        public HpAnimation hp;
        public HpAnimation hp2;                             //玩家生命条
        public HpAnimation exp;                             //经验条
        Animation playerAtt;                                //玩家图片动画
        Animation turnRedUI;                                //玩家被怪物攻击动画
        Animation bullet;                                   //枪子弹动画
        Animation enemyAtt;                                 //怪物图片动画
        HpAnimation enemyHp;                                //怪物生命条
        Text enemyHpText;                                   //怪物生命

        /// <summary>
        /// Enemy HP when the battle started; the life-steal heal after a kill is a fraction of it.
        /// </summary>
        int enemyTempHp;
        Enemy enemy;

        /// <summary>
        /// Keeps BattleIenum's attack loop running; EnemyBeAttack or PlayerBeAttack clears it when
        /// a side reaches 0 HP.
        /// </summary>
        bool battleFlag = false;                            //战斗结束标志

        /// <summary>
        /// HP gained by the last heal; GetHp shows it after a kill and it is reset to 0 at battle
        /// start.
        /// </summary>
        int getHp;
        /// <summary>
        /// Bonus gold fraction added on every gold gain: 0, 0.5 (character 3, or ring 91) or 1
        /// (character 3 with ring 91).
        /// </summary>
        float getExtraGold;
        /// <summary>
        /// HP before a heal, kept so the actual gain after capping can be shown.
        /// </summary>
        int playerhpTemp;

        GameObject playerDie;                               //玩家死亡动画
        GameObject EnemyDie;                                //怪物死亡动画
        ShowNotice playerDamage;                            //玩家承受伤害
        ShowNotice playerHeal;                              //玩家回复生命
        ShowNotice enemyDamage;                             //怪物承受伤害
        ParticleSystem heal;                                //回复生命特效
        ParticleSystem levelUp;                             //升级特效
        ParticleSystem magic;

        Image skill1;                                       //选择角色界面技能图片
        Image skill2;                                       //商店技能图片
        Animation playerFatherAni;                          //地图上玩家动画
        Animation playerAni;
        AudioSource healAudio;
        AudioSource levelUpAudio;
        BombEffect bomb;
        Animation gungAni;
        Animation gungAni2;

        GameObject dailyAward;
        Text bossName;

        public GameObject arrow;
        public GameObject done;
        public GameObject notDone;
        ParticleSystem healUI;
        public GameObject towerEntrance;                    //塔入口

        /// <summary>
        /// True while CantSee has shrunk the mask; torch pickups then leave the mask size alone.
        /// </summary>
        public bool cantSeeFlag;
        public GameObject black;

        public GameObject button;

        public int attack;
        public int defense;

        GameObject gameNotice;
        GameObject guideNotice;
        public bool itempay;
        public bool monthtotal;

        public GameObject firstGuide;
        public GameObject shopGuide;
        public GameObject petGuide;
        public GameObject guide;
        /// <summary>
        /// Best floor the player must have reached before the pet-machine step of the guide starts.
        /// </summary>
        public int petGuideLevel = 12;
        /// <summary>
        /// While true and item-pay is on, the next death opens the relive offer; that death clears
        /// it.
        /// </summary>
        public bool once = true;

        /// <summary>
        /// Row widgets of the floor ranking on Fail1, filled by GotoDead.
        /// </summary>
        List<topinfoUI> topuilist1 = new List<topinfoUI>();
        /// <summary>
        /// Row widgets of the kill ranking on Fail2, filled by GotoFail2.
        /// </summary>
        List<topinfoUI> topuilist2 = new List<topinfoUI>();

        private static Dictionary<string, int> cm = null;

        /// <summary>
        /// Builds the whole scene state once: reads configs, caches UI, wires buttons, restores
        /// saved character and pet, then hides the player until StartGame.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
            }
            Instance = this;

            if (!Mobile)
            {
                transform.FindChild("Touch").gameObject.SetActive(false);
            }
            // The config text is comma-separated key=value pairs where 1 means true; for example
            // "itempay=1,monthtotal=0" sets itempay true and monthtotal false. Entries without '='
            // and unknown keys are skipped, and a non-numeric value makes int.Parse throw.
            TextAsset configJson = (TextAsset)Resources.Load("config");
            string[] configs = configJson.text.Split(',');
            foreach (var item in configs)
            {
                string[] pair = item.Split('=');
                if (pair.Length > 1)
                {
                    bool value = int.Parse(pair[1]) == 1;
                    switch (pair[0])
                    {
                        case "itempay":
                            itempay = value;
                            break;

                        case "monthtotal":
                            monthtotal = value;
                            break;

                        case "cyber":
                            ControlUITV.iscyber = value;
                            break;
                    }
                }
            }



            player = GameObject.Find("Player").GetComponent<Player>();
            black = GameObject.Find("Black");
            black.SetActive(false);
            mask = GameObject.Find("Player").transform.FindChild("Mask");
            MapManager.Instance.mask = player.transform.FindChild("Mask").gameObject;
            MapManager.Instance.mask.SetActive(false);

            // The payment library is initialised only in item-pay mode; all paid buttons wired
            // later call into it.
            if (itempay)
            {
                GSDK.Instance.Initialize(null);
                GSDKpay.GetInstance().Init();
            }


           firstGuide = transform.FindChild("Guide/FirstGuide").gameObject;
           petGuide = transform.FindChild("Guide/PetGuide").gameObject;
           shopGuide = transform.FindChild("Guide/ShopGuide").gameObject;

            firstGuide.SetActive(false);
            petGuide.SetActive(false);
            shopGuide.SetActive(false);


            // The exit dialog is shown with Time.timeScale at 0 (GotoExitNotice), and its button
            // skeletons are flagged with dontusetimescale here.
            exitNotice = transform.FindChild("ExitNotice").gameObject;
            exitNotice.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(ExitGame);
            exitNotice.transform.FindChild("Button").GetComponentInChildren<SkeletonGraphic>().dontusetimescale = true;
            exitNotice.transform.FindChild("Exit").GetComponent<Button>().onClick.AddListener(ExitExitNotice);
            exitNotice.transform.FindChild("Exit").GetComponentInChildren<SkeletonGraphic>().dontusetimescale = true;

            towerEntrance = GameObject.Find("towerEntrance");
            // Four equipment slots on the play screen: 1 weapon (with two gun images), 2 armor, 3
            // ring, 4 torch; all start hidden until an item is picked up.
            Item1Image = transform.FindChild("PlayScene/ItemBg1/ItemImage").GetComponent<Image>();
            GungImageUI = transform.FindChild("PlayScene/ItemBg1/Gung").GetComponent<Image>();
            GungImageUI2 = transform.FindChild("PlayScene/ItemBg1/Gung2").GetComponent<Image>();
            Item2Image = transform.FindChild("PlayScene/ItemBg2/ItemImage").GetComponent<Image>();
            Item3Image = transform.FindChild("PlayScene/ItemBg3/ItemImage").GetComponent<Image>();
            Item4Image = transform.FindChild("PlayScene/ItemBg4/ItemImage").GetComponent<Image>();
            Item1Image.enabled = false;
            GungImageUI.enabled = false;
            GungImageUI2.enabled = false;
            Item2Image.enabled = false;
            Item3Image.enabled = false;
            Item4Image.enabled = false;

            TextAsset json = Resources.Load<TextAsset>("devildom/Json/ItemJson");
            itemConfig = JsonMapper.ToObject<ItemConfig>(json.text);

            // The item-pay build uses a separate character table, which also supplies the
            // priceDanDian and shopPriceDanDian arrays read later.
            if (itempay)
            {
                json = Resources.Load<TextAsset>("devildom/Json/CharacterDanDianJson");
                characterConfig = JsonMapper.ToObject<CharacterConfig>(json.text);
            }
            else
            {
                json = Resources.Load<TextAsset>("devildom/Json/CharacterJson");
                characterConfig = JsonMapper.ToObject<CharacterConfig>(json.text);
            }

            json = Resources.Load<TextAsset>("devildom/Json/MonsterJson");
            monsterConfig = JsonMapper.ToObject<MonsterConfig>(json.text);
            choose = transform.FindChild("choose/Finger");
            choose.GetComponent<SkeletonGraphic>().dontusetimescale = true;
            dailyAward = transform.FindChild("DailyAward").gameObject;
            dailyAward.SetActive(false);

            notice = transform.FindChild("Notice");
            // Popup prefabs instantiated by Notice for each NoticeType.
            noticeGold = Resources.Load<GameObject>("devildom/Prefabs/UI/gold");
            noticeDiamond = Resources.Load<GameObject>("devildom/Prefabs/UI/diamond");
            noticeHeal = Resources.Load<GameObject>("devildom/Prefabs/UI/heal");
            noticeDamage = Resources.Load<GameObject>("devildom/Prefabs/UI/damage");
            noticelevelUp = Resources.Load<GameObject>("devildom/Prefabs/UI/levelUp");
            noticeExp = Resources.Load<GameObject>("devildom/Prefabs/UI/exp");
            noticeBuy = Resources.Load<GameObject>("devildom/Prefabs/UI/noticeBuy2");
            equipment = Resources.Load<GameObject>("devildom/Prefabs/UI/equipment");

            gameNotice = transform.FindChild("gameNotice").gameObject;
            gameNotice.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(ExitNotice);

            guide = transform.FindChild("Guide").gameObject;
            guideNotice = transform.FindChild("guideNotice").gameObject;
            guideNotice.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(ExitGuide);
            mainCityUI = transform.FindChild("MainCityUI").gameObject;
            mainCityUI.SetActive(false);
            mainCityUI.transform.FindChild("Exit").GetComponent<Button>().onClick.AddListener(GotoExitNotice);

            // Battle screen starts hidden; StartWar shows it and BattleIenum hides it again.
            battletrans = transform.FindChild("Battle");
            battletrans.gameObject.SetActive(false);
            enemyHp = battletrans.FindChild("EnemyHead/Hp").GetComponent<HpAnimation>();
            enemyHpText = battletrans.FindChild("EnemyHead/enemyhp").GetComponent<Text>();
            playerDie = battletrans.FindChild("PlayerDie").gameObject;
            EnemyDie = battletrans.FindChild("EnemyDie").gameObject;
            playerDie.SetActive(false);
            EnemyDie.SetActive(false);
            playerDamage = battletrans.FindChild("damagePlayer").GetComponent<ShowNotice>();
            playerHeal = battletrans.FindChild("healPlayer").GetComponent<ShowNotice>();
            enemyDamage = battletrans.FindChild("damageEnemy").GetComponent<ShowNotice>();
            playerDamage.gameObject.SetActive(false);
            playerHeal.gameObject.SetActive(false);
            enemyDamage.gameObject.SetActive(false);

            entrance = transform.FindChild("Entrance").gameObject;
            button = entrance.transform.FindChild("Button").gameObject;
            button.GetComponent<Button>().onClick.AddListener(StartGame);
            entrance.transform.FindChild("Exit").GetComponent<Button>().onClick.AddListener(GotoExitNotice);

            playScene = transform.FindChild("PlayScene").gameObject;
            playScene.SetActive(false);
            playScene.transform.FindChild("Exit").GetComponent<Button>().onClick.AddListener(GoToPause);
            playData = transform.FindChild("PlayData").gameObject;
            Money = transform.FindChild("Money").gameObject;
            enemyUIAnimation = battletrans.FindChild("EnemyFather/EnemyImage").GetComponent<ImageAnimation>();
            bomb = battletrans.FindChild("Bomb").GetComponent<BombEffect>();
            enemyAtt = enemyUIAnimation.GetComponent<Animation>();
            HpCurrent = playData.transform.FindChild("PlayerHead/HpCurrent").GetComponent<Text>();
            HpCurrent2 = battletrans.transform.FindChild("PlayerHead/HpCurrent").GetComponent<Text>();
            hp = playData.transform.FindChild("PlayerHead/Hp").GetComponent<HpAnimation>();
            exp = playData.transform.FindChild("PlayerHead/Exp").GetComponent<HpAnimation>();
            hp2 = battletrans.transform.FindChild("PlayerHead/Hp").GetComponent<HpAnimation>();

            Pause = transform.FindChild("Pause").gameObject;
            // The pause menu's exit ends the run through GotoDead instead of returning to the map.
            Pause.transform.FindChild("Exit").GetComponent<Button>().onClick.AddListener(GotoDead);
            Pause.transform.FindChild("GoOn").GetComponent<Button>().onClick.AddListener(GoOn);
            Pause.SetActive(false);

            character = transform.FindChild("CharacterChoose").gameObject;
            skill1 = character.transform.FindChild("SkillImage").GetComponent<Image>();
            roleAnimation = character.transform.FindChild("RoleImage").GetComponent<ImageAnimation>();
            character.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(ExitCharacter);
            character.transform.FindChild("Buy").GetComponent<Button>().onClick.AddListener(BuyOrUse);

            HpTotalRole = character.transform.FindChild("Hp").GetComponentInChildren<Text>();
            attackRole = character.transform.FindChild("Attack").GetComponentInChildren<Text>();
            defenseRole = character.transform.FindChild("Defense").GetComponentInChildren<Text>();
            price = character.transform.FindChild("Price").gameObject;
            characterText = character.transform.FindChild("Buy").GetComponentInChildren<Text>();
            nameText = character.transform.FindChild("RoleName").GetComponent<Text>();
            skill = character.transform.FindChild("Skill").GetComponent<Text>();
            skillDes = character.transform.FindChild("SkillDes").GetComponent<Text>();
            priceText = price.GetComponentInChildren<Text>();
            character.SetActive(false);

            goldShop = transform.FindChild("GoldShop").gameObject;
            nameText2 = goldShop.transform.FindChild("RoleName").GetComponent<Text>();
            skillDes2 = goldShop.transform.FindChild("SkillDes").GetComponent<Text>();
            goldShop.SetActive(false);
            goldShop.transform.FindChild("ExitShop").GetComponent<Button>().onClick.AddListener(ExitGold);
            goldShop.transform.FindChild("Shop1/Buy").GetComponent<Button>().onClick.AddListener(BuyHp);
            goldShop.transform.FindChild("Shop2/Buy").GetComponent<Button>().onClick.AddListener(BuyAttack);
            goldShop.transform.FindChild("Shop3/Buy").GetComponent<Button>().onClick.AddListener(BuyDefense);
            // Shop labels show the permanent bonus from shopAdd; BuyHp, BuyAttack and BuyDefense
            // add those same amounts.
            goldShop.transform.FindChild("Shop1/value").GetComponent<Text>().text = "永久增加" + characterConfig.shopAdd[0] + "点生命";
            goldShop.transform.FindChild("Shop2/value").GetComponent<Text>().text = "永久增加" + characterConfig.shopAdd[1] + "点攻击";
            goldShop.transform.FindChild("Shop3/value").GetComponent<Text>().text = "永久增加" + characterConfig.shopAdd[2] + "点防御";

            // Shown prices must match what the buy methods charge, so both read the same price
            // array chosen by itempay.
            if (itempay)
            {
                goldShop.transform.FindChild("Shop1/Price").GetComponentInChildren<Text>().text = characterConfig.shopPriceDanDian[0] + "";
                goldShop.transform.FindChild("Shop2/Price").GetComponentInChildren<Text>().text = characterConfig.shopPriceDanDian[1] + "";
                goldShop.transform.FindChild("Shop3/Price").GetComponentInChildren<Text>().text = characterConfig.shopPriceDanDian[2] + "";
            }
            else
            {
                goldShop.transform.FindChild("Shop1/Price").GetComponentInChildren<Text>().text = characterConfig.shopPrice[0] + "";
                goldShop.transform.FindChild("Shop2/Price").GetComponentInChildren<Text>().text = characterConfig.shopPrice[1] + "";
                goldShop.transform.FindChild("Shop3/Price").GetComponentInChildren<Text>().text = characterConfig.shopPrice[2] + "";
            }
            goldShopAnimation = goldShop.transform.FindChild("PlayerImage").GetComponent<ImageAnimation>();
            skill2 = goldShop.transform.FindChild("SkillImage").GetComponent<Image>();


            Fail1 = transform.FindChild("Fail1").gameObject;
            Fail2 = transform.FindChild("Fail2").gameObject;
            Fail1.transform.FindChild("Exit").GetComponent<Button>().onClick.AddListener(GotoFail2);
            Fail2.transform.FindChild("Exit").GetComponent<Button>().onClick.AddListener(GoToMainCity);
            // Fail1 shows floors and the floor ranking, Fail2 kills and the kill ranking; the Exit
            // buttons chain Fail1 → Fail2 → main city.
            levelText = Fail1.transform.Find("Level").GetComponent<Text>();
            levelTotalText = Fail1.transform.Find("LevelTotal").GetComponent<Text>();

            MonsterText = Fail2.transform.Find("Monster").GetComponent<Text>();
            MonsterTotalText = Fail2.transform.Find("MonsterTotal").GetComponent<Text>();


            newRecord1 = Fail1.transform.FindChild("newRecord").GetComponent<RectTransform>();
            newRecord2 = Fail2.transform.FindChild("newRecord").GetComponent<RectTransform>();

            battlePet = battletrans.FindChild("Pet").GetComponent<ImageAnimation>();

            superUI = playScene.transform.FindChild("Super").gameObject;

            // Paid-feature panels are wired only in item-pay mode; the else branch hides their
            // entry points so none can be opened.
            if (itempay)
            {
                superImage = transform.FindChild("SuperImage").gameObject;
                TuiSongUI = transform.FindChild("HeroShow").gameObject;
                TuiSongUI.transform.FindChild("Button").GetComponentInChildren<Button>().onClick.AddListener(BuyHero);
                TuiSongUI.transform.FindChild("Exit").GetComponentInChildren<Button>().onClick.AddListener(ExitTuiSong);

                PetTuiSongUI = transform.FindChild("PetShow").gameObject;
                PetTuiSongUI.transform.FindChild("BuyPet").GetComponentInChildren<Button>().onClick.AddListener(BuyPetTuiSong);
                PetTuiSongUI.transform.FindChild("BackButton").GetComponentInChildren<Button>().onClick.AddListener(ExitPetTuiSong);
                PetTuiSongUI.transform.FindChild("Price/Text").GetComponent<Text>().text = DataConst.Pet_Price + "";

                goldImage = GameObject.Find("Canvas").transform.FindChild("notice/gold").gameObject;
                diamondImage = GameObject.Find("Canvas").transform.FindChild("notice/diamond").gameObject;
                amount = GameObject.Find("Canvas").transform.FindChild("notice/Amount").GetComponent<Text>();

                relive = transform.FindChild("Relive").gameObject;
                relive.transform.FindChild("GoOn").GetComponentInChildren<Button>().onClick.AddListener(Relive);
                relive.transform.FindChild("Exit").GetComponentInChildren<Button>().onClick.AddListener(CloseRelive);


                // The relive prompt text depends on the payment channel name and the exchange
                // name; the "Currency" exchange name gets a fixed price text, others get
                // GetExchangePrice with the listed amount.
                if (GSDK.Instance.GSDKChannelName == "cyberTV")
                {
                    relive.transform.FindChild("Text").GetComponent<Text>().text = GSDK.Instance.GetExchangeName() == "Currency" ? "是否花费5元在原地复活？" : "是否花费" + GSDK.Instance.GetExchangePrice(500) + GSDK.Instance.GetExchangeName() + "在原地复活";
                }
                else
                {
                    relive.transform.FindChild("Text").GetComponent<Text>().text = GSDK.Instance.GetExchangeName() == "Currency" ? "是否花费4元在原地复活？" : "是否花费" + GSDK.Instance.GetExchangePrice(400) + GSDK.Instance.GetExchangeName() + "在原地复活";
                }

                rmbShop = transform.FindChild("RmbShop").gameObject;
                rmbShop.transform.FindChild("ExitShop").GetComponentInChildren<Button>().onClick.AddListener(ExitRmbShop);
                GameObject.Find("MainCity").transform.FindChild("table").gameObject.SetActive(false);
                rmbShop.transform.FindChild("BuDanbtn").GetComponent<Button>().onClick.AddListener(BuDan);

                // The order-recheck button stays visible only when GSDKpay.IsCheckOrder is set.
                if (!GSDKpay.IsCheckOrder)
                {
                    rmbShop.transform.FindChild("BuDanbtn").gameObject.SetActive(false);
                }


                buyNotice = transform.FindChild("notice").gameObject;
                buyNotice.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(CloseBuyNotice);
                mainCityUI.transform.FindChild("Des/Daily").gameObject.SetActive(false);

                GiftCodePanel.GetInstance().Init(transform.FindChild("GiftCodePanel"));
                giftCode = transform.FindChild("GiftCodePanel").gameObject;
                giftCode.transform.FindChild("BackButton").GetComponent<Button>().onClick.AddListener(CloseGift);


                petShop = transform.FindChild("PetShop").gameObject;
                petShop.transform.FindChild("BackButton").GetComponent<Button>().onClick.AddListener(ClosePetShop);
                petShop.transform.FindChild("bg/Price/Text").GetComponent<Text>().text = DataConst.Pet_Price + "";

                json = Resources.Load<TextAsset>("devildom/Json/PetJson");
                petConfig = JsonMapper.ToObject<PetConfig>(json.text);

                myPet = transform.FindChild("MyPet").gameObject;
                petContent = myPet.transform.FindChild("PetContent/Content").transform;
                petPrefabUI = Resources.Load<GameObject>("devildom/Prefabs/UI/Pet");
                petShop.transform.FindChild("MyPet").GetComponent<Button>().onClick.AddListener(GotoMyPet);
                petShop.transform.FindChild("BuyPet").GetComponent<Button>().onClick.AddListener(BuyPet);
                up = myPet.transform.FindChild("Up").gameObject;
                down = myPet.transform.FindChild("Down").gameObject;
                petChooseName = myPet.transform.FindChild("PetName").GetComponent<Text>();
                ability = myPet.transform.FindChild("Ability").GetComponent<Text>();
                myPet.transform.FindChild("BackButton").GetComponent<Button>().onClick.AddListener(CloseMyPet);
                petAni = transform.FindChild("PetGet/pet/PetImage").GetComponent<ImageAnimation>();
                buyText = petShop.transform.FindChild("BuyPet/Text").GetComponent<Text>();

                superMan = transform.FindChild("SuperMan").gameObject;
                superMan.transform.FindChild("GoOn").GetComponent<Button>().onClick.AddListener(BecomeSuperMan);
                superMan.transform.FindChild("Exit").GetComponent<Button>().onClick.AddListener(CloseSuperMan);
                // Super-mode prompt, priced the same way as the relive prompt.
                superMan.transform.FindChild("Text").GetComponent<Text>().text = GSDK.Instance.GetExchangeName() == "Currency" ? "是否花费2元使用天神下凡？" : "是否花费" + GSDK.Instance.GetExchangePrice(200) + GSDK.Instance.GetExchangeName() + "使用天神下凡";



                ShopUI.GetInstance().Init(transform.FindChild("ShopUI"));

                playScene.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(GotoSuperMan);
            }
            else
            {
                mainCityUI.transform.FindChild("Des/Gift").gameObject.SetActive(false);
                battlePet.gameObject.SetActive(false);
                GameObject.Find("MainCity").transform.FindChild("RmbShop").gameObject.SetActive(false);
                GameObject.Find("MainCity").transform.FindChild("PetPictrue").gameObject.SetActive(false);
                mainCityUI.transform.FindChild("Des/RmbShop").gameObject.SetActive(false);
                superUI.SetActive(false);
                mainCityUI.transform.FindChild("Des/PetMachine").gameObject.SetActive(false);
            }

            player.pet = GameObject.Find("pet").transform;
            player.petRender = player.pet.GetComponent<SpriteRenderer>();

            PetGet = transform.FindChild("PetGet").gameObject;
            PetGet.GetComponentInChildren<Button>().onClick.AddListener(ClosePetGet);
            Transform levelGrid = Fail1.transform.FindChild("grid");

            // Each child of the Fail screens' grid becomes one ranking row, so the number of rows
            // shown equals the number of children.
            foreach (Transform tran in levelGrid)
            {
                topinfoUI row = new topinfoUI();
                row.Init(tran);
                topuilist1.Add(row);
            }
            Transform killGrid = Fail2.transform.FindChild("grid");
            foreach (Transform tran in killGrid)
            {
                topinfoUI row = new topinfoUI();
                row.Init(tran);
                topuilist2.Add(row);
            }

            Fail1.SetActive(false);
            Fail2.SetActive(false);



            // Input stays paused until StartGame's Arrow coroutine sets ispause false.
            ispause = true;

            savedata = GetComponent<SaveData>();
            // First launch: devildom_first is 0, so it marks the game as started, owns and selects
            // character 0 and lets SaveData initialise fresh values; later launches restore the
            // selected character.
            if (PlayerPrefs.GetInt("devildom_first", 0) == 0)
            {
                PlayerPrefs.SetInt("devildom_first", 1);
                PlayerPrefs.SetInt("devildom_characterIndex", 0);
                PlayerPrefs.SetInt("devildom_characterHave0", 1);
                savedata.Init(true);
            }
            else
            {
                characterIndex = PlayerPrefs.GetInt("devildom_characterIndex");
                savedata.Init(false);
            }


            // devildom_pet stores the 1-based pet number, while animator controllers are named
            // from 0, so pet n uses "pet" + (n - 1).
            if (PlayerPrefs.GetInt("devildom_pet", -1) != -1)
            {
                battlePet.gameObject.SetActive(true);
                battlePet.ChangePetSprite(PlayerPrefs.GetInt("devildom_pet", -1), false);
                    

                player.petRender.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("devildom/Prefabs/Animator/pet" + (PlayerPrefs.GetInt("devildom_pet", -1) - 1));

                // Pet 9 is drawn at 0.75 scale; ChangePet undoes or applies the same factor when
                // switching pets.
                if (PlayerPrefs.GetInt("devildom_pet", -1) == 9)
                {
                   player.pet.localScale = player.pet.localScale * 0.75f;
                }

                petIndex = PlayerPrefs.GetInt("devildom_pet", -1);
                // Each stat is re-added with 0 after petIndex is set; as elsewhere in this class,
                // a 0 add makes SaveData recompute the totals from the current state (the weapon
                // pickup relies on this to measure the attack change).
                savedata.AddHpTotal(0);
                savedata.AddAtt(0);
                savedata.AddDef(0);
            }
            else
            {
                battlePet.gameObject.SetActive(false);
                player.petRender.gameObject.SetActive(false);
            }

           
            player.foot = player.transform.FindChild("foot").GetComponent<SpriteRenderer>();

            // Foot sprite x offset per character: 3 for characters 0, 5 and 6, 6 for character 3,
            // 0 for the rest; ChangeRole repeats this table.
            if (characterIndex == 0 || characterIndex == 6 || characterIndex == 5)
            {
                player.foot.transform.localPosition = new Vector2(3f, player.foot.transform.localPosition.y);
            }
            else if (characterIndex == 3)
            {
                player.foot.transform.localPosition = new Vector2(6f, player.foot.transform.localPosition.y);
            }
            else
            {
                player.foot.transform.localPosition = new Vector2(0, player.foot.transform.localPosition.y);
            }

            skillDes2.text = "技能：" + characterConfig.skillDes[characterIndex];
            nameText2.text = characterConfig.name[characterIndex];
            player.GetComponentInChildren<Animator>().SetInteger("characterIndex", characterIndex);
            player.GetComponentInChildren<Animator>().SetTrigger("changeRole");

            arrow = player.transform.FindChild("arrow").gameObject;
            arrow.SetActive(false);

            goldShopAnimation.ChangeCharacterSprite(characterIndex + 1);
            CountSight();
            // Mask scale grows 1.5 per sight point from a base of 10; for example sight 2 gives
            // 13.
            mask.localScale = new Vector2(10 + sight * 1.5f, 10 + sight * 1.5f);

            if (characterIndex == 4)
            {
                enemySight = 0;
            }
            else
            {
                enemySight = 4;
            }

            if (characterIndex == 3)
            {
                getExtraGold = 0.5f;
            }
            else
            {
                getExtraGold = 0;
            }


            UIControl.GetInstance().Init(transform);
            UIControl.GetInstance().changeUIImmediatly(entrance);

            TopPanel.GetInstance().Init(transform.FindChild("topPanel"), "devildomdata.db");


            // With no saved name the name panel opens and the start button is hidden; Update also
            // refuses to start while the name is empty.
            if (PlayerPrefs.GetString("devildomname", string.Empty) == string.Empty)
            {
                NamePanel.GetInstance().Init(transform.FindChild("namePanel"), "devildomdata.db");

                NamePanel.GetInstance().Show(true);
                button.SetActive(false);
            }
            else
            {
                playData.transform.FindChild("PlayerHead/PlayerName").GetComponent<Text>().text = PlayerPrefs.GetString("devildomname");
                battletrans.FindChild("PlayerHead/PlayerName").GetComponent<Text>().text = PlayerPrefs.GetString("devildomname");
            }


            playerUIAnimation = battletrans.FindChild("PlayerFather/PlayerImage/PlayerUI").GetComponent<ImageAnimation>();
            gungAni = playerUIAnimation.transform.parent.FindChild("Gung").GetComponent<Animation>();
            gungAni2 = playerUIAnimation.transform.parent.FindChild("Gung2").GetComponent<Animation>();
            playerUIAnimation.ChangeCharacterSprite(characterIndex + 1);
            weaponImage = playerUIAnimation.transform.parent.FindChild("Weapon").GetComponent<Image>();
            gungImageBattle = playerUIAnimation.transform.parent.FindChild("Gung").GetComponent<Image>();
            gungImageBattle2 = playerUIAnimation.transform.parent.FindChild("Gung2/Image").GetComponent<Image>();
            weaponImage.enabled = false;
            gungImageBattle.enabled = false;
            gungImageBattle2.enabled = false;
            playerAtt = playerUIAnimation.transform.parent.GetComponent<Animation>();
            turnRedUI = playerUIAnimation.transform.GetComponent<Animation>();
            bullet = battletrans.FindChild("bullet").GetComponent<Animation>();

            fireUI = battletrans.transform.FindChild("PlayerFather/PlayerImage/fire").gameObject;
            fireUI.SetActive(false);

            playScene.SetActive(false);
            playData.SetActive(false);
            Money.SetActive(false);
            weapon = player.transform.FindChild("playerFather/runFather/Weapon").GetComponent<SpriteRenderer>();
            gung = player.transform.FindChild("playerFather/runFather/Gung").GetComponent<SpriteRenderer>();
            gung2 = player.transform.FindChild("playerFather/runFather/Gung2").GetComponent<SpriteRenderer>();
            playerFatherAni = player.transform.FindChild("playerFather").GetComponent<Animation>();
            playerAni = player.transform.FindChild("playerFather/runFather/animator").GetComponent<Animation>();

            player.animationRe = playerAni.GetComponent<Renderer>();
            player.weaponRenderer = weapon;
            player.gungRenderer = gung;
            player.gungRenderer2 = gung2;
            player.animator = player.GetComponentInChildren<Animator>();
            weapon.enabled = false;
            gung.enabled = false;
            gung2.enabled = false;
            heal = player.GetComponentInChildren<ParticleSystem>();
            levelUp = player.transform.FindChild("playerFather/LevelUp").GetComponent<ParticleSystem>();
            magic = player.transform.FindChild("Magic").GetComponent<ParticleSystem>();
            player.heal = heal.GetComponentInChildren<Renderer>();
            player.fire = player.transform.FindChild("fire").GetComponent<SpriteRenderer>();

            player.fire.gameObject.SetActive(false);

            healAudio = heal.GetComponent<AudioSource>();
            player.levelUp = levelUp.GetComponentsInChildren<Renderer>();
            player.magic = magic.GetComponentsInChildren<Renderer>();
            levelUpAudio = levelUp.GetComponent<AudioSource>();
            healUI = playerUIAnimation.transform.parent.FindChild("Heal").GetComponent<ParticleSystem>();
            magic.gameObject.SetActive(false);
            // The player stays inactive until StartGame, so nothing moves on the entrance screen.
            player.gameObject.SetActive(false);

            // Shop skill icon comes from prefab "skill" + characterIndex, loaded from Resources.
            skill2.sprite = Resources.Load<GameObject>("devildom/Prefabs/Skill/skill" + characterIndex).GetComponent<Image>().sprite;

            bossName = GameObject.Find("Canvas").transform.FindChild("ItemDes/BossName").GetComponent<Text>();


            // Starts every session with empty equipment slots and base ring effects.
            ClearItem();
        }


        /// <summary>
        /// Opens the order-recheck flow of CheckOrderClass.
        /// </summary>
        private void BuDan()
        {
            CheckOrderClass.GetInstance().Budan();
        }

        /// <summary>
        /// Closes the exit dialog, restoring the pause state saved by GotoExitNotice and the time
        /// scale from times.
        /// </summary>
        private void ExitExitNotice()
        {
            ispause = ispauseTemp;

            exitNotice.SetActive(false);
            UIControl.GetInstance().closeUI(exitNotice);
            Time.timeScale = times;
        }
        /// <summary>
        /// Saves ispause before forcing a pause so ExitExitNotice can restore it; Time.timeScale 0
        /// freezes timed gameplay behind the dialog.
        /// </summary>
        private void GotoExitNotice()
        {
            ispauseTemp = ispause;
            ispause = true;

            Time.timeScale = 0f;
            exitNotice.SetActive(true);

            UIControl.GetInstance().addUI(exitNotice);

        }

        /// <summary>
        /// With more than one scene in the build it returns to the "total" scene; otherwise it
        /// quits the application.
        /// </summary>
        private void ExitGame()
        {
            if (SceneManager.sceneCountInBuildSettings > 1)
            {
                SceneManager.LoadScene("total");
            }
            else
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Leaves the entrance for the main city: shows the player, hides the map figure of the
        /// selected character and loads the main map, then runs the guide step stored in
        /// devildom_guide.
        /// </summary>
        private void StartGame()
        {
            guide.gameObject.SetActive(true);

            AudioManager.Instance.PlayBgMusic("main", 0.5f);
            player.gameObject.SetActive(true);

            tuiSongPet = false;
            tuiSong = false;

            MapManager.Instance.roles[characterIndex].gameObject.SetActive(false);
            entrance.SetActive(false);
            playData.SetActive(true);
            Money.SetActive(true);
            mainCityUI.SetActive(true);
            // Arrow clears ispause after 1 s (and after any guide dialog closes) and re-focuses
            // the main city UI.
            StartCoroutine(Arrow(1f));
            MapManager.Instance.LoadMainMap();

            UIControl.GetInstance().changeUIImmediatly(mainCityUI);
            // Guide steps: 0 first visit, 1 shop visit, 2 pet machine (item-pay only and once the
            // best floor reaches petGuideLevel), 3 closing message that advances the step to 4.
            if (PlayerPrefs.GetInt("devildom_guide", 0) == 0)
            {
                firstGuide.SetActive(true);
                MapManager.Instance.maomaoTalk.SetActive(true);

                ShowGuideNotice("欢迎来到魔界大冒险的世界！赶快<color=#8FA7FCFF>进入传送门开始冒险吧！</color>", 0);
            }
            else if (PlayerPrefs.GetInt("devildom_guide", 0) == 1)
            {
                ShowGuideNotice("冒险的感觉怎么样？<color=#77FF77FF>强化商人</color>那里可以提升属性，变得更强！", 1);
                shopGuide.SetActive(true);
                MapManager.Instance.maomaoTalk.GetComponentInChildren<Text>().text = "和<color=#77FF77FF>强化商人</color>对话升级人物属性！喵~";
                MapManager.Instance.maomaoTalk.SetActive(true);
            }
            else if (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && itempay && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
            {
                ShowGuideNotice("<color=#FFBE58FF>宠物机</color>可以获得可爱的小伙伴陪你一起冒险，让我们来看一看吧！", 3);
                petGuide.SetActive(true);
                MapManager.Instance.maomaoTalk.GetComponentInChildren<Text>().text = "进入<color=#FFBE58FF>宠物机</color>购买宠物提升能力！喵~";
                MapManager.Instance.maomaoTalk.SetActive(true);
            }
            else if (PlayerPrefs.GetInt("devildom_guide") == 3)
            {
                ShowGuideNotice("恭喜，你已经对游戏有了深一步的了解啦，接下来请进入传送门<color=#8FA7FCFF>开始冒险</color>吧！", 7);
                PlayerPrefs.SetInt("devildom_guide", 4);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Pause is refused while the super-mode guide is running, since that guide needs the
        /// player to press the super button.
        /// </summary>
        private void GoToPause()
        {
            if (MapManager.Instance.superGuide)
            {
                return;
            }
            ispause = true;
            Time.timeScale = 0f;
            Pause.SetActive(true);
            AudioManager.Instance.PauseBg();
            UIControl.GetInstance().changeUIImmediatly(Pause);
        }

        /// <summary>
        /// Closes character selection and resumes play input.
        /// </summary>
        private void ExitCharacter()
        {
            character.SetActive(false);
            ispause = false;
            UIControl.GetInstance().changeUIImmediatly(mainCityUI);
        }

        /// <summary>
        /// While the guide is at step 1 the shop cannot be closed, so the player has to make the
        /// free purchase in BuyHp first.
        /// </summary>
        private void ExitGold()
        {
            if (PlayerPrefs.GetInt("devildom_guide", 0) == 1)
            {
                return;
            }
            goldShop.SetActive(false);
            ispause = false;
            UIControl.GetInstance().changeUIImmediatly(mainCityUI);

            // At step 2, below petGuideLevel the guide instead gives a one-time reminder, guarded
            // by devildom_guide_exitgold, and stops any running talk coroutine first.
            if (PlayerPrefs.GetInt("devildom_guide") == 2)
            {
                if (PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
                {
                    ShowGuideNotice("看完了<color=#77FF77FF>强化商人</color>，让我们来看看<color=#FFBE58FF>宠物机</color>。<color=#FFBE58FF>宠物机</color>可以获取可爱的小伙伴陪你一起冒险！", 3);
                    petGuide.SetActive(true);
                    MapManager.Instance.maomaoTalk.GetComponentInChildren<Text>().text = "进入<color=#FFBE58FF>宠物机</color>购买宠物提升能力！喵~";
                    MapManager.Instance.maomaoTalk.SetActive(true);
                }
                else if(PlayerPrefs.GetInt("devildom_guide_exitgold", 0)==0)
                {
                    PlayerPrefs.SetInt("devildom_guide_exitgold", 1);
                    if (MapManager.Instance.maomaoTalkCor != null)
                    {
                        MapManager.Instance.StopCoroutine(MapManager.Instance.maomaoTalkCor);
                    }
                    MapManager.Instance.maomaoTalk.SetActive(false);
                    MapManager.Instance.maomaoTalk.GetComponentInChildren<Text>().text = "有金币记得去<color=#77FF77FF>强化商人</color>那里强化哦！喵~";

                    ShowGuideNotice("你的实力变得更强了呢！下次有了金币记得来<color=#77FF77FF>强化商人</color>看看。现在让我们再去<color=#8FA7FCFF>冒险</color>试试看吧！", 7);
                }
            }
            else if (PlayerPrefs.GetInt("devildom_guide") == 3)
            {
                if (MapManager.Instance.maomaoTalkCor != null)
                {
                    MapManager.Instance.StopCoroutine(MapManager.Instance.maomaoTalkCor);
                }
                MapManager.Instance.maomaoTalk.SetActive(false);
                MapManager.Instance.maomaoTalk.GetComponentInChildren<Text>().text = "有金币记得去<color=#77FF77FF>强化商人</color>那里强化哦！喵~";

                ShowGuideNotice("恭喜，你已经对游戏有了深一步的了解啦，接下来请进入传送门<color=#8FA7FCFF>开始冒险</color>吧！", 7);
                PlayerPrefs.SetInt("devildom_guide", 4);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Fallback drop when a chest item would add nothing to the held gear; chest index 0 throws
        /// item 4, 1 throws 1, 2 throws 5, 3 throws 2, and any other index throws nothing.
        /// </summary>
        private void WeaponDefenseMaxThrow(Vector2 pos, int chestIndex)
        {
            switch (chestIndex)
            {
                case 0:
                    MapManager.Instance.ThrowItem(pos, 4);

                    break;

                case 1:
                    MapManager.Instance.ThrowItem(pos, 1);
                    break;

                case 2:
                    MapManager.Instance.ThrowItem(pos, 5);
                    break;

                case 3:
                    MapManager.Instance.ThrowItem(pos, 2);
                    break;
            }
        }

        /// <summary>
        /// Gold reward for enemies killed by a bomb; the roll is made once and multiplied by
        /// enemyCount.
        /// </summary>
        public void BombEnemy(int enemyCount, bool bombSelf)
        {
            // In item-pay mode the roll is scaled by the per-floor multiplier (default 1) and
            // rounded up before multiplying; for example roll 4 × 0.5 = 2, times 3 enemies = 6. A
            // total under 2 is raised to 2.
            if (itempay)
            {
                tempRandom = Mathf.CeilToInt(UnityEngine.Random.Range(DataConst.Gold_Middle_Min, DataConst.Gold_Middle_Max + 1) * PlayerPrefs.GetFloat("devildom_level_minus" + levelTower, 1)) * enemyCount;
                if (tempRandom < 2)
                {
                    tempRandom = 2;
                }
            }
            else
            {
                tempRandom = Mathf.CeilToInt(UnityEngine.Random.Range(DataConst.Gold_Middle_Min, DataConst.Gold_Middle_Max + 1)) * enemyCount;
            }


            // The bonus fraction is applied to the total once and rounded up: 6 with getExtraGold
            // 0.5 gives 9, added both to the run total and to the saved gold.
            gold = gold + Mathf.CeilToInt(tempRandom * (1 + getExtraGold));

            savedata.SetGold(savedata.gold + Mathf.CeilToInt(tempRandom * (1 + getExtraGold)));
            // The base amount and the bonus part get separate popups, stacked one row higher when
            // the player set off the bomb.
            if (bombSelf)
            {
                if (getExtraGold != 0)
                {
                    Notice("+ " + (tempRandom), NoticeType.Gold, 2);
                    Notice("+ " + Mathf.CeilToInt(tempRandom * getExtraGold), NoticeType.Gold, 1, true);
                }
                else
                {
                    Notice("+ " + (tempRandom), NoticeType.Gold, 1);
                }
            }
            else
            {
                if (getExtraGold != 0)
                {
                    Notice("+ " + (tempRandom), NoticeType.Gold, 1);
                    Notice("+ " + Mathf.CeilToInt(tempRandom * getExtraGold), NoticeType.Gold, 0, true);
                }
                else
                {
                    Notice("+ " + (tempRandom), NoticeType.Gold, 0);
                }

            }

        }

        /// <summary>
        /// Applies a picked-up item at map position pos: chests drop new items there, consumables
        /// change HP or currency, and gear replaces the held piece and drops the old one at pos.
        /// </summary>
        public void EatItem(Item item, Vector2 pos)
        {

            switch (item.itemtype)
            {
                // Weapon chests drop a fixed item per chest level and count it in weaponLevel;
                // levels 2 and 3 pick one of two families with a 50/50 roll.
                case ItemType.ChestWeapon:

                    if (item.WeaponChestLevel == 0)
                    {
                        MapManager.Instance.ThrowItem(pos, 10);
                        weaponLevel[0]++;
                    }
                    else if (item.WeaponChestLevel == 1)
                    {
                        MapManager.Instance.ThrowItem(pos, 20);
                        weaponLevel[1]++;
                    }
                    else if (item.WeaponChestLevel == 2)
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            MapManager.Instance.ThrowItem(pos, 30);
                            weaponLevel[2]++;
                        }
                        else
                        {
                            MapManager.Instance.ThrowItem(pos, 40);
                            weaponLevel[3]++;
                        }
                    }
                    else if (item.WeaponChestLevel == 3)
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            MapManager.Instance.ThrowItem(pos, 60);
                            weaponLevel[5] += 100;
                        }
                        else
                        {
                            MapManager.Instance.ThrowItem(pos, 50);
                            weaponLevel[4] += 100;
                        }

                    }


                    break;

                // chestRate[ChestIndex] holds cumulative thresholds; ChestRandom1 in (rate[k],
                // rate[k+1]] selects chestItem[k]. For example with thresholds
                // 0,40,70,85,95,99,100 a roll of 72 takes entry 2. A roll matching no range leaves
                // random at 0.
                case ItemType.Chest:


                    int random = 0;
                    int chestIndexTemp = item.ChestIndex;

                    if (item.ChestRandom1 > itemConfig.chestRate[item.ChestIndex][0] && item.ChestRandom1 <= itemConfig.chestRate[item.ChestIndex][1])
                    {
                        random = itemConfig.chestItem[chestIndexTemp][0];
                    }
                    else if (item.ChestRandom1 > itemConfig.chestRate[item.ChestIndex][1] && item.ChestRandom1 <= itemConfig.chestRate[item.ChestIndex][2])
                    {
                        random = itemConfig.chestItem[chestIndexTemp][1];
                    }
                    else if (item.ChestRandom1 > itemConfig.chestRate[item.ChestIndex][2] && item.ChestRandom1 <= itemConfig.chestRate[item.ChestIndex][3])
                    {
                        random = itemConfig.chestItem[chestIndexTemp][2];
                    }
                    else if (item.ChestRandom1 > itemConfig.chestRate[item.ChestIndex][3] && item.ChestRandom1 <= itemConfig.chestRate[item.ChestIndex][4])
                    {
                        random = itemConfig.chestItem[chestIndexTemp][3];
                    }
                    else if (item.ChestRandom1 > itemConfig.chestRate[item.ChestIndex][4] && item.ChestRandom1 <= itemConfig.chestRate[item.ChestIndex][5])
                    {
                        random = itemConfig.chestItem[chestIndexTemp][4];
                    }
                    else if (item.ChestRandom1 > itemConfig.chestRate[item.ChestIndex][5] && item.ChestRandom1 <= itemConfig.chestRate[item.ChestIndex][6])
                    {
                        random = itemConfig.chestItem[chestIndexTemp][5];
                    }

                    // Pet 7 rerolls with ChestRandom2 when the first result is in the 0..9 group,
                    // or is armor while armor is worn, or a ring while a ring is worn.
                    if (petIndex == 7)
                    {
                        if (random / 10 == 0 || (random / 10 == 8 && defenseIndex != 0) || ((random / 10 == 9 && ringIndex != 0)))
                        {
                            if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][0] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][1])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][0];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][1] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][2])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][1];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][2] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][3])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][2];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][3] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][4])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][3];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][4] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][5])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][4];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][5] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][6])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][5];
                            }
                        }
                    }

                    // Pet 8 rerolls the same way, but only for the 0..9 group or a ring while a
                    // ring is worn.
                    if (petIndex == 8)
                    {
                        if (random / 10 == 0 || ((random / 10 == 9 && ringIndex != 0)))
                        {
                            if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][0] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][1])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][0];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][1] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][2])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][1];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][2] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][3])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][2];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][3] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][4])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][3];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][4] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][5])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][4];
                            }
                            else if (item.ChestRandom2 > itemConfig.chestRate[item.ChestIndex][5] && item.ChestRandom2 <= itemConfig.chestRate[item.ChestIndex][6])
                            {
                                random = itemConfig.chestItem[chestIndexTemp][5];
                            }
                        }
                    }


                    // A ring that would repeat the worn one becomes item 4 instead; ring 92 is
                    // also swapped for characters 0..2.
                    if ((random == 92 && (characterIndex <= 2 || ringIndex == 92)) || (random == 91 && ringIndex == 91) || (random == 93 && ringIndex == 93) || (random == 94 && ringIndex == 94) || random == 95 && ringIndex == 95)
                    {
                        random = 4;
                    }
                    // Results 10..69 are weapons whose family is random / 10.
                    if (random / 10 >= 1 && random / 10 <= 6)
                    {
                        // When the held weapon already outranks the rolled family by these
                        // comparisons, the chest gives the fallback drop instead of a weapon.
                        if ((random / 10 == 1 && (weaponIndex / 10 == 2 || weaponIndex / 10 >= 5 || (weaponIndex / 10 == 3 && weaponLevel[0] <= weaponLevel[2]) || (weaponIndex / 10 == 4 && weaponLevel[0] <= weaponLevel[3]))) ||
                            (random / 10 == 2 && ((weaponIndex % 100 / 10 == 5 && weaponLevel[1] <= weaponLevel[4]) || (weaponIndex % 100 / 10 == 6 && weaponLevel[1] <= weaponLevel[5]))) ||
                            (random / 10 == 3 && ((weaponIndex % 100 / 10 == 5)) || (random / 10 == 4 && weaponIndex % 100 / 10 == 6)))
                        {
                            WeaponDefenseMaxThrow(pos, item.ChestIndex);
                        }
                        else if ((random / 10 == 1 && weaponLevel[0] >= 5 && weaponIndex % 10 == 5) ||
                            (random / 10 == 2 && weaponLevel[1] >= 5 && weaponIndex % 10 == 5) ||
                            (random / 10 == 3 && weaponLevel[2] >= 5 && weaponIndex == 35) ||
                            (random / 10 == 4 && weaponLevel[3] >= 5 && weaponIndex == 45))
                        {
                            WeaponDefenseMaxThrow(pos, item.ChestIndex);
                        }
                        else
                        {
                            // The dropped id is the base id plus the family counter; for example
                            // base 10 with weaponLevel[0] = 2 drops 12 and raises the counter to
                            // 3, and base 50 with weaponLevel[4] = 100 drops 150 and raises it to
                            // 200.
                            MapManager.Instance.ThrowItem(pos, random + weaponLevel[random / 10 - 1]);
                            if (random / 10 == 5 || random / 10 == 6)
                            {
                                weaponLevel[random / 10 - 1] += 100;
                            }
                            else
                            {
                                weaponLevel[random / 10 - 1] = (weaponLevel[random / 10 - 1] + 1) > 5 ? 5 : (weaponLevel[random / 10 - 1] + 1);
                            }
                        }

                    }
                    else if (random / 10 == 8)
                    {
                        if ((random % 10 < defenseIndex % 10) || (defenseCurrentLevel == 3 && random % 10 == defenseIndex % 10 && (defenseLevel[random % 10 - 1] >= 3) && defenseIndex % 10 <= 3))
                        {
                            WeaponDefenseMaxThrow(pos, item.ChestIndex);
                        }
                        else
                        {
                            // Armor drops carry the kind's current level, which is then raised;
                            // kinds 1..3 stop at 3 while kind 4 keeps rising.
                            MapManager.Instance.ThrowItem(pos, random, 0, defenseLevel[random % 10 - 1]);
                            if (random % 10 == 4)
                            {
                                defenseLevel[random % 10 - 1]++;
                            }
                            else
                            {
                                defenseLevel[random % 10 - 1] = (defenseLevel[random % 10 - 1] + 1) > 3 ? 3 : (defenseLevel[random % 10 - 1] + 1);
                            }
                        }
                    }
                    else
                    {
                        // All other results, rings and the 0..9 group included, are dropped
                        // unchanged.
                        MapManager.Instance.ThrowItem(pos, random);
                    }

                    break;

                // Heal is hpTotal × foodRate / 100, × 1.5 with pet 6, capped at hpTotal; for
                // example hpTotal 200, foodRate 20 and pet 6 give 60, so HP 150 becomes 200 and
                // getHp is 50.
                case ItemType.HP01:
                    playerhpTemp = playerhp;
                    playerhp = playerhp + savedata.hpTotal * (itemConfig.foodRate[0] * (petIndex == 6 ? 1.5f : 1)) / 100 > savedata.hpTotal ? savedata.hpTotal : Mathf.CeilToInt(playerhp + savedata.hpTotal * (itemConfig.foodRate[0] * (petIndex == 6 ? 1.5f : 1)) / 100);
                    getHp = playerhp - playerhpTemp;
                    HpCurrent.text = playerhp.ToString();
                    hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
                    // With pet 6, a heal larger than the plain food heal is split into two popups
                    // of 66% and the rest; 50 shows as +33 and +17.
                    if (petIndex == 6 && getHp > savedata.hpTotal * (itemConfig.foodRate[0] / 100f))
                    {
                        Notice("+ " + (int)(getHp * 0.66f), NoticeType.Heal, 1);
                        Notice("+ " + (getHp - (int)(getHp * 0.66f)), NoticeType.Heal);
                    }
                    else
                    {
                        Notice("+ " + getHp, NoticeType.Heal);
                    }
                    break;

                // Same as HP01 with foodRate[1].
                case ItemType.HP02:
                    playerhpTemp = playerhp;
                    playerhp = playerhp + savedata.hpTotal * (itemConfig.foodRate[1] * (petIndex == 6 ? 1.5f : 1)) / 100 > savedata.hpTotal ? savedata.hpTotal : Mathf.CeilToInt(playerhp + savedata.hpTotal * (itemConfig.foodRate[1] * (petIndex == 6 ? 1.5f : 1)) / 100);
                    HpCurrent.text = playerhp.ToString();
                    getHp = playerhp - playerhpTemp;
                    hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
                    if (petIndex == 6 && getHp > savedata.hpTotal * (itemConfig.foodRate[1] / 100f))
                    {
                        Notice("+ " + (int)(getHp * 0.66f), NoticeType.Heal, 1);
                        Notice("+ " + (getHp - (int)(getHp * 0.66f)), NoticeType.Heal);
                    }
                    else
                    {
                        Notice("+ " + getHp, NoticeType.Heal);
                    }
                    break;

                // Same as HP01 with foodRate[2].
                case ItemType.HP03:
                    playerhpTemp = playerhp;
                    playerhp = playerhp + savedata.hpTotal * (itemConfig.foodRate[2] * (petIndex == 6 ? 1.5f : 1)) / 100 > savedata.hpTotal ? savedata.hpTotal : Mathf.CeilToInt(playerhp + savedata.hpTotal * (itemConfig.foodRate[2] * (petIndex == 6 ? 1.5f : 1)) / 100);
                    HpCurrent.text = playerhp.ToString();
                    getHp = playerhp - playerhpTemp;
                    hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
                    if (petIndex == 6 && getHp > savedata.hpTotal * (itemConfig.foodRate[2] / 100f))
                    {
                        Notice("+ " + (int)(getHp * 0.66f), NoticeType.Heal, 1);
                        Notice("+ " + (getHp - (int)(getHp * 0.66f)), NoticeType.Heal);
                    }
                    else
                    {
                        Notice("+ " + getHp, NoticeType.Heal);
                    }
                    break;

                // Same as HP01 with foodRate[3].
                case ItemType.HP04:
                    playerhpTemp = playerhp;
                    playerhp = playerhp + savedata.hpTotal * (itemConfig.foodRate[3] * (petIndex == 6 ? 1.5f : 1)) / 100 > savedata.hpTotal ? savedata.hpTotal : Mathf.CeilToInt(playerhp + savedata.hpTotal * (itemConfig.foodRate[3] * (petIndex == 6 ? 1.5f : 1)) / 100);
                    HpCurrent.text = playerhp.ToString();
                    getHp = playerhp - playerhpTemp;
                    hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
                    if (petIndex == 6 && getHp > savedata.hpTotal * (itemConfig.foodRate[3] / 100f))
                    {
                        Notice("+ " + (int)(getHp * 0.66f), NoticeType.Heal, 1);
                        Notice("+ " + (getHp - (int)(getHp * 0.66f)), NoticeType.Heal);
                    }
                    else
                    {
                        Notice("+ " + getHp, NoticeType.Heal);
                    }
                    break;

                // Same as HP01 with foodRate[4].
                case ItemType.HP05:
                    playerhpTemp = playerhp;
                    playerhp = playerhp + savedata.hpTotal * (itemConfig.foodRate[4] * (petIndex == 6 ? 1.5f : 1)) / 100 > savedata.hpTotal ? savedata.hpTotal : Mathf.CeilToInt(playerhp + savedata.hpTotal * (itemConfig.foodRate[4] * (petIndex == 6 ? 1.5f : 1)) / 100);
                    HpCurrent.text = playerhp.ToString();
                    getHp = playerhp - playerhpTemp;
                    hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
                    if (petIndex == 6 && getHp > savedata.hpTotal * (itemConfig.foodRate[4] / 100f))
                    {
                        Notice("+ " + (int)(getHp * 0.66f), NoticeType.Heal, 1);
                        Notice("+ " + (getHp - (int)(getHp * 0.66f)), NoticeType.Heal);
                    }
                    else
                    {
                        Notice("+ " + getHp, NoticeType.Heal);
                    }
                    break;

                // Same as HP01 with foodRate[5].
                case ItemType.HP06:
                    playerhpTemp = playerhp;
                    playerhp = playerhp + savedata.hpTotal * (itemConfig.foodRate[5] * (petIndex == 6 ? 1.5f : 1)) / 100 > savedata.hpTotal ? savedata.hpTotal : Mathf.CeilToInt(playerhp + savedata.hpTotal * (itemConfig.foodRate[5] * (petIndex == 6 ? 1.5f : 1)) / 100);
                    HpCurrent.text = playerhp.ToString();
                    getHp = playerhp - playerhpTemp;
                    hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
                    if (petIndex == 6 && getHp > savedata.hpTotal * (itemConfig.foodRate[5] / 100f))
                    {
                        Notice("+ " + (int)(getHp * 0.66f), NoticeType.Heal, 1);
                        Notice("+ " + (getHp - (int)(getHp * 0.66f)), NoticeType.Heal);
                    }
                    else
                    {
                        Notice("+ " + getHp, NoticeType.Heal);
                    }
                    break;

                // Small coin: Random.Range with max + 1 makes the max reachable; in item-pay mode
                // the floor multiplier applies unless item.fullMoney, with a minimum of 2.
                case ItemType.COIN01:
                    if (itempay)
                    {
                        tempRandom = Mathf.CeilToInt(UnityEngine.Random.Range(DataConst.Gold_Little_Min, DataConst.Gold_Little_Max + 1) * (item.fullMoney ? 1 : PlayerPrefs.GetFloat("devildom_level_minus" + levelTower, 1)));
                        if (tempRandom < 2)
                        {
                            tempRandom = 2;
                        }
                    }
                    else
                    {
                        tempRandom = Mathf.CeilToInt(UnityEngine.Random.Range(DataConst.Gold_Little_Min, DataConst.Gold_Little_Max + 1));
                    }

                    // Run gold and saved gold both get the bonus-rounded amount, while the popups
                    // show base and bonus separately.
                    gold = gold + Mathf.CeilToInt(tempRandom * (1 + getExtraGold));
                    savedata.SetGold(savedata.gold + Mathf.CeilToInt(tempRandom * (1 + getExtraGold)));
                    if (getExtraGold != 0)
                    {
                        Notice("+ " + tempRandom, NoticeType.Gold, 1);
                        Notice("+ " + Mathf.CeilToInt(tempRandom * getExtraGold), NoticeType.Gold, 0, true);
                    }
                    else
                    {
                        Notice("+ " + tempRandom, NoticeType.Gold);
                    }

                    break;

                // Medium coin, same rules as COIN01 with the medium range.
                case ItemType.COIN02:
                    if (itempay)
                    {
                        tempRandom = Mathf.CeilToInt(UnityEngine.Random.Range(DataConst.Gold_Middle_Min, DataConst.Gold_Middle_Max + 1) * (item.fullMoney ? 1 : PlayerPrefs.GetFloat("devildom_level_minus" + levelTower, 1)));
                        if (tempRandom < 2)
                        {
                            tempRandom = 2;
                        }
                    }
                    else
                    {
                        tempRandom = Mathf.CeilToInt(UnityEngine.Random.Range(DataConst.Gold_Middle_Min, DataConst.Gold_Middle_Max + 1));
                    }

                    gold = gold + Mathf.CeilToInt(tempRandom * (1 + getExtraGold));
                    savedata.SetGold(savedata.gold + Mathf.CeilToInt(tempRandom * (1 + getExtraGold)));
                    if (getExtraGold != 0)
                    {
                        Notice("+ " + tempRandom, NoticeType.Gold, 1);
                        Notice("+ " + Mathf.CeilToInt(tempRandom * getExtraGold), NoticeType.Gold, 0, true);
                    }
                    else
                    {
                        Notice("+ " + tempRandom, NoticeType.Gold);
                    }
                    break;

                // Large coin, same rules as COIN01 with the large range.
                case ItemType.COIN03:

                    if (itempay)
                    {
                        tempRandom = Mathf.CeilToInt(UnityEngine.Random.Range(DataConst.Gold_Large_Min, DataConst.Gold_Large_Max + 1) * (item.fullMoney ? 1 : PlayerPrefs.GetFloat("devildom_level_minus" + levelTower, 1)));
                        if (tempRandom < 2)
                        {
                            tempRandom = 2;
                        }
                    }
                    else
                    {
                        tempRandom = Mathf.CeilToInt(UnityEngine.Random.Range(DataConst.Gold_Large_Min, DataConst.Gold_Large_Max + 1));
                    }

                    gold = gold + Mathf.CeilToInt(tempRandom * (1 + getExtraGold));
                    savedata.SetGold(savedata.gold + Mathf.CeilToInt(tempRandom * (1 + getExtraGold)));
                    if (getExtraGold != 0)
                    {
                        Notice("+ " + tempRandom, NoticeType.Gold, 1);
                        Notice("+ " + Mathf.CeilToInt(tempRandom * getExtraGold), NoticeType.Gold, 0, true);
                    }
                    else
                    {
                        Notice("+ " + tempRandom, NoticeType.Gold);
                    }
                    break;

                // Diamonds get no multiplier or bonus; the rolled amount goes to the run total and
                // the saved total.
                case ItemType.DIOMEND01:
                    tempRandom = UnityEngine.Random.Range(DataConst.Diamond_Little_Min, DataConst.Diamond_Little_Max + 1);
                    diomend += tempRandom;

                    savedata.SetDiomend(savedata.diomend + tempRandom);
                    Notice("+ " + tempRandom, NoticeType.Diamond);
                    break;

                case ItemType.DIOMEND02:
                    tempRandom = UnityEngine.Random.Range(DataConst.Diamond_Middle_Min, DataConst.Diamond_Middle_Max + 1);
                    diomend += tempRandom;

                    savedata.SetDiomend(savedata.diomend + tempRandom);
                    Notice("+ " + tempRandom, NoticeType.Diamond);
                    break;

                case ItemType.DIOMEND03:
                    tempRandom = UnityEngine.Random.Range(DataConst.Diamond_Large_Min, DataConst.Diamond_Large_Max + 1);
                    diomend += tempRandom;

                    savedata.SetDiomend(savedata.diomend + tempRandom);
                    Notice("+ " + tempRandom, NoticeType.Diamond);
                    break;

                // Picking up a torch drops the held one as item torch + 70 (71 or 72); the popup
                // reports the change from the held torch, with none shown when a small torch
                // replaces a small one.
                case ItemType.TORCH01:
                    AudioManager.Instance.PlayEffectMusic("pickUp", 0f, 1f);
                    if (torch != 0)
                    {
                        MapManager.Instance.ThrowItem(pos, torch + 70);
                    }

                    Item4Image.sprite = item.GetComponent<SpriteRenderer>().sprite;
                    Item4Image.enabled = true;
                    if (torch == 0)
                    {
                        Notice("视野<color=#7FFF00> +1</color>", NoticeType.Equipment, 0);
                    }
                    else if (torch == 2)
                    {
                        Notice("视野<color=red> -1</color>", NoticeType.Equipment, 0);
                    }
                    torch = 1;
                    // While CantSee is in effect the torch is recorded but the shrunken mask
                    // stays; while super, 2 is taken off sight in this size, so sight 2 with torch
                    // 1 and no super gives 14.5.
                    if (!cantSeeFlag)
                    {
                        mask.localScale = new Vector2(10 + (sight + torch + (isSuper ? -2 : 0)) * 1.5f, 10 + (sight + torch + (isSuper ? -2 : 0)) * 1.5f);
                    }

                    Notice("获得<color=#3BD5F3FF>小火把</color>", NoticeType.Equipment, 1);

                    break;

                // Large torch: same as the small one with torch = 2 and the fixed large-torch
                // sprite.
                case ItemType.TORCH02:
                    AudioManager.Instance.PlayEffectMusic("pickUp", 0f, 1f);
                    if (torch != 0)
                    {
                        MapManager.Instance.ThrowItem(pos, torch + 70);
                    }

                    Item4Image.sprite = spriteTorch;
                    Item4Image.enabled = true;
                    if (torch == 1)
                    {
                        Notice("视野<color=#7FFF00> +1</color>", NoticeType.Equipment, 0);
                    }
                    else if (torch == 0)
                    {
                        Notice("视野<color=#7FFF00> +2</color>", NoticeType.Equipment, 0);
                    }

                    Notice("获得<color=#3BD5F3FF>大火把</color>", NoticeType.Equipment, 1);
                    torch = 2;
                    if (!cantSeeFlag)
                    {
                        mask.localScale = new Vector2(10 + (sight + torch + (isSuper ? -2 : 0)) * 1.5f, 10 + (sight + torch + (isSuper ? -2 : 0)) * 1.5f);
                    }

                    break;

                // A new ring drops the old one, then resets the gold bonus and enemy sight for the
                // new ring together with the character bonuses.
                case ItemType.RING:
                    AudioManager.Instance.PlayEffectMusic("pickUp", 0f, 1f);
                    if (ringIndex != 0)
                    {
                        MapManager.Instance.ThrowItem(pos, ringIndex);
                    }

                    Item3Image.sprite = item.GetComponent<SpriteRenderer>().sprite;
                    Item3Image.enabled = true;
                    ringIndex = item.itemIndex;
                    // Character 3 already has 0.5 bonus gold; ring 91 raises it to 1, and for
                    // other characters ring 91 gives 0.5.
                    if (characterIndex == 3)
                    {
                        if (ringIndex == 91)
                        {
                            getExtraGold = 1f;
                        }
                        else
                        {
                            getExtraGold = 0.5f;
                        }
                    }
                    else
                    {
                        if (ringIndex == 91)
                        {
                            getExtraGold = 0.5f;
                        }
                        else
                        {
                            getExtraGold = 0;
                        }
                    }

                    if (ringIndex == 93 || characterIndex == 4)
                    {
                        enemySight = 0;
                    }
                    else
                    {
                        enemySight = 4;
                    }

                    Notice("获得<color=#3BD5F3FF>" + item.ChineseName + "</color>", NoticeType.Equipment, 1);
                    // Ability text for rings 91..95; any other ring id leaves it empty.
                    string haveSkill = string.Empty;
                    if (ringIndex == 91)
                    {
                        haveSkill = DataConst.Add_Gold_Des;
                    }
                    else if (ringIndex == 92)
                    {
                        haveSkill = DataConst.Avoid_Attack_Des;
                    }
                    else if (ringIndex == 93)
                    {
                        haveSkill = DataConst.Shadow_Des;
                    }
                    else if (ringIndex == 94)
                    {
                        haveSkill = DataConst.Attack_No_Miss;
                    }
                    else if (ringIndex == 95)
                    {
                        haveSkill = DataConst.Avoid_Hard_Attack;
                    }
                    Notice("获得能力<color=#7FFF00>" + haveSkill + "</color>", NoticeType.Equipment, 0);
                    break;

                // tempRandom briefly holds the attack before the swap so the popup can show the
                // attack change.
                case ItemType.WEAPON:
                    tempRandom = savedata.att;

                    AudioManager.Instance.PlayEffectMusic("pickUp", 0f, 1f);
                    attackRate = item.attackRate;

                    if (weaponIndex != 0)
                    {
                        MapManager.Instance.ThrowItem(pos, weaponIndex, weaponSpriteIndex);
                    }

                    // Guns hide the melee sprites and use one of two gun slots; family 1 with
                    // sprite 7 or 8, or family 2 with sprite 5, use the first slot and every other
                    // gun uses the second.
                    if (item.isGung)
                    {
                        Item1Image.enabled = false;
                        weaponImage.enabled = false;
                        weapon.enabled = false;

                        if ((item.itemIndex / 10 == 1 && (item.weaponSpriteIndex == 7 || item.weaponSpriteIndex == 8)) || (item.itemIndex / 10 == 2 && item.weaponSpriteIndex == 5))
                        {
                            GungImageUI.enabled = true;
                            GungImageUI2.enabled = false;
                            gung.enabled = true;
                            gung2.enabled = false;

                            gungImageBattle.enabled = true;
                            gungImageBattle2.enabled = false;

                            gungImageBattle.sprite = item.GetComponent<SpriteRenderer>().sprite;
                            gungImageBattle.SetNativeSize();
                            // Native sprite sizes are divided down to fit: by 30 in battle and 45
                            // on the play screen for the first slot, by 50 and 75 for the second.
                            gungImageBattle.GetComponent<RectTransform>().sizeDelta = gungImageBattle.GetComponent<RectTransform>().sizeDelta / 30f;

                            GungImageUI.sprite = item.GetComponent<SpriteRenderer>().sprite;
                            GungImageUI.SetNativeSize();
                            GungImageUI.GetComponent<RectTransform>().sizeDelta = GungImageUI.GetComponent<RectTransform>().sizeDelta / 45f;

                            gung.sprite = item.GetComponent<SpriteRenderer>().sprite;
                        }
                        else
                        {
                            GungImageUI2.enabled = true;
                            GungImageUI.enabled = false;
                            gung2.enabled = true;
                            gung.enabled = false;

                            gungImageBattle2.enabled = true;
                            gungImageBattle.enabled = false;

                            gungImageBattle2.sprite = item.GetComponent<SpriteRenderer>().sprite;
                            gungImageBattle2.SetNativeSize();
                            gungImageBattle2.GetComponent<RectTransform>().sizeDelta = gungImageBattle2.GetComponent<RectTransform>().sizeDelta / 50f;

                            GungImageUI2.sprite = item.GetComponent<SpriteRenderer>().sprite;
                            GungImageUI2.SetNativeSize();
                            GungImageUI2.GetComponent<RectTransform>().sizeDelta = GungImageUI2.GetComponent<RectTransform>().sizeDelta / 75f;

                            gung2.sprite = item.GetComponent<SpriteRenderer>().sprite;
                        }


                        // catchGung makes battles play gun and bullet animations and show the bomb
                        // effect on hits.
                        catchGung = true;
                        bullet.gameObject.SetActive(true);

                    }
                    else
                    {
                        Item1Image.sprite = item.GetComponent<SpriteRenderer>().sprite;
                        Item1Image.enabled = true;
                        bullet.gameObject.SetActive(false);
                        catchGung = false;
                        weaponImage.enabled = true;
                        weapon.enabled = true;
                        GungImageUI.enabled = false;
                        GungImageUI2.enabled = false;
                        gung.enabled = false;
                        gungImageBattle.enabled = false;
                        gung2.enabled = false;
                        gungImageBattle2.enabled = false;

                        weaponImage.sprite = Item1Image.sprite;
                        weapon.sprite = Item1Image.sprite;
                    }
                    weaponIndex = item.itemIndex;
                    weaponSpriteIndex = item.weaponSpriteIndex;
                    // After the new weapon is recorded a 0 add refreshes attack, and the
                    // difference from the saved old value is shown; an equal value shows no change
                    // popup.
                    savedata.AddAtt(0);
                    tempNum = savedata.att - tempRandom;

                    Notice("获得<color=#3BD5F3FF>" + item.ChineseName + "</color>", NoticeType.Equipment, 1);
                    if (tempNum < 0)
                    {
                        Notice("攻击力 <color=red>-" + -tempNum + "</color>", NoticeType.Equipment, 0);
                    }
                    else if (tempNum > 0)
                    {
                        Notice("攻击力 <color=#7FFF00>+" + tempNum + "</color>", NoticeType.Equipment, 0);
                    }

                    break;

                // Armor swap: the old armor drops with its level, the new id and level are kept,
                // and the defense change is reported like the weapon's attack change.
                case ItemType.DEFENSE:
                    tempRandom = savedata.def;

                    defenseRate = item.defenseRate;

                    AudioManager.Instance.PlayEffectMusic("pickUp", 0f, 1f);
                    if (defenseIndex != 0)
                    {
                        MapManager.Instance.ThrowItem(pos, defenseIndex, 0, defenseCurrentLevel);
                    }
                    defenseIndex = item.itemIndex;
                    defenseCurrentLevel = item.defenseLevel;
                    Item2Image.sprite = item.GetComponent<SpriteRenderer>().sprite;
                    Item2Image.enabled = true;
                    savedata.AddDef(0);
                    tempNum = savedata.def - tempRandom;

                    Notice("获得<color=#3BD5F3FF>" + item.ChineseName + "</color>", NoticeType.Equipment, 1);
                    if (tempNum < 0)
                    {
                        Notice("防御力 <color=red>-" + -tempNum + "</color>", NoticeType.Equipment, 0);
                    }
                    else if (tempNum > 0)
                    {
                        Notice("防御力 <color=#7FFF00>+" + tempNum + "</color>", NoticeType.Equipment, 0);
                    }

                    break;

                // Mystery items pass their three pre-rolled numbers to Mystery.
                case ItemType.Mystery:

                    Mystery(item.RandomNum1, item.RandomNum2, item.RandomNum3);

                    break;
            }

        }

        /// <summary>
        /// Spawns the popup for a NoticeType at the player's position; isUp stacks popups so
        /// several can show at once.
        /// </summary>
        public void Notice(string s, NoticeType noticeType, int isUp = 0, bool delayMusic = false)
        {
            switch (noticeType)
            {
                case NoticeType.Gold:
                    // With delayMusic the coin sound comes 0.1 s later through NoticeGold, so
                    // paired gold popups play two distinct sounds.
                    if (delayMusic)
                    {
                        Invoke("NoticeGold", 0.1f);
                    }
                    else
                    {
                        AudioManager.Instance.PlayEffectMusic("coin", 0f, 1f);
                    }

                    // Gold rows sit 30 units apart: isUp 0, 1, 2, 3 place the popup 0, 30, 60, 90
                    // units above the player.
                    if (isUp == 3)
                    {
                        Instantiate(noticeGold).GetComponent<ShowNotice>().EnableTips(s, player.transform.position + new Vector3(0, 90, 0), false, 3);
                    }
                    else if (isUp == 2)
                    {
                        Instantiate(noticeGold).GetComponent<ShowNotice>().EnableTips(s, player.transform.position + new Vector3(0, 60, 0), false, 2);
                    }
                    else if (isUp == 1)
                    {
                        Instantiate(noticeGold).GetComponent<ShowNotice>().EnableTips(s, player.transform.position + new Vector3(0, 30, 0), false, 1);
                    }
                    else
                    {
                        Instantiate(noticeGold).GetComponent<ShowNotice>().EnableTips(s, player.transform.position, false, 0);
                    }

                    break;

                case NoticeType.Diamond:
                    AudioManager.Instance.PlayEffectMusic("coin", 0f, 1f);
                    Instantiate(noticeDiamond).GetComponent<ShowNotice>().EnableTips(s, player.transform.position, false, 0);

                    break;

                case NoticeType.Damage:
                    Instantiate(noticeDamage).GetComponent<ShowNotice>().EnableTips(s, player.transform.position, true, 0);

                    break;

                // Heals also play the map heal particles and sound.
                case NoticeType.Heal:
                    heal.Play();
                    healAudio.Play();
                    if (isUp == 1)
                    {
                        Instantiate(noticeHeal).GetComponent<ShowNotice>().EnableTips(s, player.transform.position + new Vector3(0, 30, 0), true, 1);
                    }
                    else
                    {
                        Instantiate(noticeHeal).GetComponent<ShowNotice>().EnableTips(s, player.transform.position, true, 0);
                    }
                    break;

                // Day key is Year × 1000 + DayOfYear, so the 45th day of a year maps to 1000 ×
                // year + 45; the award opens once per key and pauses input for 2.5 s until
                // SetPauseFalse.
                case NoticeType.Daily:
                    if (PlayerPrefs.GetInt("devildom_Date") != (DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear))
                    {
                        AudioManager.Instance.PlayEffectMusic("libao", 0f, 1f);
                        PlayerPrefs.SetInt("devildom_Date", (DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear));
                        PlayerPrefs.Save();
                        dailyAward.SetActive(true);
                        ispause = true;
                        Invoke("SetPauseFalse", 2.5f);
                        done.SetActive(true);
                        notDone.SetActive(false);
                    }

                    break;

                // The level-up popup is followed 1.2 s later by the three permanent stat gains
                // from NoticeLevelUp2.
                case NoticeType.LevelUp:
                    Instantiate(noticelevelUp).GetComponent<ShowNotice>().EnableTips(s, player.transform.position, false);
                    Invoke("NoticeLevelUp2", 1.2f);
                    break;

                // Purchase messages appear at a fixed screen position, not at the player.
                case NoticeType.BuyInfo:
                    Instantiate(noticeBuy).GetComponent<ShowNotice>().EnableTips(s, new Vector2(578, 360), false);

                    break;

                // Equipment text uses rows 13 and 68 units above the player.
                case NoticeType.Equipment:
                    if (isUp == 1)
                    {
                        Instantiate(equipment).GetComponent<ShowNotice>().EnableTips(s, player.transform.position + new Vector3(0, 68, 0), true, 1, true);
                    }
                    else
                    {
                        Instantiate(equipment).GetComponent<ShowNotice>().EnableTips(s, player.transform.position + new Vector3(0, 13, 0), true, 0, true);
                    }

                    break;

                case NoticeType.Exp:
                    GameObject expNotice = Instantiate(noticeExp);
                    if (isUp == 1)
                    {
                        expNotice.GetComponent<ShowNotice>().EnableTips(s, player.transform.position + new Vector3(0, 30, 0), false, 1);
                    }
                    else
                    {
                        expNotice.GetComponent<ShowNotice>().EnableTips(s, player.transform.position, false, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Delayed coin sound scheduled by Notice.
        /// </summary>
        private void NoticeGold()
        {
            AudioManager.Instance.PlayEffectMusic("coin", 0f, 1f);
        }

        /// <summary>
        /// Shows the per-level HP, attack and defense gains of the current character, stacked in
        /// three rows.
        /// </summary>
        private void NoticeLevelUp2()
        {
            Instantiate(noticelevelUp).GetComponent<ShowNotice>().EnableTips("生命永久 <color=#7FFF00>+ " + characterConfig.hpPotential[characterIndex] + "</color>", player.transform.position + new Vector3(0, 60, 0), true, 2);
            Instantiate(noticelevelUp).GetComponent<ShowNotice>().EnableTips("攻击永久 <color=#7FFF00>+ " + characterConfig.attackPotential[characterIndex] + "</color>", player.transform.position + new Vector3(0, 30, 0), true, 1);
            Instantiate(noticelevelUp).GetComponent<ShowNotice>().EnableTips("防御永久 <color=#7FFF00>+ " + characterConfig.defensePotential[characterIndex] + "</color>", player.transform.position, true, 0);
        }

        /// <summary>
        /// Called when a floor is cleared: drops pending battles and, in the tower, advances a
        /// floor, records a new best and loads the next level.
        /// </summary>
        public void Win()
        {
            enemy = null;
            enemys.Clear();
            if (isTower)
            {
                levelTower++;
                if (levelTower > PlayerPrefs.GetInt("devildom_level"))
                {
                    if (levelTower > PlayerPrefs.GetInt("devildom_level"))
                    {
                        newRecord = true;
                    }
                    PlayerPrefs.SetInt("devildom_level", levelTower);
                    PlayerPrefs.Save();
                }

                // devildom_level_use keeps the highest floor reached in this mode, raised here
                // when exceeded.
                if (itempay)
                {
                    if (levelTower > PlayerPrefs.GetInt("devildom_level_use"))
                    {
                        PlayerPrefs.SetInt("devildom_level_use", levelTower);
                    }
                }
                else
                {
                    if (levelTower > PlayerPrefs.GetInt("devildom_level_use"))
                    {
                        PlayerPrefs.SetInt("devildom_level_use", levelTower);
                    }
                }

                

                // Super mode covers the floor it was started on and the next one; started on floor
                // 7 (superLevel 7), winning into 8 keeps it and winning into 9 ends it since 9 >
                // 8.
                if (levelTower > superLevel + 1 && superOnce)
                {
                    ClearSuper();
                    if (PlayerPrefs.GetInt("devildom_guide_super_over", 0) == 0)
                    {
                        PlayerPrefs.SetInt("devildom_guide_super_over", 1);
                    }
                }
                MapManager.Instance.LoadLevel(levelTower);
            }
        }

        /// <summary>
        /// Undoes super mode: normal sprite, the 1.4 battle portrait scale divided back out, and
        /// sight recomputed without the +2.
        /// </summary>
        private void ClearSuper()
        {
            isSuper = false;
            fireUI.SetActive(false);
            player.animator.SetBool("super", false);
            playerUIAnimation.ChangeCharacterSprite(characterIndex + 1);

            savedata.AddAtt(0);
            playerUIAnimation.transform.parent.parent.GetComponent<RectTransform>().sizeDelta = playerUIAnimation.transform.parent.parent.GetComponent<RectTransform>().sizeDelta / 1.4f;
            CountSight();
            mask.localScale = new Vector2(10 + (sight + torch) * 1.5f, 10 + (sight + torch) * 1.5f);
        }
        /// <summary>
        /// Opens the ranking panel with the saved name, best floor and total kills.
        /// </summary>
        public void OpenRank() {
            TopPanel.GetInstance().Show(true);
            TopPanel.GetInstance().Refresh(PlayerPrefs.GetString("devildomname", string.Empty), PlayerPrefs.GetInt("devildom_level"), PlayerPrefs.GetInt("devildom_kill"));
        }

		/// <summary>
		/// True only when every pet 1..indexAll is marked owned in PlayerPrefs.
		/// </summary>
		public bool PetFull()
		{
			for(int i = 1; i <=indexAll; ++i)
			{
				if(PlayerPrefs.GetInt("devildom_pet" + i, 0) == 0)
				{
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// Returns from a finished run to the main city: ends super mode, clears mystery stat
        /// changes, refills HP, empties equipment, then runs pending guide steps or one of the
        /// purchase offers.
        /// </summary>
        private void GoToMainCity()
        {
            Time.timeScale = times;
            ClearSuper();
            superUI.SetActive(true);
            // attack and defense hold the mystery bonuses of a run; zeroing them before the 0 adds
            // drops those bonuses.
            attack = 0;
            defense = 0;
            savedata.AddDef(0);
            savedata.AddAtt(0);
            bossName.text = string.Empty;
            MapManager.Instance.ClearDes();


            AudioManager.Instance.PlayBgMusic("main", 0.75f);
            player.animator.SetTrigger("changeRole");
            player.fire.gameObject.SetActive(false);
            fireUI.SetActive(false);
            playScene.SetActive(false);
            MapManager.Instance.mainCity.gameObject.SetActive(true);
            playerhp = savedata.hpTotal;
            HpCurrent.text = playerhp.ToString();
            hp.GotoTarget(253);
            Fail2.SetActive(false);
            // Camera moves back to the fixed main-city position.
            Camera.main.transform.position = new Vector3(432, 296, -10);
            Time.timeScale = times;
            mainCityUI.SetActive(true);
            Pause.SetActive(false);
            UIControl.GetInstance().changeUIImmediatly(mainCityUI);

            ClearItem();
            // tuiSongFlag stops any offer panel while a guide step is being shown.
            bool tuiSongFlag = false;
            if (PlayerPrefs.GetInt("devildom_guide", 0) == 1)
            {
                ShowGuideNotice("冒险的感觉怎么样？<color=#77FF77FF>强化商人</color>那里可以提升属性，变得更强！", 1);
                shopGuide.SetActive(true);
                MapManager.Instance.maomaoTalk.GetComponentInChildren<Text>().text = "和<color=#77FF77FF>强化商人</color>对话升级人物属性！喵~";
                MapManager.Instance.maomaoTalk.SetActive(true);
                tuiSong = false;
                tuiSongPet = false;
                tuiSongFlag = true;
            }
            else if (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && itempay && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
            {
                ShowGuideNotice("<color=#FFBE58FF>宠物机</color>可以获得可爱的小伙伴陪你一起冒险，让我们来看一看吧！", 3);
                petGuide.SetActive(true);
                MapManager.Instance.maomaoTalk.GetComponentInChildren<Text>().text = "进入<color=#FFBE58FF>宠物机</color>购买宠物提升能力！喵~";
                MapManager.Instance.maomaoTalk.SetActive(true);
                tuiSong = false;
                tuiSongPet = false;
                tuiSongFlag = true;
            }
            MapManager.Instance.LoadMainMap();
            // The pet offer opens on its own only when no character offer is pending and the guide
            // has reached step 3.
            if (itempay && !tuiSong && !tuiSongFlag && tuiSongPet && PlayerPrefs.GetInt("devildom_guide", 0) >= 3)
            {
                GotoPetTuiSong();
            }

            // After a death, the character offer opens when every pet is owned; otherwise a
            // 1-in-10 roll (Range(1, 11) == 1) opens the pet offer once the guide is past step 2,
            // and the character offer opens in all other cases.
            if (itempay && tuiSong)
            {
                tuiSong = false;
				if(PetFull())
				{
					GoToTuiSong();
				}
                else if (UnityEngine.Random.Range(1, 11) == 1 && PlayerPrefs.GetInt("devildom_guide", 0) >= 3)
                {
                    GotoPetTuiSong();
                }
                else
                {
                    GoToTuiSong();
                }
            }
            CountSight();
            mask.localScale = new Vector2(10 + (sight + torch) * 1.5f, 10 + (sight + torch) * 1.5f);
        }

        /// <summary>
        /// Resets gold bonus and enemy sight to the character's own values, as if no ring were
        /// worn.
        /// </summary>
        private void ClearRing()
        {
            if (characterIndex == 3)
            {
                getExtraGold = 0.5f;
            }
            else
            {
                getExtraGold = 0;
            }

            if (characterIndex == 4)
            {
                enemySight = 0;
            }
            else
            {
                enemySight = 4;
            }
        }

        /// <summary>
        /// Empties every equipment slot and chest counter, re-enables the battle weapon objects
        /// hidden at death and refreshes stats and mask without gear.
        /// </summary>
        public void ClearItem()
        {
            ClearRing();
            bullet.gameObject.SetActive(false);
            catchGung = false;
            Item1Image.enabled = false;
            Item2Image.enabled = false;
            Item3Image.enabled = false;
            Item4Image.enabled = false;
            weapon.sprite = null;
            weapon.enabled = false;
            weaponImage.enabled = false;
            GungImageUI.enabled = false;
            GungImageUI2.enabled = false;
            gung.enabled = false;
            gungImageBattle.enabled = false;
            gung2.enabled = false;
            gungImageBattle2.enabled = false;

            weaponIndex = 0;
            defenseIndex = 0;

            weaponImage.gameObject.SetActive(true);
            gungImageBattle.gameObject.SetActive(true);
            gungImageBattle2.gameObject.SetActive(true);
            ringIndex = 0;
            for (int i = 0; i < weaponLevel.Length; i++)
            {
                weaponLevel[i] = 0;
            }
            for (int i = 0; i < defenseLevel.Length; i++)
            {
                defenseLevel[i] = 0;
            }

            attackRate = 0;
            defenseRate = 0;
            savedata.AddAtt(0);
            savedata.AddDef(0);

            torch = 0;
            mask.localScale = new Vector2(10 + (sight + torch) * 1.5f, 10 + (sight + torch) * 1.5f);
        }

        /// <summary>
        /// Leaves the pause menu, resuming time, music and play-screen input.
        /// </summary>
        private void GoOn()
        {
            ispause = false;
            Time.timeScale = times;
            Pause.SetActive(false);
            AudioManager.Instance.GoOnBg();
            UIControl.GetInstance().changeUIImmediatly(playScene);
        }

        /// <summary>
        /// Fills the character panel for roleIndex; stats are base + (lv - 1) × per-level gain +
        /// shop bonuses, so HP base 100, gain 10, level 5 and 30 bought HP show 170.
        /// </summary>
        public void GotoCharacter(int roleIndex)
        {

            skill1.sprite = Resources.Load<GameObject>("devildom/Prefabs/Skill/skill" + roleIndex).GetComponent<Image>().sprite;
            HpTotalRole.text = "生命 " + (characterConfig.hp[roleIndex] + (savedata.lv - 1) * characterConfig.hpPotential[roleIndex] + PlayerPrefs.GetInt("devildom_maxhp"));
            attackRole.text = "攻击 " + (characterConfig.attack[roleIndex] + (savedata.lv - 1) * characterConfig.attackPotential[roleIndex] + PlayerPrefs.GetInt("devildom_att"));
            defenseRole.text = "防御 " + (characterConfig.defense[roleIndex] + (savedata.lv - 1) * characterConfig.defensePotential[roleIndex] + PlayerPrefs.GetInt("devildom_def"));

            if (itempay)
            {
                priceText.text = characterConfig.priceDanDian[roleIndex] + "";
            }
            else
            {
                priceText.text = characterConfig.price[roleIndex] + "";
            }

            // A character is buyable once the best floor reaches its unlock floor; until then the
            // buy button is hidden and made unselectable, and the unlock floor is shown.
            if (PlayerPrefs.GetInt("devildom_level") >= characterConfig.unlock[roleIndex])
            {
                character.transform.FindChild("Unlock").gameObject.SetActive(false);
                character.transform.FindChild("Buy").gameObject.SetActive(true);
                character.transform.FindChild("Buy").GetComponent<TVBtn>().canchoose = true;
                if (PlayerPrefs.GetInt("devildom_characterHave" + roleIndex) == 0)
                {

                    characterText.text = "购 买";
                    price.SetActive(true);
                }
                else
                {
                    characterText.text = "使 用";
                    price.SetActive(false);
                }
            }
            else
            {
                price.SetActive(false);
                character.transform.FindChild("Unlock").gameObject.SetActive(true);
                character.transform.FindChild("Unlock").GetComponent<Text>().text = "通过第" + characterConfig.unlock[roleIndex] + "层可购买";
                character.transform.FindChild("Buy").gameObject.SetActive(false);
                character.transform.FindChild("Buy").GetComponent<TVBtn>().canchoose = false;
            }
            nameText.text = characterConfig.name[roleIndex];
            skill.text = characterConfig.skill[roleIndex];
            skillDes.text = characterConfig.skillDes[roleIndex];
            chooseIndex = roleIndex;

            roleAnimation.ChangeCharacterSprite(roleIndex + 1);


            character.SetActive(true);
            UIControl.GetInstance().changeUIImmediatly(character);
        }

        /// <summary>
        /// Buys the chosen character with diamonds if not owned, then switches to it; an owned
        /// character is just switched to.
        /// </summary>
        public void BuyOrUse()
        {
            if (PlayerPrefs.GetInt("devildom_characterHave" + chooseIndex) == 0)
            {
                if (itempay)
                {
                    if (savedata.diomend >= characterConfig.priceDanDian[chooseIndex])
                    {
                        PlayerPrefs.SetInt("devildom_characterHave" + chooseIndex, 1);
                        savedata.SetDiomend(savedata.diomend - characterConfig.priceDanDian[chooseIndex]);
                        roleAnimation.GetComponent<Image>().color = Color.white;
                        characterText.text = "使 用";
                        price.SetActive(false);
                        Notice("购买成功！", NoticeType.BuyInfo);
                        MapManager.Instance.roles[chooseIndex].GetComponent<SpriteRenderer>().color = Color.white;
                        AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                        character.SetActive(false);
                        ChangeRole(chooseIndex, true);
                        UIControl.GetInstance().changeUIImmediatly(mainCityUI);
                    }
                    else
                    {
                        // In item-pay mode a shortfall opens the shop with the missing diamond
                        // amount instead of an error popup.
                        ShopUI.GetInstance().ShowShop(0, characterConfig.priceDanDian[chooseIndex] - savedata.diomend);
                    }
                }
                else
                {
                    if (savedata.diomend >= characterConfig.price[chooseIndex])
                    {
                        PlayerPrefs.SetInt("devildom_characterHave" + chooseIndex, 1);
                        savedata.SetDiomend(savedata.diomend - characterConfig.price[chooseIndex]);
                        roleAnimation.GetComponent<Image>().color = Color.white;
                        characterText.text = "使 用";
                        price.SetActive(false);
                        Notice("购买成功！", NoticeType.BuyInfo);
                        MapManager.Instance.roles[chooseIndex].GetComponent<SpriteRenderer>().color = Color.white;
                        AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                        character.SetActive(false);
                        ChangeRole(chooseIndex, true);
                        UIControl.GetInstance().changeUIImmediatly(mainCityUI);
                    }
                    else
                    {
                        Notice("钻石不足！", NoticeType.BuyInfo);
                        AudioManager.Instance.PlayEffectMusic("quxiao", 0f, 1f);
                    }
                }

            }
            else
            {
                character.SetActive(false);
                ChangeRole(chooseIndex, true);
                UIControl.GetInstance().changeUIImmediatly(mainCityUI);
            }

        }

        /// <summary>
        /// Invoked 2.5 s after the daily award opens; resumes input and returns focus to the main
        /// city.
        /// </summary>
        private void SetPauseFalse()
        {
            ispause = false;
            UIControl.GetInstance().changeUIImmediatly(mainCityUI);
        }

        /// <summary>
        /// Waits the given time, then keeps waiting while a guide dialog holds timePause, and only
        /// then unpauses and shows the bouncing arrow; showPet also shows the player's weapon when
        /// a pet is saved.
        /// </summary>
        private IEnumerator Arrow(float time, bool showPet = false)
        {
            yield return new WaitForSeconds(time);
            while (timePause)
            {
                yield return new WaitForFixedUpdate();
            }

            if (PlayerPrefs.GetInt("devildom_pet", -1) != -1 && showPet)
            {
                player.ShowWeapon(true);
            }
            ispause = false;
            arrow.SetActive(true);
            arrow.GetComponent<Animation>().Play("UpDown");
            UIControl.GetInstance().changeUIImmediatly(mainCityUI);
        }

        /// <summary>
        /// Sight is 2 for character 1 and 0 otherwise, +1 with pet 10 and +2 while super; character
        /// 1 with pet 10 in super mode gives 5.
        /// </summary>
        public void CountSight()
        {
            if (characterIndex == 1)
            {
                if (petIndex == 10)
                {
                    sight = 3;
                }
                else
                {
                    sight = 2;
                }
            }
            else if (petIndex == 10)
            {
                sight = 1;
            }
            else
            {
                sight = 0;
            }

            if (isSuper)
            {
                sight = sight + 2;
            }
        }

        public void ChangeRole(int characterIndex, bool changeRole = true)
        {
            player.petRender.gameObject.SetActive(false);

            MapManager.Instance.ClearDes();

            skill2.sprite = Resources.Load<GameObject>("devildom/Prefabs/Skill/skill" + characterIndex).GetComponent<Image>().sprite;


            goldShopAnimation.ChangeCharacterSprite(characterIndex + 1);
            skillDes2.text = "技能：" + characterConfig.skillDes[characterIndex];
            nameText2.text = characterConfig.name[characterIndex];
            // changeRole replays the animator's role trigger; with false the animator object is
            // just switched on.
            if (changeRole)
            {
                playerAni.GetComponent<Animator>().SetTrigger("changeRole");
            }
            else
            {
                playerAni.gameObject.SetActive(true);
            }
            playerAni.GetComponent<Animator>().SetInteger("characterIndex", characterIndex);

            AudioManager.Instance.PlayEffectMusic("ShowUp", 0f, 1f);
            StartCoroutine(Arrow(0.4f, true));
            PlayerPrefs.SetInt("devildom_characterIndex", characterIndex);
            PlayerPrefs.Save();

            if (characterIndex == 0 || characterIndex == 6 || characterIndex == 5)
            {
                player.foot.transform.localPosition = new Vector2(3f, player.foot.transform.localPosition.y);
            }
            else if (characterIndex == 3)
            {
                player.foot.transform.localPosition = new Vector2(6, player.foot.transform.localPosition.y);
            }
            else
            {
                player.foot.transform.localPosition = new Vector2(0, player.foot.transform.localPosition.y);
            }

            // The new index must be in the field before LoadPlayer so saved stats load for the new
            // character.
            oldIndex = this.characterIndex;
            this.characterIndex = characterIndex;
            savedata.LoadPlayer();
            // The previous character's map figure reappears and the new one's hides, since the
            // player now stands in for it.
            MapManager.Instance.roles[oldIndex].gameObject.SetActive(true);
            MapManager.Instance.roles[characterIndex].gameObject.SetActive(false);
            // Moves the player onto that character's map spot: x = 9 + (i % 4) × 3 - i / 4, y = 6
            // - (i / 4) × 3; character 5 stands at (11, 3) and character 2 at (15, 6).
            player.Move(new Vector2(9 + characterIndex % 4 * 3 - characterIndex / 4, 6 - characterIndex / 4 * 3));
            CountSight();
            mask.localScale = new Vector2(10 + (sight + torch) * 1.5f, 10 + (sight + torch) * 1.5f);
            if (characterIndex == 4)
            {
                enemySight = 0;
            }
            else
            {
                enemySight = 4;
            }
            if (characterIndex == 3)
            {
                getExtraGold = 0.5f;
            }
            else
            {
                getExtraGold = 0;
            }
            playerUIAnimation.ChangeCharacterSprite(characterIndex + 1);
        }

        /// <summary>
        /// Every call resets the darkness counter in MapManager, but only the first shrinks the
        /// mask to 4 and shows the black overlay.
        /// </summary>
        public void CantSee()
        {
            MapManager.Instance.cantSeeIndex = DataConst.Mystery_Sight_Step;

            if (!cantSeeFlag)
            {
                mask.localScale = new Vector2(4, 4);
                cantSeeFlag = true;
                black.SetActive(true);
            }
        }

        /// <summary>
        /// Resolves a mystery item from three pre-rolled numbers: randomNum1's parity picks good or
        /// bad, randomNum2 falls into consecutive ranges bounded by DataConst thresholds, and
        /// randomNum3 is passed to MysteryAtt.
        /// </summary>
        public void Mystery(int randomNum1, int randomNum2, int randomNum3)
        {
            // The very first mystery ever opened grants a bonus; MysteryAtt gets 1, which is odd,
            // so it is a defense gain.
            if (PlayerPrefs.GetInt("devildom", 0) == 0)
            {
                PlayerPrefs.SetInt("devildom", 1);
                MysteryAtt(true,1);
                AudioManager.Instance.PlayEffectMusic("buff", 0f, 1f);
                return;
            }

            if (randomNum1 % 2 == 0)
            {
                AudioManager.Instance.PlayEffectMusic("buff", 0.4f, 1f);
                // Good results: up to Mystery_AddHp fully heals; above that and up to
                // Mystery_AddPotential raises a stat; higher values only play the sound.
                if (randomNum2 > 0 && randomNum2 <= DataConst.Mystery_AddHp)
                {
                    playerhpTemp = playerhp;
                    playerhp = savedata.hpTotal;
                    getHp = playerhp - playerhpTemp;
                    HpCurrent.text = playerhp.ToString();
                    hp.SetTarget(253);
                    Notice("+ " + getHp, NoticeType.Heal);
                }
                else if (randomNum2 > DataConst.Mystery_AddHp && randomNum2 <= DataConst.Mystery_AddPotential)
                {
                    MysteryAtt(true, randomNum3);
                }
            }
            else
            {
                AudioManager.Instance.PlayEffectMusic("dark", 0.4f, 1f);
                // Bad results: up to Mystery_Sight darkens the view; the next range costs HP above
                // floor 15 but darkens the view on lower floors; the next lowers a stat.
                if (randomNum2 > 0 && randomNum2 <= DataConst.Mystery_Sight)
                {
                    CantSee();
                    Notice("视野减少！", NoticeType.Damage);
                }
                else if (randomNum2 > DataConst.Mystery_Sight && randomNum2 <= DataConst.Mystery_LoseHp)
                {
                    if (levelTower > 15)
                    {
                        BeDamaged(true);
                    }
                    else
                    {
                        CantSee();
                        Notice("视野减少！", NoticeType.Damage);
                    }
                }
                else if (randomNum2 > DataConst.Mystery_LoseHp && randomNum2 <= DataConst.Mystery_LosePotentia)
                {
                    MysteryAtt(false,randomNum3);
                }
            }
        }

        /// <summary>
        /// Even randomNum changes attack, odd changes defense, by a fraction of the character's
        /// base + level gains; the change goes into attack or defense and a 0 add applies it until
        /// GoToMainCity resets them.
        /// </summary>
        private void MysteryAtt(bool gain, int randomNum)
        {
            if (randomNum % 2 == 0)
            {
                if (gain)
                {
                    Instantiate(noticelevelUp).GetComponent<ShowNotice>().EnableTips("攻击 <color=#7FFF00>+ " + (int)((characterConfig.attack[characterIndex] + (savedata.lv - 1) * characterConfig.attackPotential[characterIndex]) * DataConst.Mystery_Down) + "</color>", player.transform.position, true, 0);
                    attack = attack + (int)((characterConfig.attack[characterIndex] + (savedata.lv - 1) * characterConfig.attackPotential[characterIndex]) * DataConst.Mystery_Up);
                }
                else
                {
                    Instantiate(noticelevelUp).GetComponent<ShowNotice>().EnableTips("攻击 <color=red>- " + (int)((characterConfig.attack[characterIndex] + (savedata.lv - 1) * characterConfig.attackPotential[characterIndex]) * DataConst.Mystery_Down) + "</color>", player.transform.position, true, 0);
                    attack = attack - (int)((characterConfig.attack[characterIndex] + (savedata.lv - 1) * characterConfig.attackPotential[characterIndex]) * DataConst.Mystery_Down);
                }
                savedata.AddAtt(0);
            }
            else
            {
                if (gain)
                {
                    Instantiate(noticelevelUp).GetComponent<ShowNotice>().EnableTips("防御 <color=#7FFF00>+ " + (int)((characterConfig.defense[characterIndex] + (savedata.lv - 1) * characterConfig.defensePotential[characterIndex]) * DataConst.Mystery_Down) + "</color>", player.transform.position, true, 0);
                    defense = defense + (int)((characterConfig.defense[characterIndex] + (savedata.lv - 1) * characterConfig.defensePotential[characterIndex]) * DataConst.Mystery_Up);
                }
                else
                {
                    Instantiate(noticelevelUp).GetComponent<ShowNotice>().EnableTips("防御 <color=red>- " + (int)((characterConfig.defense[characterIndex] + (savedata.lv - 1) * characterConfig.defensePotential[characterIndex]) * DataConst.Mystery_Down) + "</color>", player.transform.position, true, 0);
                    defense = defense - (int)((characterConfig.defense[characterIndex] + (savedata.lv - 1) * characterConfig.defensePotential[characterIndex]) * DataConst.Mystery_Down);
                }
                savedata.AddDef(0);
            }
        }

        /// <summary>
        /// Opening the shop at guide step 1 makes the HP purchase free and locks the other two
        /// buttons so the guide can only continue through BuyHp.
        /// </summary>
        public void GotoGoldShop()
        {
            if (!goldShop.activeSelf)
            {
                goldShop.SetActive(true);
                UIControl.GetInstance().changeUIImmediatly(goldShop);
                if (PlayerPrefs.GetInt("devildom_guide", 0) == 1)
                {
                    ShowGuideNotice("<color=#77FF77FF>点击购买</color>提升人物血量，第一次提升是免费的哦，快来试试吧！", 2);
                    shopGuide.SetActive(false);
                    goldShop.GetComponent<ControlUITV>().buttons[1].canchoose = false;
                    goldShop.GetComponent<ControlUITV>().buttons[2].canchoose = false;
                    goldShop.transform.FindChild("Shop1/Price/Text").GetComponent<Text>().text = "免费";
                    goldShop.transform.FindChild("Shop1/Guide").gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Starts the first queued battle unless one is already running; the 0.2 s delay lets the
        /// UI focus change before StartWar.
        /// </summary>
        public void BeginWar()
        {
            if (warFlag && enemys.Count > 0)
            {
                print("BeginWar");
                ispause = true;
                warFlag = false;
                enemy = enemys[0];
                UIControl.GetInstance().changeUIImmediatly(Money.gameObject);
                Invoke("StartWar", 0.2f);
            }
            else if (!warFlag)
            {
                print("flagfalse");
            }

        }

        /// <summary>
        /// Queues an enemy for battle; repeated or dead enemies are ignored.
        /// </summary>
        public void AddWar(Enemy enemy)
        {
            if (!enemys.Contains(enemy) && !enemy.die)
            {
                enemys.Add(enemy);
            }
        }

        /// <summary>
        /// After a won battle, the next queued enemy is fought after 0.6 s; with none left, map
        /// input resumes.
        /// </summary>
        private void CheckWar()
        {
            if (enemys.Count > 0)
            {
                enemy = enemys[0];
                UIControl.GetInstance().changeUIImmediatly(Money.gameObject);
                Invoke("StartWar", 0.6f);
            }
            else
            {
                ispause = false;
                UIControl.GetInstance().changeUIImmediatly(playScene);
            }
        }

        /// <summary>
        /// Cancels cleanly when the player is dead or the enemy is missing or already dead,
        /// removing every copy of the enemy from the queue and re-enabling battles.
        /// </summary>
        public void StartWar()
        {
            if (playerhp <= 0 || enemy == null || enemy.die)
            {
                UIControl.GetInstance().changeUIImmediatly(playScene);
                ispause = false;
                print("怪物为空，取消！");
                warFlag = true;

                if (enemy != null)
                {
                    while (enemys.Contains(enemy))
                    {
                        enemys.Remove(enemy);
                    }
                    enemy = null;
                }
            }
            else
            {


                MapManager.Instance.timer = 0f;
                print("StartWar");
                enemyUIAnimation.dieFlag = false;
                HpCurrent2.text = playerhp.ToString();
                // The player HP bar jumps to the current ratio and the enemy bar to full before
                // BattleIenum sets the enemy's real ratio.
                hp2.GotoTarget(253 * playerhp / (float)savedata.hpTotal);
                enemyHp.GotoTarget(253);
                enemyUIAnimation.ChangeEnemySprite(enemy.enemyId + 1);
                battletrans.FindChild("EnemyHead/enemyname").GetComponent<Text>().text = enemy.enemynameChinese;
                battletrans.FindChild("EnemyHead/HpTotal").GetComponent<Text>().text = "/" + enemy.hpTotal;
                enemyHpText.text = enemy.hp + "";
                battletrans.FindChild("EnemyHead/Level").GetComponent<Text>().text = enemy.showLevel + "";
                battletrans.FindChild("EnemyHead/enemyatt").GetComponent<Text>().text = enemy.att + "";
                battletrans.FindChild("EnemyHead/enemydef").GetComponent<Text>().text = enemy.def + "";

                battletrans.gameObject.SetActive(true);
                superUI.SetActive(false);
                Money.SetActive(false);
                playData.SetActive(false);
                battleFlag = true;
                StartCoroutine(BattleIenum());
            }
        }

        /// <summary>
        /// Player hits the enemy: damage is attack minus enemy defense, at least 5; attack 30
        /// against defense 28 deals 5, and 10 on a critical hit.
        /// </summary>
        public void EnemyBeAttack()
        {
            int damage = savedata.att - enemy.def;

            bool isCrit = false;

            if (damage < 5)
            {
                damage = 5;
            }

            // Enemies marked avoidAttack dodge at Avoid_Attack_Rate percent, unless the player is
            // super, has pet 9 or wears ring 94.
            if (!isSuper && petIndex != 9 && ringIndex != 94 && enemy.avoidAttack && UnityEngine.Random.Range(1, 101) <= DataConst.Avoid_Attack_Rate)
            {
                damage = 0;
                enemyAtt.Play("miss");
                enemyDamage.ShowMiss();
                AudioManager.Instance.PlayEffectMusic("miss", 0f, 1f);
            }
            else
            {
                enemyAtt.Play("turnRedAll");

                // Crits double the damage: Hard_Attack_Rate percent for character 6 or weapon
                // families 4 and 6, and 5 of 10 (Range(1, 11) ≤ 5) while super.
                if (((characterIndex == 6 || weaponIndex % 100 / 10 == 4 || weaponIndex % 100 / 10 == 6) && UnityEngine.Random.Range(1, 101) <= DataConst.Hard_Attack_Rate) || (isSuper && UnityEngine.Random.Range(1, 11) <= 5))
                {
                    isCrit = true;
                    damage *= 2;
                    AudioManager.Instance.PlayEffectMusic("hit2", 0f, 1f);
                    enemyDamage.ShowAttack("暴击！-" + damage, isCrit);
                    battletrans.DOShakePosition(0.5f, 5);
                    if (catchGung)
                    {
                        bomb.gameObject.SetActive(true);
                    }
                }
                else
                {
                    enemyDamage.ShowAttack("-" + damage, isCrit);
                    AudioManager.Instance.PlayEffectMusic("hit1", 0f, 1f);
                    if (catchGung)
                    {
                        bomb.gameObject.SetActive(true);
                    }
                }
            }

            enemy.hp = enemy.hp - damage;
            // Reaching 0 HP clears battleFlag, which ends BattleIenum's attack loop.
            if (enemy.hp <= 0)
            {
                enemy.hp = 0;
                battleFlag = false;
                EnemyDie.SetActive(true);
            }
            enemyHp.SetTarget(enemy.hp * 253 / (float)enemy.hpTotal);
            enemyHpText.text = enemy.hp + "";

            if (enemy.hp <= 0)
            {
                enemy.Die(false);

                AudioManager.Instance.PlayEffectMusic("die", 0f, 1f);
                enemyUIAnimation.Die(false, enemy.enemyId);
                // A killed enemy leaves the queue and MapManager's lists, and counts toward this
                // run's kills.
                while (enemys.Contains(enemy))
                {
                    enemys.Remove(enemy);
                }
                MapManager.Instance.inititemlist.Remove(enemy);
                MapManager.Instance.enemyList.Remove(enemy);

                monster++;
                // Character 7 and weapon families 3 and 5 steal life: Get_Hp × the enemy's
                // starting HP, rounded up and capped at max HP; the popup follows 0.5 s later
                // through GetHp.
                if (characterIndex == 7 || weaponIndex % 100 / 10 == 5 || weaponIndex % 100 / 10 == 3)
                {
                    playerhpTemp = playerhp;
                    playerhp = (playerhp + Mathf.CeilToInt(enemyTempHp * DataConst.Get_Hp)) > savedata.hpTotal ? savedata.hpTotal : (playerhp + Mathf.CeilToInt(enemyTempHp * DataConst.Get_Hp));
                    getHp = playerhp - playerhpTemp;
                    HpCurrent.text = playerhp.ToString();
                    HpCurrent2.text = playerhp.ToString();
                    hp.GotoTarget(253 * playerhp / (float)savedata.hpTotal);
                    hp2.SetTarget(253 * playerhp / (float)savedata.hpTotal);
                    Invoke("GetHp", 0.5f);
                }
            }
        }

        /// <summary>
        /// Plays the battle heal effect and shows getHp if it is non-zero.
        /// </summary>
        private void GetHp()
        {
            healAudio.Play();
            healUI.Play();
            if (getHp != 0)
            {
                playerHeal.ShowHeal("+" + getHp);
            }
        }


        /// <summary>
        /// Enemy hits the player: damage is enemy attack minus defense, at least 5, and doubled on
        /// an enemy crit.
        /// </summary>
        public void PlayerBeAttack()
        {
            int damage = enemy.att - savedata.def;
            bool isCrit = false;
            if (damage < 5)
            {
                damage = 5;
            }
            // The player dodges at Avoid_Attack_Rate percent as character 5 or with ring 92, and 5
            // of 10 times while super.
            if (((characterIndex == 5 || ringIndex == 92) && UnityEngine.Random.Range(1, 101) <= DataConst.Avoid_Attack_Rate) || (isSuper && UnityEngine.Random.Range(1, 11) <= 5))
            {
                damage = 0;
                playerAtt.Play("miss");
                playerDamage.ShowMiss();
                AudioManager.Instance.PlayEffectMusic("miss", 0f, 1f);
            }
            else
            {
                playerAtt.Play("turnRedUI");
                turnRedUI.Play("turnRedUIColor");
                // Enemies marked hardAttack crit at Hard_Attack_Rate percent, except against pet
                // 13 or ring 95.
                if (petIndex != 13 && ringIndex != 95 && enemy.hardAttack && UnityEngine.Random.Range(1, 101) <= DataConst.Hard_Attack_Rate)
                {
                    isCrit = true;
                    damage *= 2;
                    AudioManager.Instance.PlayEffectMusic("hit2", 0f, 1f);
                    playerDamage.ShowAttack("暴击！-" + damage, isCrit);
                    battletrans.DOShakePosition(0.5f, 5);
                }
                else
                {
                    AudioManager.Instance.PlayEffectMusic("hit1", 0f, 1f);
                    playerDamage.ShowAttack("-" + damage);
                }
            }

            playerhp = playerhp - damage;
            // At 0 HP the battle loop stops, input pauses and the death sprites load: PlayerDie/09
            // while super, otherwise PlayerDie/0 followed by characterIndex + 1.
            if (playerhp <= 0)
            {
                weaponImage.gameObject.SetActive(false);
                gungImageBattle.gameObject.SetActive(false);
                gungImageBattle2.gameObject.SetActive(false);
                player.HideWeapon();
                AudioManager.Instance.PlayEffectMusic("playerDie", 0f, 1f);
                battleFlag = false;
                ispause = true;
                playerDie.SetActive(true);
                playerhp = 0;
                if (isSuper)
                {
                    playerUIAnimation.Die(true, 8);
                }
                else
                {
                    playerUIAnimation.Die(true, characterIndex);
                }
                player.animator.enabled = false;
                if (isSuper)
                {
                    player.GetComponentInChildren<SpriteRenderer>().sprite = Resources.Load<GameObject>("devildom/Prefabs/PlayerDie/09").GetComponent<Image>().sprite;
                }
                else
                {
                    player.GetComponentInChildren<SpriteRenderer>().sprite = Resources.Load<GameObject>("devildom/Prefabs/PlayerDie/0" + (characterIndex + 1)).GetComponent<Image>().sprite;
                }

                AudioManager.Instance.StopBgMusic();
            }

            HpCurrent.text = playerhp.ToString();
            HpCurrent2.text = playerhp.ToString();
            hp.GotoTarget(253 * playerhp / (float)savedata.hpTotal);
            hp2.SetTarget(253 * playerhp / (float)savedata.hpTotal);

        }


        /// <summary>
        /// Battle loop: a coin flip picks who attacks first, then sides alternate every 0.8 s until
        /// battleFlag is cleared by a kill; this loop only plays the attack animations.
        /// </summary>
        private IEnumerator BattleIenum()
        {
            enemyTempHp = enemy.hp;

            enemyHp.GotoTarget(enemy.hp * 253 / (float)enemy.hpTotal);
            getHp = 0;
            bool playerattack = true;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                playerattack = false;
            }
            while (battleFlag)
            {
                if (playerattack)
                {
                    if (catchGung)
                    {
                        gungAni.Play("gungFire");
                        gungAni2.Play("gungFire");
                        bullet.Play("bullet");
                    }
                    else
                    {
                        playerAtt.Play("PlayerAttack");
                    }
                }
                else
                {
                    enemyAtt.Play("PlayerAttack");
                }

                playerattack = !playerattack;
                yield return new WaitForSeconds(0.8f);
            }

            // After a 1 s pause the battle UI closes; the super button returns only from floor 4
            // on and only if super mode was never used.
            yield return new WaitForSeconds(1f);

            warFlag = true;
            battletrans.gameObject.SetActive(false);
            if (!isSuper && !superOnce && levelTower >= 4)
            {
                superUI.SetActive(true);
            }
            Money.SetActive(true);
            playData.SetActive(true);

            if (playerhp <= 0)
            {
                enemys.Clear();
                enemy = null;

                // The first death with item-pay on drops items and opens the relive offer after 3
                // s; other deaths go to the fail screen after 2 s and mark the character offer for
                // GoToMainCity.
                if (itempay && once)
                {
                    once = false;
                    MapManager.Instance.DieThrow();
                    Invoke("GotoRelive", 3f);
                }
                else
                {
                    Invoke("GotoDead", 2f);
                    tuiSong = true;
                    print(tuiSong);
                }

                AudioManager.Instance.PlayEffectMusic("gameover", 0f, 1f);
            }
            else
            {
                // Gold is paid for boss and special enemies, and by chance with pet 2 or pet 1,
                // rolling out of 10 against the pet's rate.
                if (enemy.boss || enemy.special || (petIndex == 2 && UnityEngine.Random.Range(1, 11) <= DataConst.Pet_Big_Gold_Rate) || (petIndex == 1 && UnityEngine.Random.Range(1, 11) <= DataConst.Pet_Small_Gold_Rate))
                {
                    int coinGet = enemy.coin;
                    if (itempay)
                    {
                        // In item-pay mode boss and special coins are divided by 10, the floor
                        // multiplier applies and the minimum is 2; a boss coin of 75 at multiplier
                        // 1 gives 7.
                        if (enemy.boss || enemy.special)
                        {
                            coinGet = coinGet / 10;
                        }
                        coinGet = Mathf.CeilToInt(coinGet * PlayerPrefs.GetFloat("devildom_level_minus" + levelTower, 1));
                        if (coinGet < 2)
                        {
                            coinGet = 2;
                        }
                    }

                    savedata.SetGold(savedata.gold + Mathf.CeilToInt(coinGet * (1 + getExtraGold)));
                    gold += Mathf.CeilToInt(coinGet * (1 + getExtraGold));
                    // With pet 12 the gold popups move up a row to leave room for its two
                    // experience popups.
                    if (petIndex == 12)
                    {
                        if (getExtraGold != 0)
                        {
                            Notice("+ " + (coinGet), NoticeType.Gold, 3);
                            Notice("+ " + Mathf.CeilToInt(coinGet * getExtraGold), NoticeType.Gold, 2, true);
                        }
                        else
                        {
                            Notice("+ " + (coinGet), NoticeType.Gold, 2);
                        }
                    }
                    else if (getExtraGold != 0)
                    {
                        Notice("+ " + (coinGet), NoticeType.Gold, 2);
                        Notice("+ " + Mathf.CeilToInt(coinGet * getExtraGold), NoticeType.Gold, 1,true);
                    }
                    else
                    {
                        Notice("+ " + (coinGet), NoticeType.Gold, 1);
                    }
                }

                if (playerhp > 0)
                {
                    // Pet 12 adds 25% experience, truncated; 10 experience gives 12 in total.
                    // CheckWar then starts the next queued battle or resumes the map.
                    savedata.SetExp(savedata.exp + enemy.exp + (petIndex == 12 ? (int)(enemy.exp * 0.25f) : 0));
                    exp.SetTargetExp(253 * savedata.expPercent);
                    CheckWar();
                    if (petIndex == 12)
                    {
                        Notice("经验 <color=#7FFF00>+ " + enemy.exp + "</color>", NoticeType.Exp, 1);
                        Notice("经验 <color=#7FFF00>+ " + (int)(enemy.exp * 0.25f) + "</color>", NoticeType.Exp, 0);
                        Invoke("ExpAudio", 0.1f);
                    }
                    else
                    {
                        Notice("经验 <color=#7FFF00>+ " + enemy.exp + "</color>", NoticeType.Exp, 0);
                    }

                    AudioManager.Instance.PlayEffectMusic("exp", 0f, 1f);
                }
            }
        }

        /// <summary>
        /// Second experience sound, 0.1 s after the first, for pet 12's extra popup.
        /// </summary>
        private void ExpAudio()
        {
            AudioManager.Instance.PlayEffectMusic("exp", 0f, 1f);
        }

        /// <summary>
        /// Trap or mystery damage of a fifth of max HP, truncated (max HP 203 loses 40); pet 14
        /// cancels trap damage but not mystery damage (minusHp), and none is taken while super or
        /// when times is not 1.
        /// </summary>
        public void BeDamaged(bool minusHp = false)
        {
            if (times == 1 && !isSuper)
            {
                playerhp = playerhp - ((petIndex == 14 && !minusHp) ? 0 : (savedata.hpTotal / 5));
            }

            if (playerhp < 0)
            {
                playerhp = 0;
            }

            HpCurrent.text = playerhp.ToString();
            hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
            if (isSuper)
            {
                Notice("- 0", NoticeType.Damage);
            }
            else
            {
                Notice("- " + ((petIndex == 14 && !minusHp) ? 0 : (savedata.hpTotal / 5)), NoticeType.Damage);
            }

            playerFatherAni.Stop();
            playerAni.Stop();

            playerFatherAni.Play("beDamagedFather");
            playerAni.Play("turnRed");

            // Death outside battle follows the same relive-or-fail choice as a battle death, with
            // a shorter 1.3 s delay before the fail screen.
            if (playerhp <= 0)
            {
                UIControl.GetInstance().changeUIImmediatly(Money.gameObject);
                enemys.Clear();
                enemy = null;
                AudioManager.Instance.PlayEffectMusic("playerDie", 0f, 1f);
                Invoke("FailMusic", 0.3f);
                player.HideWeapon();
                player.animator.enabled = false;
                if (isSuper)
                {
                    player.GetComponentInChildren<SpriteRenderer>().sprite = Resources.Load<GameObject>("devildom/Prefabs/PlayerDie/09").GetComponent<Image>().sprite;
                }
                else
                {
                    player.GetComponentInChildren<SpriteRenderer>().sprite = Resources.Load<GameObject>("devildom/Prefabs/PlayerDie/0" + (characterIndex + 1)).GetComponent<Image>().sprite;
                }

                playerhp = 0;
                ispause = true;
                if (itempay && once)
                {
                    once = false;
                    MapManager.Instance.DieThrow();
                    Invoke("GotoRelive", 3f);
                }
                else
                {
                    tuiSong = true;
                    Invoke("GotoDead", 1.3f);
                    print(tuiSong);
                }

                AudioManager.Instance.StopBgMusic();

            }
            else
            {
                AudioManager.Instance.PlayEffectMusic("trap", 0f, 1f);
            }
        }

        /// <summary>
        /// Game-over sound, scheduled 0.3 s after a death on the map.
        /// </summary>
        private void FailMusic()
        {
            AudioManager.Instance.PlayEffectMusic("gameover", 0f, 1f);
        }

        /// <summary>
        /// Second fail screen: adds this run's kills to the saved total, fills the kill ranking and
        /// shows the badge when anything was killed, then resets the run kill count.
        /// </summary>
        private void GotoFail2()
        {
            PlayerPrefs.SetInt("devildom_kill", PlayerPrefs.GetInt("devildom_kill") + monster);
            PlayerPrefs.Save();
            MonsterText.text = "本次击杀：" + monster;
            MonsterTotalText.text = "累计击杀：" + PlayerPrefs.GetInt("devildom_kill");

            List<TopInfo> ranks = TopPanel.GetInstance().getMyRankList2(PlayerPrefs.GetString("devildomname"), PlayerPrefs.GetInt("devildom_kill"));
             int myRankIndex = TopPanel.GetInstance().GetMyRank2( PlayerPrefs.GetInt("devildom_kill"));


            // Rows beyond the returned ranking entries keep their previous content; the player's
            // own row is marked where the id equals myRankIndex.
            for(int i=0; i < topuilist2.Count;++i)
            {
                if (i < ranks.Count)
                {
                    topuilist2[i].Refresh(ranks[i].id, ranks[i].name, ranks[i].score,ranks[i].id == myRankIndex, true);
                }
            }


            Fail2.SetActive(true);
            Fail1.SetActive(false);
            if (monster != 0)
            {
                newRecord2.gameObject.SetActive(true);
                newRecord2.DOShakeScale(8, 0.5f, 1);
                newRecord2.DOShakeRotation(8, 20, 3);
                AudioManager.Instance.PlayEffectMusic("new", 0f, 1f);
            }
            else
            {
                AudioManager.Instance.PlayEffectMusic("finish", 0f, 1f);
                newRecord2.gameObject.SetActive(false);
            }
            UIControl.GetInstance().changeUIImmediatly(Fail2);
            monster = 0;
        }
        /// <summary>
        /// Refusing relive falls through to the fail screen after 1.5 s.
        /// </summary>
        private void CloseRelive()
        {
            relive.SetActive(false);
            UIControl.GetInstance().changeUIImmediatly(Money);
            Invoke("GotoDead", 1.5f);
        }

        /// <summary>
        /// Shows the relive offer; tuiSong is set so a refused relive still leads to the character
        /// offer back in the city.
        /// </summary>
        private void GotoRelive()
        {
            ispause = true;
            tuiSong = true;
            relive.SetActive(true);
            UIControl.GetInstance().changeUIImmediatly(relive);
        }

        /// <summary>
        /// Relive is paid through GSDKpay; the callback closes the panel, runs reliveProcess and
        /// restores map visibility.
        /// </summary>
        private void Relive()
        {
            tuiSong = false;
            GSDKpay.GetInstance().CallPay(7, (payinfo, payresult) =>
            {
                relive.SetActive(false);

                StartCoroutine(reliveProcess());
                MapManager.Instance.ReSee();
            });
        }

        /// <summary>
        /// Relive sequence: four explosions 0.2 s apart around the player, MapManager's relive bomb
        /// and its experience reward, then full HP, re-shown gear and unpaused play.
        /// </summary>
        private IEnumerator reliveProcess()
        {
            yield return new WaitForSeconds(0.1f);

            GameObject bombEffectPrefab = Resources.Load<GameObject>("devildom/Prefabs/bombEffect");
            for (int i = 0; i < 4; i++)
            {
                AudioManager.Instance.PlayEffectMusic("baozha", 0f, 1f);
                // Each explosion is placed relative to the player and then reparented to the map
                // obstacles, so it stays on the map as the player moves.
                GameObject go = Instantiate(bombEffectPrefab, player.transform);
                switch (i)
                {
                    case 0:
                        go.transform.localPosition = new Vector2(-150, 100); break;
                    case 1:
                        go.transform.localPosition = new Vector2(200, 150); break;
                    case 2:
                        go.transform.localPosition = new Vector2(-220, -120); break;
                    case 3:
                        go.transform.localPosition = new Vector2(160, -160); break;
                }
                go.transform.SetParent(MapManager.Instance.obticalstrans);
                go.transform.localScale = new Vector3(360, 400, 0);
                yield return new WaitForSeconds(0.2f);
            }

            // The award's experience goes through the same pet 12 bonus as a battle win.
            Award award = MapManager.Instance.ReliveBomb();

            yield return new WaitForSeconds(0.3f);

            levelUpAudio.Play();
            levelUp.Play();

            if (award.exp != 0)
            {
                savedata.SetExp(savedata.exp + award.exp + (petIndex == 12 ? (int)(award.exp * 0.25f) : 0));
                exp.SetTargetExp(253 * savedata.expPercent);
                CheckWar();
                if (petIndex == 12)
                {
                    Notice("经验 <color=#7FFF00>+ " + award.exp + "</color>", NoticeType.Exp, 1);
                    Notice("经验 <color=#7FFF00>+ " + (int)(award.exp * 0.25f) + "</color>", NoticeType.Exp, 0);
                    Invoke("ExpAudio", 0.1f);
                }
                else
                {
                    Notice("经验 <color=#7FFF00>+ " + award.exp + "</color>", NoticeType.Exp, 0);
                }

                AudioManager.Instance.PlayEffectMusic("exp", 0f, 1f);
            }

            UIControl.GetInstance().changeUIImmediatly(playScene);
            player.animator.enabled = true;
            player.animator.SetBool("run", false);

            AudioManager.Instance.PlayBgMusic("bgm1", 1f);
            playerhp = savedata.hpTotal;
            HpCurrent.text = playerhp.ToString();
            hp.GotoTarget(253 * playerhp / (float)savedata.hpTotal);
            if (isSuper)
            {
                playerUIAnimation.SuperMan();
            }
            else
            {
                playerUIAnimation.ChangeCharacterSprite(characterIndex + 1);
            }

            player.ShowWeapon(false);
            weaponImage.gameObject.SetActive(true);
            gungImageBattle.gameObject.SetActive(true);
            gungImageBattle2.gameObject.SetActive(true);
            ispause = false;

            // Walks the list backwards so RemoveAt does not shift entries not yet visited; every
            // Bomb item and its text object is removed.
            for (int i = MapManager.Instance.inititemlist.Count - 1; i >= 0; i--)
            {
                if (MapManager.Instance.inititemlist[i] is Bomb)
                {
                    Destroy((MapManager.Instance.inititemlist[i] as Bomb).text);
                    Destroy((MapManager.Instance.inititemlist[i]).gameObject);
                    MapManager.Instance.inititemlist.RemoveAt(i);
                }
            }

            //清空地雷
            for (int i = MapManager.Instance.inititemlist.Count - 1; i >= 0; i--)
            {
                // Removes traps within 4 tiles of the death spot on both axes; a death at (10, 10)
                // clears traps with x and y from 6 to 14.
                if (MapManager.Instance.inititemlist[i].maptype == MapType.Trap && MapManager.Instance.inititemlist[i].pos.x >= MapManager.Instance.dieThrowX - 4
                   && MapManager.Instance.inititemlist[i].pos.x <= MapManager.Instance.dieThrowX + 4 && MapManager.Instance.inititemlist[i].pos.y >= MapManager.Instance.dieThrowY - 4
                   && MapManager.Instance.inititemlist[i].pos.y <= MapManager.Instance.dieThrowY + 4)
                {
                    MapManager.Instance.itemlist[(int)MapManager.Instance.inititemlist[i].pos.x, (int)MapManager.Instance.inititemlist[i].pos.y] = null;
                    Destroy((MapManager.Instance.inititemlist[i]).gameObject);
                    MapManager.Instance.inititemlist.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// First fail screen: stops map coroutines and battles, restores the normal player sprite
        /// and animator, fills the floor ranking and resets the run totals.
        /// </summary>
        private void GotoDead()
        {
            MapManager.Instance.StopAllCoroutines();
            enemys.Clear();
            enemy = null;
            weaponImage.enabled = false;
            gung.enabled = false;
            gung2.enabled = false;

            MapManager.Instance.MapLevel.gameObject.SetActive(false);
            playerUIAnimation.ChangeCharacterSprite(characterIndex + 1);
            if (player.animator != null)
            {
                player.animator.enabled = true;
            }
            Fail1.SetActive(true);
            Pause.SetActive(false);

            // The record badge shakes and plays a sound only when Win recorded a new best floor
            // during this run.
            if (newRecord)
            {
                newRecord1.gameObject.SetActive(true);
                newRecord1.DOShakeScale(8, 0.5f, 1);
                newRecord1.DOShakeRotation(8, 20, 3);
                AudioManager.Instance.PlayEffectMusic("new", 0f, 1f);
            }
            else
            {
                newRecord1.gameObject.SetActive(false);
                AudioManager.Instance.PlayEffectMusic("finish", 0f, 1f);
            }

            levelText.text = "本次层数：" + levelTower;
            levelTotalText.text = "历史最高：" + PlayerPrefs.GetInt("devildom_level");

            List<TopInfo> ranks = TopPanel.GetInstance().getMyRankList(PlayerPrefs.GetString("devildomname"), PlayerPrefs.GetInt("devildom_level"));
            int myRankIndex = TopPanel.GetInstance().GetMyRank(PlayerPrefs.GetInt("devildom_level"));

            for (int i = 0; i < topuilist1.Count; ++i)
            {
                if (i < ranks.Count)
                {
                    topuilist1[i].Refresh(ranks[i].id, ranks[i].name, ranks[i].score, ranks[i].id == myRankIndex, true);
                }
            }


            gold = 0;
            diomend = 0;
            newRecord = false;
            UIControl.GetInstance().changeUIImmediatly(Fail1);
        }

        /// <summary>
        /// At guide step 1 the first HP purchase is free, unlocks the other shop buttons, restores
        /// the normal price and moves the guide to step 2 (item-pay) or 3, then leaves the shop.
        /// </summary>
        private void BuyHp()
        {
            if (PlayerPrefs.GetInt("devildom_guide", 0) == 1)
            {
                goldShop.GetComponent<ControlUITV>().buttons[1].canchoose = true;
                goldShop.GetComponent<ControlUITV>().buttons[2].canchoose = true;
                savedata.AddHpTotal(characterConfig.shopAdd[0]);
                Notice("购买成功！", NoticeType.BuyInfo);
                AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                goldShop.transform.FindChild("Shop1/Guide").gameObject.SetActive(false);
                if (itempay)
                {
                    PlayerPrefs.SetInt("devildom_guide", 2);
                    transform.FindChild("guideBg").gameObject.SetActive(false);
                    PlayerPrefs.Save();
                }
                else
                {
                    PlayerPrefs.SetInt("devildom_guide", 3);
                    transform.FindChild("guideBg").gameObject.SetActive(false);
                }
                if (itempay)
                {
                    goldShop.transform.FindChild("Shop1/Price").GetComponentInChildren<Text>().text = characterConfig.shopPriceDanDian[0] + "";
                }
                else
                {
                    goldShop.transform.FindChild("Shop1/Price").GetComponentInChildren<Text>().text = characterConfig.shopPrice[0] + "";
                }
                MapManager.Instance.Invoke("ShowGoldTalk", 5f);
                ExitGold();
            }
            else
            {
                // Normal purchase: the price is checked and taken from saved gold before the
                // permanent HP bonus is added; in item-pay mode a shortfall opens the shop with
                // the missing amount.
                if (itempay)
                {
                    if (savedata.gold >= characterConfig.shopPriceDanDian[0])
                    {
                        savedata.SetGold(savedata.gold - characterConfig.shopPriceDanDian[0]);
                        savedata.AddHpTotal(characterConfig.shopAdd[0]);
                        Notice("购买成功！", NoticeType.BuyInfo);
                        AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                    }
                    else
                    {
                        ShopUI.GetInstance().ShowShop(1, characterConfig.shopPriceDanDian[0] - savedata.gold);
                    }
                }
                else
                {
                    if (savedata.gold >= characterConfig.shopPrice[0])
                    {
                        savedata.SetGold(savedata.gold - characterConfig.shopPrice[0]);
                        savedata.AddHpTotal(characterConfig.shopAdd[0]);
                        Notice("购买成功！", NoticeType.BuyInfo);
                        AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                    }
                    else
                    {
                        Notice("金币不足！", NoticeType.BuyInfo);
                        AudioManager.Instance.PlayEffectMusic("quxiao", 0f, 1f);
                    }
                }
            }
        }

        /// <summary>
        /// Attack purchase, same flow as the normal HP purchase with index 1.
        /// </summary>
        private void BuyAttack()
        {
            if (itempay)
            {
                if (savedata.gold >= characterConfig.shopPriceDanDian[1])
                {
                    savedata.SetGold(savedata.gold - characterConfig.shopPriceDanDian[1]);
                    savedata.AddAtt(characterConfig.shopAdd[1]);
                    Notice("购买成功！", NoticeType.BuyInfo);
                    AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                }
                else
                {
                    ShopUI.GetInstance().ShowShop(1, characterConfig.shopPriceDanDian[1] - savedata.gold);
                }
            }
            else
            {
                if (savedata.gold >= characterConfig.shopPrice[1])
                {
                    savedata.SetGold(savedata.gold - characterConfig.shopPrice[1]);
                    savedata.AddAtt(characterConfig.shopAdd[1]);
                    Notice("购买成功！", NoticeType.BuyInfo);
                    AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                }
                else
                {
                    Notice("金币不足！", NoticeType.BuyInfo);
                    AudioManager.Instance.PlayEffectMusic("quxiao", 0f, 1f);
                }
            }
        }

        /// <summary>
        /// Defense purchase, same flow with index 2.
        /// </summary>
        private void BuyDefense()
        {
            if (itempay)
            {
                if (savedata.gold >= characterConfig.shopPriceDanDian[2])
                {
                    savedata.SetGold(savedata.gold - characterConfig.shopPriceDanDian[2]);
                    savedata.AddDef(characterConfig.shopAdd[2]);
                    Notice("购买成功！", NoticeType.BuyInfo);
                    AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                }
                else
                {
                    ShopUI.GetInstance().ShowShop(1, characterConfig.shopPriceDanDian[2] - savedata.gold);
                }
            }
            else
            {
                if (savedata.gold >= characterConfig.shopPrice[2])
                {
                    savedata.SetGold(savedata.gold - characterConfig.shopPrice[2]);
                    savedata.AddDef(characterConfig.shopAdd[2]);
                    Notice("购买成功！", NoticeType.BuyInfo);
                    AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                }
                else
                {
                    Notice("金币不足！", NoticeType.BuyInfo);
                    AudioManager.Instance.PlayEffectMusic("quxiao", 0f, 1f);
                }
            }
        }

        /// <summary>
        /// Closes the gift code panel and resumes input.
        /// </summary>
        private void CloseGift()
        {
            ispause = false;
            GiftCodePanel.GetInstance().Show(false);
        }

        public void GotoGiftCode()
        {
            ispause = true;
            GiftCodePanel.GetInstance().Show(true);
        }

        /// <summary>
        /// Claims the daily award at most once per day key; Notice with Daily does the claiming and
        /// ignores the text passed here.
        /// </summary>
        public void GetDailyAward()
        {
            if (PlayerPrefs.GetInt("devildom_Date") != (DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear))
            {
                UIControl.GetInstance().changeUIImmediatly(Money.gameObject);
                Notice("+ " + DataConst.Daily_Diamond, NoticeType.Daily);
            }
            else
            {
                Notice("请明天再来！", NoticeType.Daily);
            }
        }

        /// <summary>
        /// The level-up effect runs 0.8 s later through LevelUpDelay.
        /// </summary>
        public void LevelUp()
        {
            Invoke("LevelUpDelay", 0.8f);
        }

        /// <summary>
        /// A level-up heals a fifth of max HP, capped; max 250 at HP 230 gives 250.
        /// </summary>
        private void LevelUpDelay()
        {
            Notice("等级提升!", NoticeType.LevelUp);
            levelUp.Play();
            levelUpAudio.Play();
            playerhp = (playerhp + savedata.hpTotal / 5) > savedata.hpTotal ? savedata.hpTotal : (playerhp + savedata.hpTotal / 5);
            HpCurrent.text = playerhp.ToString();
            hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
        }

        /// <summary>
        /// At guide step 2 (best floor at least petGuideLevel) the first draw is free and the
        /// second shop button is locked.
        /// </summary>
        public void GoToPetShop()
        {
            petShop.SetActive(true);
            UIControl.GetInstance().changeUIImmediatly(petShop);
            if (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
            {
                ShowGuideNotice("<color=#FFBE58FF>点击扭蛋</color>获得一次抽取宠物机会！本次扭蛋免费哦！", 4);
                petGuide.SetActive(false);
                petShop.GetComponent<ControlUITV>().buttons[1].canchoose = false;
                petShop.transform.FindChild("GuideLeft").gameObject.SetActive(true);
                petShop.transform.FindChild("bg/Price/Text").GetComponent<Text>().text = "免费";
            }
        }

        /// <summary>
        /// During that guide step the pet shop cannot be closed; closing at step 3 finishes the
        /// guide, and a pending pet change shows the new map pet.
        /// </summary>
        public void ClosePetShop()
        {
            if (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
            {
                return;
            }

            ispause = false;
            petShop.SetActive(false);
            UIControl.GetInstance().changeUIImmediatly(mainCityUI);
            if (PlayerPrefs.GetInt("devildom_guide", 0) == 3)
            {
                ShowGuideNotice("恭喜，你已经对游戏有了深一步的了解啦，接下来请进入传送门<color=#8FA7FCFF>开始冒险</color>吧！", 7);
                PlayerPrefs.SetInt("devildom_guide", 4);
                PlayerPrefs.Save();
            }

            if (petChange)
            {
                petChange = false;
                StartCoroutine(ShowPet());
            }
        }

        /// <summary>
        /// Waits until no guide dialog holds timePause, then shows and resets the map pet.
        /// </summary>
        private IEnumerator ShowPet()
        {
            while (timePause)
            {
                yield return new WaitForFixedUpdate();
            }

            player.pet.gameObject.SetActive(true);
            player.PetReSet();
            AudioManager.Instance.PlayEffectMusic("ShowUp", 0f, 1f);
        }

        public void GotoRmbShop()
        {
            rmbShop.SetActive(true);
            UIControl.GetInstance().changeUIImmediatly(rmbShop);
        }

        private void ExitRmbShop()
        {
            ispause = false;
            rmbShop.SetActive(false);
            UIControl.GetInstance().changeUIImmediatly(mainCityUI);
        }

        /// <summary>
        /// type 0 shows the diamond icon and anything else the gold icon, next to "X" and the
        /// amount.
        /// </summary>
        public void ShowBuyNotice(int type, int amount)
        {
            if (type == 0)
            {
                goldImage.SetActive(false);
                diamondImage.SetActive(true);
            }
            else
            {
                goldImage.SetActive(true);
                diamondImage.SetActive(false);
            }
            this.amount.text = "X" + amount;

            buyNotice.SetActive(true);
            UIControl.GetInstance().addUI(buyNotice);
        }

        private void CloseBuyNotice()
        {
            buyNotice.SetActive(false);
            UIControl.GetInstance().closeUI(buyNotice);
        }

        /// <summary>
        /// Closing My Pets is refused during the pet guide step; afterwards, with a guide pet
        /// recorded and the step still 2, the guide moves to 3.
        /// </summary>
        public void CloseMyPet()
        {

            if (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
            {
                return;
            }
            petShop.transform.FindChild("GuideRight").gameObject.SetActive(false);
            myPet.SetActive(false);
            UIControl.GetInstance().changeUIImmediatly(petShop);

            if (PlayerPrefs.GetInt("devildom_pet_guide", -1) != -1 && PlayerPrefs.GetInt("devildom_guide") == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
            {
                PlayerPrefs.SetInt("devildom_guide", 3);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Counts owned pets over the petName table.
        /// </summary>
        private int PetHaveNum()
        {
            int count=0;

            for (int i = 1; i <= petConfig.petName.Length; i++)
            {
                if (PlayerPrefs.GetInt("devildom_pet" + i, 0) != 0)
                {
                    count++;
                }
            }
            return count;
            
        }
       
        /// <summary>
        /// A draw costs Pet_Price diamonds but is free during the pet guide; it gives gold instead
        /// of a pet when every pet is owned, or, after the first non-guide draw, when Range(1, 11)
        /// exceeds Get_Pet_Rate.
        /// </summary>
        private void BuyPet()
        {
            petShop.transform.FindChild("bg/Price/Text").GetComponent<Text>().text = DataConst.Pet_Price + "";
            if (savedata.diomend >= DataConst.Pet_Price || (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel))
            {
                if (PetFull()|| ((PlayerPrefs.GetInt("devildom_first_pet", 0) == 1 && (PlayerPrefs.GetInt("devildom_guide", 0) != 2 || PlayerPrefs.GetInt("devildom_level") < petGuideLevel)) && UnityEngine.Random.Range(1, 11) > DataConst.Get_Pet_Rate))
                {
                    savedata.SetDiomend(savedata.diomend - DataConst.Pet_Price);
                    transform.FindChild("guideBg").gameObject.SetActive(false);
                    GoToPetMoney();
                }
                else
                {
					if(PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
					{
                        transform.FindChild("guideBg").gameObject.SetActive(false);
                    }
					else
					{
                        PlayerPrefs.SetInt("devildom_first_pet", 1);
                    }


                    // The guide draw gives pet 1 if it is not owned; otherwise outside the guide,
                    // or before any guide pet is recorded, the pet is a random unowned one, while
                    // a guide pet already recorded is given again.
                    if (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel && PlayerPrefs.GetInt("devildom_pet" + 1, 0) == 0)
                        {
                        tempRandom = 1;
                        PlayerPrefs.SetInt("devildom_pet_guide", 1);
                    }
                    else
                    if (PlayerPrefs.GetInt("devildom_pet_guide", -1) == -1 || PlayerPrefs.GetInt("devildom_guide", 0) != 2)
                        {
                            // This branch is reached only with PetFull() false, so some index in
                            // 1..indexAll is unowned and the loop ends.
                            do
                            {
                                tempRandom = UnityEngine.Random.Range(1, indexAll + 1);
                            } while (PlayerPrefs.GetInt("devildom_pet" + tempRandom, 0) == 1);

                            if (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
                            {
                                PlayerPrefs.SetInt("devildom_pet_guide", tempRandom);
                                PlayerPrefs.Save();
                            }
                        }
                        else
                        {
                            tempRandom = PlayerPrefs.GetInt("devildom_pet_guide", -1);
                        }

                    

                    PlayerPrefs.SetInt("devildom_pet" + tempRandom, 1);

                    foreach (GameObject pet in petList)
                    {
                        if (pet.GetComponent<PetButton>().petIndex == tempRandom)
                        {
                            pet.GetComponentInChildren<ImageAnimation>().ShowImage();
                        }
                    }

                    GoToPetGet(tempRandom);
                    // Diamonds are taken only outside the pet guide, after the pet is already
                    // granted.
                    if (PlayerPrefs.GetInt("devildom_guide", 0) != 2 || PlayerPrefs.GetInt("devildom_level") < petGuideLevel)
                    {
                        savedata.SetDiomend(savedata.diomend - DataConst.Pet_Price);
                    }
                }
            }
            else
            {
                ShopUI.GetInstance().ShowShop(0, DataConst.Pet_Price - savedata.diomend);
            }
        }

        /// <summary>
        /// Closes the reward popup; during the pet guide it moves focus to My Pets and names the
        /// guide pet unless gold was won.
        /// </summary>
        private void ClosePetGet()
        {
            PetGet.SetActive(false);
            UIControl.GetInstance().closeUI(PetGet);
            if (PlayerPrefs.GetInt("devildom_guide") == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
            {
                petShop.GetComponent<ControlUITV>().buttons[0].canchoose = false;
                petShop.GetComponent<ControlUITV>().buttons[1].canchoose = true;
                petShop.transform.FindChild("GuideLeft").gameObject.SetActive(false);
                petShop.transform.FindChild("GuideRight").gameObject.SetActive(true);
                petShop.GetComponent<ControlUITV>().ChangeChooseBtn(petShop.GetComponent<ControlUITV>().buttons[1]);
                petShop.GetComponent<ControlUITV>().refresh();

                if (!PetGet.transform.FindChild("gold").gameObject.activeSelf)
                {
                    ShowGuideNotice("恭喜你获得了" + petConfig.petName[PlayerPrefs.GetInt("devildom_pet_guide", -1) - 1] + "!点击进入<color=#FFBE58FF>我的宠物</color>！", 5);
                }
                else
                {
                    ShowGuideNotice("点击进入<color=#FFBE58FF>我的宠物</color>！", 5);
                }
            }

            PetGet.transform.FindChild("gold").gameObject.SetActive(false);
            PetGet.transform.FindChild("pet").gameObject.SetActive(false);

            // A pet won from the pet offer is equipped here, after its reward popup closes, and
            // sight is recomputed for it.
            if (petTuiSongBuy != -1)
            {
                PlayerPrefs.SetInt("devildom_pet", petTuiSongBuy);
                PlayerPrefs.Save();

                petIndex = petTuiSongBuy;
                MapManager.Instance.ShowFromTuiSong();
                ChangePet(petTuiSongBuy);
                petTuiSongBuy = -1;
                CountSight();
                mask.localScale = new Vector2(10 + (sight) * 1.5f, 10 + (sight) * 1.5f);
            }

        }

        /// <summary>
        /// Opens the reward popup for a gold prize (-1 tells ControlGoToPetGet to roll gold) and
        /// blocks key input until the animation ends.
        /// </summary>
        private void GoToPetMoney()
        {
            PetGet.SetActive(true);
            UIControl.GetInstance().addUI(PetGet);
            StartCoroutine(ControlGoToPetGet(-1));
            UIControl.CanResponseKeyControlUITV = false;
            PetGet.transform.FindChild("egg").gameObject.SetActive(true);
        }

        /// <summary>
        /// Opens the reward popup for a won pet; key input stays blocked until ControlGoToPetGet
        /// re-enables it.
        /// </summary>
        private void GoToPetGet(int petIndex)
        {
            PetGet.SetActive(true);
            UIControl.GetInstance().addUI(PetGet);
            StartCoroutine(ControlGoToPetGet(petIndex));
            UIControl.CanResponseKeyControlUITV = false;
            PetGet.transform.FindChild("egg").gameObject.SetActive(true);
        }

        /// <summary>
        /// After 2.3 s reveals the reward: -1 rolls Get_Gold_Min..Get_Gold_Max gold into savedata,
        /// any other value shows that 1-based pet; 1.8 s later key input returns.
        /// </summary>
        private IEnumerator ControlGoToPetGet(int petIndex)
        {
            yield return new WaitForSeconds(2.3f);
            AudioManager.Instance.PlayEffectMusic("libao", 0f, 1f);
            petAni.ChangePetSprite(tempRandom, false);
            petAni.gameObject.SetActive(true);

            if (petIndex == -1)
            {
                tempRandom = UnityEngine.Random.Range(DataConst.Get_Gold_Min, DataConst.Get_Gold_Max + 1);
                PetGet.transform.FindChild("gold").gameObject.SetActive(true);
                PetGet.transform.FindChild("gold/noticeText/text").GetComponent<Text>().text = "获得了" + tempRandom + "金币 !";
                savedata.SetGold(savedata.gold + tempRandom);
            }
            else
            {
                PetGet.transform.FindChild("pet").gameObject.SetActive(true);
                PetGet.transform.FindChild("pet/PetImage").GetComponent<ImageAnimation>().ChangePetSprite(petIndex, false);
                PetGet.transform.FindChild("pet/noticeText/text").GetComponent<Text>().text = "获得了" + petConfig.petName[petIndex - 1] + " !";
            }

            yield return new WaitForSeconds(1.8f);
            UIControl.CanResponseKeyControlUITV = true;
        }

        /// <summary>
        /// Rebuilds the pet list from scratch: owned pets first in index order, then unowned ones
        /// as "? ? ?", with BtnIndex running 0..count-1 in that order.
        /// </summary>
        private void GotoMyPet()
        {
            up.SetActive(false);
            down.SetActive(true);
            myPet.SetActive(true);
            petChooseIndex = 1;
            petChooseIndexPinMu = 1;
            petContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            targetX = 0;

            petChooseName.text = "? ? ?";
            ability.text = "能力：<color=white>" + petConfig.petDes[0] + "</color>";


            // Old entries are destroyed before rebuilding so repeated opens do not add duplicates.
            for (int i = 0; i < petList.Count; i++)
            {
                if (petList[i])
                {
                    Destroy(petList[i]);
                }
            }
            petList.Clear();



            List<int> noHaveNameNum = new List<int>();
            for (int i = 1; i <= petConfig.petName.Length; i++)
            {
                noHaveNameNum.Add(i);
            }
            int j = 0;
            TVBtn[] buttonTemp = new TVBtn[indexAll];
            for (int i = 1; i <= petConfig.petName.Length; i++)
            {
                if (PlayerPrefs.GetInt("devildom_pet" + i, 0) != 0)
                {
                    GameObject tempA = Instantiate(petPrefabUI, petContent);
                    tempA.transform.FindChild("PetName").GetComponent<Text>().text = petConfig.petName[i - 1];
                    noHaveNameNum.Remove(i);
                    tempA.GetComponent<PetButton>().petIndex = i;
                    tempA.GetComponent<PetButton>().OpenPetButton();
                    tempA.GetComponent<PetButton>().BtnIndex = j;
                    tempA.transform.FindChild("PetImage").GetComponent<ImageAnimation>().ChangePetSprite(i, true);
                    tempA.transform.FindChild("PetImage").GetComponent<ImageAnimation>().ShowImage();
                    tempA.transform.localPosition = Vector3.zero;
                    petList.Add(tempA);
                    buttonTemp[j++] = tempA.GetComponentInChildren<TVBtn>();

                    // The header shows the first owned pet; with no owned pets it keeps "? ? ?"
                    // and the first description.
                    petChooseName.text = petConfig.petName[petList[0].GetComponent<PetButton>().petIndex - 1];
                    ability.text = "能力：<color=white>" + petConfig.petDes[petList[0].GetComponent<PetButton>().petIndex - 1] + "</color>";
                }
            }

            foreach (int k in noHaveNameNum)
            {
                GameObject tempA = Instantiate(petPrefabUI, petContent);
                tempA.transform.FindChild("PetName").GetComponent<Text>().text = "? ? ?";
                tempA.transform.FindChild("PetImage").GetComponent<ImageAnimation>().ChangePetSprite(k, true);
                tempA.transform.localPosition = Vector3.zero;
                petList.Add(tempA);
                tempA.GetComponent<PetButton>().BtnIndex = j;
                tempA.GetComponent<PetButton>().petIndex = k;
                buttonTemp[j++] = tempA.GetComponentInChildren<TVBtn>();
            }

            // The button table has indexAll entries, matching the petChooseIndex range used by
            // ChangePetShow.
            myPet.GetComponent<ControlUITV>().refreshButtonsTable(buttonTemp, buttonTemp.Length, buttonTemp.Length, 0, 0, 0);

            UIControl.GetInstance().changeUIImmediatly(myPet);

            petShop.GetComponent<ControlUITV>().buttons[0].canchoose = true;
            // In the pet guide with exactly one pet, only the first button stays selectable until
            // the player equips it; otherwise the guide moves to step 3.
            if (PlayerPrefs.GetInt("devildom_guide", 0) == 2 && PlayerPrefs.GetInt("devildom_level") >= petGuideLevel)
            {

                if (PetHaveNum() == 1)
                {
                    foreach(TVBtn tvButton in myPet.GetComponent<ControlUITV>().buttons)
                    {
                        tvButton.canchoose = false;
                    }
                    myPet.GetComponent<ControlUITV>().buttons[0].canchoose = true;
                    ShowGuideNotice("<color=#FFBE58FF>点击上阵</color>，宠物会跟随你一起冒险。不同的宠物有不同的技能，记得经常来扭蛋哦！", 8,true);
                }
                else
                {
                    PlayerPrefs.SetInt("devildom_guide", 3);
                    ShowGuideNotice("<color=#FFBE58FF>点击上阵</color>，宠物会跟随你一起冒险。不同的宠物有不同的技能，记得经常来扭蛋哦！", 6);
                }


            }
            transform.FindChild("guideBg").gameObject.SetActive(false);
        }

        /// <summary>
        /// Pet 9 is drawn at 0.75 of the others' scale; the checks near y = 2 and y = 1.5 apply the
        /// factor only when the scale is in the other state, so repeated calls do not compound it.
        /// </summary>
        public void ChangePet(int index)
        {
            if (index == 9)
            {
                if (Mathf.Abs(player.pet.localScale.y - 2f )< 0.2f)
                {
                    player.pet.localScale = player.pet.localScale * 0.75f;
                }
            }
            else
            {
                if (Mathf.Abs(player.pet.localScale.y - 1.5f) < 0.2f)
                {
                    player.pet.localScale = player.pet.localScale / 0.75f;
                }
            }

            // Controllers are named by the 0-based pet index, hence index - 1.
            player.petRender.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("devildom/Prefabs/Animator/pet" + (index - 1));
            
            player.petRender.gameObject.SetActive(false);
            battlePet.gameObject.SetActive(true);
            battlePet.ChangePetSprite(index, false);
        }

        /// <summary>
        /// Super mode is paid through GSDKpay; the callback records the start floor and enlarges
        /// the battle portrait by 1.4, which ClearSuper divides back out.
        /// </summary>
        private void BecomeSuperMan()
        {
            if (!isSuper)
            {
                GSDKpay.GetInstance().CallPay(8, (payinfo, payresult) =>
                {
                    superOnce = true;
                    isSuper = true;
                    superUI.SetActive(false);
                    UIControl.GetInstance().closeUI(superMan);
                    savedata.AddAtt(0);
                    player.SetPlayer(true);
                    UIControl.CanResponseKeyControlUITV = false;
                    superMan.SetActive(false);
                    playerUIAnimation.SuperMan();
                    superLevel = levelTower;
                    playerUIAnimation.transform.parent.parent.GetComponent<RectTransform>().sizeDelta = playerUIAnimation.transform.parent.parent.GetComponent<RectTransform>().sizeDelta * 1.4f;
                    StartCoroutine(SuperAni());

                    AudioManager.Instance.PlayEffectMusic("super", 0f, 1f);
                });


            }
        }

        /// <summary>
        /// Super transformation: particles, three quick fade-in/out flashes, then a bigger player
        /// sprite, a new sight range, a map refresh and a heal.
        /// </summary>
        private IEnumerator SuperAni()
        {
            magic.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.7f);
            superImage.SetActive(true);
            superImage.GetComponent<Image>().DOFade(1, 0.1f).OnComplete(() =>
                    {
                        superImage.GetComponent<Image>().DOFade(0, 0.1f).OnComplete(() =>
                            {
                                superImage.GetComponent<Image>().DOFade(1, 0.1f).OnComplete(() =>
                                {
                                    superImage.GetComponent<Image>().DOFade(0, 0.1f).OnComplete(() =>
                                    {
                                        superImage.GetComponent<Image>().DOFade(1, 0.1f).OnComplete(() =>
                                        {
                                            superImage.GetComponent<Image>().DOFade(0, 0.1f);
                                        });
                                    });
                                });
                            });
                    });
            yield return new WaitForSeconds(0.6f);
            magic.gameObject.SetActive(false);
            fireUI.SetActive(true);
            superImage.SetActive(false);
            player.animator.SetBool("super", true);
            player.SetPlayer(false);
            player.SetPlayer(true);
            player.transform.localScale = player.transform.localScale * 1.4f;
            CountSight();
            MapManager.Instance.RefreshByPlayer(player.position);
            yield return new WaitForSeconds(0.3f);
            playerhpTemp = playerhp;
            // Heals 33% of max HP (49.5% with pet 6), capped; max 300 gives 99, or 149 with pet 6
            // after rounding up.
            playerhp = playerhp + savedata.hpTotal * (33 * (petIndex == 6 ? 1.5f : 1)) / 100 > savedata.hpTotal ? savedata.hpTotal : Mathf.CeilToInt(playerhp + savedata.hpTotal * (33 * (petIndex == 6 ? 1.5f : 1)) / 100);
            getHp = playerhp - playerhpTemp;
            HpCurrent.text = playerhp.ToString();
            hp.SetTarget(253 * playerhp / (float)savedata.hpTotal);
            if (petIndex == 6 && getHp > savedata.hpTotal * (itemConfig.foodRate[0] / 100f))
            {
                Notice("+ " + (int)(getHp * 0.66f), NoticeType.Heal, 1);
                Notice("+ " + (getHp - (int)(getHp * 0.66f)), NoticeType.Heal);
            }
            else
            {
                Notice("+ " + getHp, NoticeType.Heal);
            }
            UIControl.CanResponseKeyControlUITV = true;
            ispause = false;
        }

        /// <summary>
        /// The super prompt cannot be closed while the super guide is running.
        /// </summary>
        private void CloseSuperMan()
        {
            if (MapManager.Instance.superGuide)
            {
                return;
            }
            ispause = false;
            UIControl.GetInstance().closeUI(superMan);
            superMan.SetActive(false);
        }

        /// <summary>
        /// The super prompt opens only when super was never used, the player's foot sprite is
        /// shown, the super button is visible and the play screen has focus; during the super guide
        /// the mode starts at once without payment.
        /// </summary>
        public void GotoSuperMan()
        {
            if (!isSuper && !superOnce && player.foot.enabled && superUI.activeSelf && UIControl.NowShowControlUITV == playScene.GetComponent<ControlUITV>())
            {
                if (MapManager.Instance.superGuide)
                {
                    playScene.transform.FindChild("Super").GetComponentInChildren<DG.Tweening.DOTweenAnimation>().DOKill();
                    playScene.transform.FindChild("Super").GetComponentInChildren<DG.Tweening.DOTweenAnimation>().transform.localScale = Vector2.one;
                    transform.FindChild("guideBg").gameObject.SetActive(false);
                    MapManager.Instance.superGuide = false;
                    PlayerPrefs.SetInt("devildom_super_guide", 1);



                    superOnce = true;
                    isSuper = true;
                    superUI.SetActive(false);
                    savedata.AddAtt(0);
                    player.SetPlayer(true);
                    UIControl.CanResponseKeyControlUITV = false;
                    superMan.SetActive(false);
                    playerUIAnimation.SuperMan();
                    superLevel = levelTower;
                    playerUIAnimation.transform.parent.parent.GetComponent<RectTransform>().sizeDelta = playerUIAnimation.transform.parent.parent.GetComponent<RectTransform>().sizeDelta * 1.4f;
                    StartCoroutine(SuperAni());

                    AudioManager.Instance.PlayEffectMusic("super", 0f, 1f);
                }
                else
                {
                    superMan.SetActive(true);
                    ispause = true;
                    UIControl.GetInstance().addUI(superMan);
                }
            }
        }

        /// <summary>
        /// Shows a guide dialog: pauses input and coroutines through timePause, saves ispause, and
        /// shows background guideIndex (0..9) now or, with delay, after the dialog closes.
        /// </summary>
        public void ShowGuideNotice(string text, int guideIndex, bool delay = false)
        {
            guide.SetActive(true);
            UIControl.CanResponseKeyControlUITV = false;
            UIControl.GetInstance().addUI(guideNotice);
            timePause = true;
            ispauseTemp = ispause;
            ispause = true;
            char[] typer = text.ToCharArray();
            if (!delay)
            {
                transform.FindChild("guideBg").gameObject.SetActive(true);
                for (int i = 0; i < 10; i++)
                {
                    transform.FindChild("guideBg/Bg" + i).gameObject.SetActive(false);
                }
                transform.FindChild("guideBg/Bg" + guideIndex).gameObject.SetActive(true);
            }
            else
            {
                guideIndexTemp = guideIndex;
            }
            StartCoroutine(GuideAni(typer));
        }

        /// <summary>
        /// Typewriter effect: visible characters appear one every 0.05 s, while rich text tags are
        /// copied whole without waiting.
        /// </summary>
        private IEnumerator GuideAni(char[] typer)
        {
            guideNotice.transform.FindChild("Des").GetComponent<Text>().text = string.Empty;

           guideNotice.transform.FindChild("guideRole").GetComponent<RectTransform>().anchoredPosition = new Vector2(700f, -126);
            guideNotice.transform.FindChild("guideBg").localScale = Vector2.zero;
            guideNotice.transform.FindChild("Button").gameObject.SetActive(false);
            guideNotice.SetActive(true);

            guideNotice.transform.FindChild("guideRole").GetComponent<RectTransform>().DOAnchorPos(new Vector2(441f, -126f), 0.8f);
            yield return new WaitForSeconds(0.8f);
            guideNotice.transform.FindChild("guideBg").DOScale(new Vector3(-1f, 1f, 1f), 0.5f);
            yield return new WaitForSeconds(0.6f);
            bool colorPre = false;
            bool color = false;
            StringBuilder builder = new StringBuilder();
            foreach (var letter in typer)
            {
                if (letter.Equals('<') || color)
                {
                    color = true;
                    if (color)
                    {
                        if (!letter.Equals('>'))
                        {
                            builder.Append(letter);
                        }
                        else
                        {
                            builder.Append(letter);
                            color = false;
                            // Each closing '>' flips colorPre, so inside a color tag the text
                            // shown gets a temporary "</color>"; "<color=x>AB</color>" shows
                            // "<color=x>A</color>" after the first letter.
                            colorPre = !colorPre;
                        }

                    }
                }
                else
                {
                    builder.Append(letter);
                    if (colorPre)
                    {
                        guideNotice.transform.FindChild("Des").GetComponent<Text>().text = builder.ToString() + "</color>";
                    }
                    else
                    {
                        guideNotice.transform.FindChild("Des").GetComponent<Text>().text = builder.ToString();
                    }
                    yield return new WaitForSeconds(0.05f);
                }
            }
            guideNotice.transform.FindChild("Button").gameObject.SetActive(true);
            UIControl.CanResponseKeyControlUITV = true;

        }

        /// <summary>
        /// Shows a plain message dialog and pauses until ExitNotice.
        /// </summary>
        public void ShowNotice(string text)
        {
            timePause = true;
            ispause = true;
            gameNotice.SetActive(true);
            UIControl.GetInstance().addUI(gameNotice);
            gameNotice.transform.FindChild("Des").GetComponent<Text>().text = text;
        }

        /// <summary>
        /// Closes a guide dialog: background 9 also resumes the super button tween, and a deferred
        /// background is shown now.
        /// </summary>
        private void ExitGuide()
        {
            timePause = false;
            UIControl.GetInstance().closeUI(guideNotice);
            guideNotice.SetActive(false);

            if (guideIndexTemp == 9)
            {
                playScene.transform.FindChild("Super").GetComponentInChildren<DG.Tweening.DOTweenAnimation>().DOPlay();
            }
            if (guideIndexTemp != 0)
            {
                transform.FindChild("guideBg").gameObject.SetActive(true);
                for (int i = 0; i < 10; i++)
                {
                    transform.FindChild("guideBg/Bg" + i).gameObject.SetActive(false);
                }
                transform.FindChild("guideBg/Bg" + guideIndexTemp).gameObject.SetActive(true);
                guideIndexTemp = 0;
            }


            // Background and saved pause state are restored only on the main city, or on the play
            // screen outside the super guide; on other screens the background stays up.
            if (UIControl.NowShowControlUITV == mainCityUI.GetComponent<ControlUITV>() || (UIControl.NowShowControlUITV == playScene.GetComponent<ControlUITV>() && !MapManager.Instance.superGuide))
            {
                transform.FindChild("guideBg").gameObject.SetActive(false);
                ispause = ispauseTemp;
            }
        }

        /// <summary>
        /// Closes the message dialog and resumes input unconditionally.
        /// </summary>
        private void ExitNotice()
        {
            timePause = false;
            ispause = false;
            UIControl.GetInstance().closeUI(gameNotice);
            gameNotice.SetActive(false);
        }

        /// <summary>
        /// Character offer after a death: offers the lowest character in the unowned run at the top
        /// of the roster, provided every character up to it is unlocked by the best floor.
        /// </summary>
        public void GoToTuiSong()
        {
            int levelCanBuy = 0;
            int firstNoHave = DataConst.CharacterNum;
            // Scanning 7 down to 1 stops at the first owned character; with 0..3 owned and 4..7
            // not, firstNoHave ends at 4, and if 7 is owned it stays CharacterNum.
            for (int i = 7; i > 0; i--)
            {
                if (PlayerPrefs.GetInt("devildom_characterHave" + i) == 0)
                {
                    firstNoHave = i;
                }
                else
                {
                    break;
                }
            }

            // levelCanBuy is the last character in an unbroken run from 1 whose unlock floor the
            // best floor has reached.
            for (int i = 1; i < DataConst.CharacterNum; i++)
            {
                if (PlayerPrefs.GetInt("devildom_level") >= characterConfig.unlock[i])
                {
                    levelCanBuy = i;
                }
                else
                {
                    break;
                }
            }

            // No offer is possible, so MapManager resumes its normal flow as if the offer had been
            // closed.
            if (firstNoHave > levelCanBuy)
            {
                MapManager.Instance.ShowFromTuiSong();
                return;
            }

            tuiSongIndex = firstNoHave;

            TuiSongUI.transform.FindChild("SkillImage").GetComponent<Image>().sprite = Resources.Load<GameObject>("devildom/Prefabs/Skill/skill" + tuiSongIndex).GetComponent<Image>().sprite;
            TuiSongUI.transform.FindChild("PlayerImage").GetComponent<ImageAnimation>().ChangeCharacterSprite(tuiSongIndex + 1);
            TuiSongUI.transform.FindChild("RoleName").GetComponent<Text>().text = characterConfig.name[tuiSongIndex];
            TuiSongUI.transform.FindChild("SkillDes").GetComponent<Text>().text = "技能：" + characterConfig.skillDes[tuiSongIndex];

            TuiSongUI.transform.FindChild("Level").GetComponentInChildren<Text>().text = "等级 " + savedata.lv;
            TuiSongUI.transform.FindChild("Hp").GetComponentInChildren<Text>().text = "生命 " + (characterConfig.hp[tuiSongIndex] + (savedata.lv - 1) * characterConfig.hpPotential[tuiSongIndex] + PlayerPrefs.GetInt("devildom_maxhp"));
            TuiSongUI.transform.FindChild("Attack").GetComponentInChildren<Text>().text = "攻击 " + (characterConfig.attack[tuiSongIndex] + (savedata.lv - 1) * characterConfig.attackPotential[tuiSongIndex] + PlayerPrefs.GetInt("devildom_att"));
            TuiSongUI.transform.FindChild("Defense").GetComponentInChildren<Text>().text = "防御 " + (characterConfig.defense[tuiSongIndex] + (savedata.lv - 1) * characterConfig.defensePotential[tuiSongIndex] + PlayerPrefs.GetInt("devildom_def"));
            TuiSongUI.transform.FindChild("Price").GetComponentInChildren<Text>().text = characterConfig.priceDanDian[tuiSongIndex] + "";

            ispause = true;
            TuiSongUI.SetActive(true);
            UIControl.GetInstance().addUI(TuiSongUI);
        }

        /// <summary>
        /// Buys a random unowned pet from the pet offer; it is equipped later by ClosePetGet
        /// through petTuiSongBuy.
        /// </summary>
        private void BuyPetTuiSong()
        {
            if (savedata.diomend >= DataConst.Pet_Price)
            {
                PlayerPrefs.SetInt("devildom_first_pet", 1);
                do
                {
                    tempRandom = UnityEngine.Random.Range(1, indexAll + 1);
                } while (PlayerPrefs.GetInt("devildom_pet" + tempRandom, 0) == 1);
                PlayerPrefs.SetInt("devildom_pet" + tempRandom, 1);


                foreach (GameObject pet in petList)
                {
                    if (pet.GetComponent<PetButton>().petIndex == tempRandom)
                    {
                        pet.GetComponentInChildren<ImageAnimation>().ShowImage();
                    }
                }

                petTuiSongBuy = tempRandom;
                savedata.SetDiomend(savedata.diomend - DataConst.Pet_Price);
                UIControl.GetInstance().closeUI(PetTuiSongUI);
                PetTuiSongUI.SetActive(false);
                GoToPetGet(tempRandom);
            }
            else
            {
                ShopUI.GetInstance().ShowShop(0, DataConst.Pet_Price - savedata.diomend);
            }
        }

        /// <summary>
        /// Buys the offered character and switches to it without replaying the role animation.
        /// </summary>
        private void BuyHero()
        {
            if (savedata.diomend >= characterConfig.priceDanDian[tuiSongIndex])
            {
                PlayerPrefs.SetInt("devildom_characterHave" + tuiSongIndex, 1);
                savedata.SetDiomend(savedata.diomend - characterConfig.priceDanDian[tuiSongIndex]);
                Notice("购买成功！", NoticeType.BuyInfo);
                MapManager.Instance.roles[tuiSongIndex].GetComponent<SpriteRenderer>().color = Color.white;
                AudioManager.Instance.PlayEffectMusic("buySuccess", 0f, 1f);
                ChangeRole(tuiSongIndex, false);
                UIControl.GetInstance().closeUI(TuiSongUI);
                TuiSongUI.SetActive(false);
            }
            else
            {
                ShopUI.GetInstance().ShowShop(0, characterConfig.priceDanDian[tuiSongIndex] - savedata.diomend);
            }
        }

        /// <summary>
        /// Declining the pet offer hands control back to MapManager.
        /// </summary>
        private void ExitPetTuiSong()
        {
            MapManager.Instance.ShowFromTuiSong();
            UIControl.GetInstance().closeUI(PetTuiSongUI);
            PetTuiSongUI.SetActive(false);
        }

        /// <summary>
        /// Opens the pet offer and pauses input.
        /// </summary>
        private void GotoPetTuiSong()
        {
            ispause = true;
            PetTuiSongUI.SetActive(true);
            UIControl.GetInstance().addUI(PetTuiSongUI);
        }

        /// <summary>
        /// Declining the character offer hands control back to MapManager.
        /// </summary>
        private void ExitTuiSong()
        {
            MapManager.Instance.ShowFromTuiSong();
            UIControl.GetInstance().closeUI(TuiSongUI);
            TuiSongUI.SetActive(false);
        }

        /// <summary>
        /// Updates the pet panel when focus moves; petIndex here is 0-based, and a btnIndex smaller
        /// than the 1-based petChooseIndex counts as a move up.
        /// </summary>
        public void ChangePetShow(int btnIndex, int petIndex, bool owing)
        {
            if (owing)
            {
                petChooseName.text = petConfig.petName[petIndex];
            }
            else
            {
                petChooseName.text = "? ? ?";
            }
            ability.text = "能力：<color=white>" + petConfig.petDes[petIndex] + "</color>";

            // Moving up, the highlight stays in slot 2 while earlier pets remain, scrolling the
            // list 170 right instead; only at pet 1 does it reach slot 1.
            if (btnIndex < petChooseIndex)
            {
                if (petChooseIndex > 1)
                {
                    petChooseIndex--;
                    if (petChooseIndexPinMu != 2 || petChooseIndex == 1)
                    {
                        if (petChooseIndexPinMu > 1)
                        {
                            petChooseIndexPinMu--;
                        }
                        else
                        { targetX += 170; }
                    }
                    else
                    { targetX += 170; }
                }

                if (targetX == 0)
                {
                    up.SetActive(false);
                }

                if (targetX > -170 * (indexAll - pinMuIndexAll))
                {
                    down.SetActive(true);
                }
            }
            else
            {
                // Moving down, the highlight stays in slot pinMuIndexAll - 1 and the list scrolls
                // 170 left, until the last pet lets it reach the final slot; with 14 pets and 5
                // slots the scroll ends at -1530.
                if (petChooseIndex < indexAll)
                {
                    petChooseIndex++;
                    if (petChooseIndexPinMu != pinMuIndexAll - 1 || petChooseIndex == indexAll)
                    {
                        if (petChooseIndexPinMu < pinMuIndexAll)
                        {
                            petChooseIndexPinMu++;
                        }
                        else
                        { targetX -= 170; }
                    }
                    else
                    { targetX -= 170; }

                }

                if (targetX < 0)
                {
                    up.SetActive(true);
                }

                if (targetX == -170 * (indexAll - pinMuIndexAll))
                {
                    down.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Per frame: eases the pet list toward targetX, and on the entrance screen starts the game
        /// on a confirm or arrow key once a name is saved.
        /// </summary>
        private void Update()
        {
            if (myPet && myPet.activeSelf)
            {
                // Lerp with factor deltaTime × 10 until within 3 units, then snaps exactly to
                // targetX so the arrow checks against multiples of 170 stay exact.
                if (Mathf.Abs(petContent.GetComponent<RectTransform>().anchoredPosition.x - targetX) > 3)
                {
                    petContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Lerp(petContent.GetComponent<RectTransform>().anchoredPosition.x, targetX, Time.deltaTime * 10), 0);
                }
                else
                {
                    petContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(targetX, 0);
                }
            }

            // Start keys are ignored while the name is empty so the name panel is completed first.
            if (UIControl.NowShowControlUITV == entrance.GetComponent<ControlUITV>() && !PlayerPrefs.GetString("devildomname").Equals(string.Empty))
            {
                if (ControlUITV.GetKeyDownForChannel(KeyCode.Return) || ControlUITV.GetKeyDownForChannel(KeyCode.KeypadEnter) ||
                    ControlUITV.GetKeyDownForChannel(KeyCode.DownArrow) || ControlUITV.GetKeyDownForChannel(KeyCode.UpArrow) ||
                    ControlUITV.GetKeyDownForChannel(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) || ControlUITV.GetKeyDownForChannel(DPAD_CENTER) ||
                    ControlUITV.GetKeyDownForChannel(KeyCode.JoystickButton0))
                {
                    StartGame();
                }
            }

        }
    }
}
