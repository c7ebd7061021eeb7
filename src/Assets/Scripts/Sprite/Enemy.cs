/*
 * Drives one map enemy. Awake reads its coin, speed and IQ from the monster config by enemyId.
 * Init must then run before any movement: it shares the map's occupancy grid, scales stats and exp
 * by level, and sets up boss or special name labels and skill icons. EnemyMove acts only on player
 * steps that are a multiple of its speed step, and either starts a fight, chases within sight or
 * wanders, keeping its cell marked in the shared grid. A move slides the grandparent transform one
 * cell in a coroutine. Bomb and Die end the enemy, freeing its cell, showing a corpse sprite and,
 * for bosses and specials, calling MapManager.BossDieThrow and resetting music flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Devildom
{
    public class Enemy : MapItemFather
    {
        /// <summary>
        /// Occupancy grid indexed [x, y], where true means the cell is blocked for this enemy's
        /// moves. Init replaces it with the array passed in, so every write here changes that
        /// caller's array.
        /// </summary>
        [HideInInspector]
        public bool[,] enemyWall = new bool[DataConst.COLS, DataConst.ROWS];
        public bool ismoving = false;
        /// <summary>
        /// Number of player steps per enemy move: Awake sets 3, 2 or 1 for low, middle and high
        /// speed, and EnemyMove acts when playerStep % enemyStep is 0.
        /// </summary>
        private int enemyStep = 1;
        private Direction currentdir;
        /// <summary>
        /// One flag per direction for RandomMove, in the order right, left, up, down. EnemyMove
        /// resets all of them to true before each move, and a false entry marks a blocked
        /// direction.
        /// </summary>
        private bool[] targetPosFlag = new bool[4];
        /// <summary>
        /// Half-width of the square around (bossX, bossY) that a boss may wander in; 1 gives a 3 by
        /// 3 area.
        /// </summary>
        private int bossRange = 1;
   
        public int att;
        public int def;
        public int hp;
        public int hpTotal;
        [HideInInspector]
        public int coin;
        [HideInInspector]
        public int exp;
        public EnemyIQType enemyIQType;
        private EnemySpeedType enemySpeedType;
        public int enemyId;
        private Sprite sprite;
        private Player player;
        private int tempRandom;
        public float scale;
        public bool boss;
        public bool special;
        private SpriteRenderer weapon;
        /// <summary>
        /// Init overwrites this with its enemyLevel argument, which is also the value that scales
        /// the stats.
        /// </summary>
        [Header("真正的难度等级")]
        public int level;
        /// <summary>
        /// Level shown in the labels, computed in Init as the level argument plus high plus 1.
        /// </summary>
        [Header("显示的难度等级")]
        public int showLevel;
        private RectTransform bossName,specialName;
        private Text BossLv;
        private Image Skill1, Skill2;
        /// <summary>
        /// Cell most recently given to Move; Die passes it to MapManager.BossDieThrow.
        /// </summary>
        public Vector2 targetPos;
        public bool die;
        /// <summary>
        /// Home cell for a boss: RandomMove keeps a boss within bossRange of it, and EnemyMove only
        /// chases while the boss is within distance 1 of it.
        /// </summary>
        private int bossX, bossY;
        public string enemynameChinese;
        /// <summary>
        /// avoidAttack and hardAttack are set only in Init, for bosses, from the config boss type.
        /// </summary>
        public bool avoidAttack;
        public bool hardAttack;
        public bool inTheBox=false;



        /// <summary>
        /// Reads per-type data by enemyId, so enemyId must already be set when the object wakes. A
        /// speed value that matches none of the three cases leaves enemySpeedType unchanged.
        /// </summary>
        void Awake()
        {
            coin = GameManager.Instance.monsterConfig.coin[enemyId];
            switch (GameManager.Instance.monsterConfig.enemySpeedType[enemyId])
            {
                case (int)EnemySpeedType.LowSpeed:
                    enemySpeedType = EnemySpeedType.LowSpeed;
                    break;
                case (int)EnemySpeedType.MiddleSpeed:
                    enemySpeedType = EnemySpeedType.MiddleSpeed;
                    break;
                case (int)EnemySpeedType.HighSpeed:
                    enemySpeedType = EnemySpeedType.HighSpeed;
                    break;
            }
            // Config value 1 gives low IQ (random walking); any other value gives the chasing
            // high-IQ behaviour.
            if (GameManager.Instance.monsterConfig.enemyIQType[enemyId] == 1)
            {
                enemyIQType = EnemyIQType.LowIQ;
            }
            else
            {
                enemyIQType = EnemyIQType.HighIQ;
            }
            // Example: a low-speed enemy gets enemyStep 3 and so moves only on player steps 0, 3,
            // 6 and so on.
            switch (enemySpeedType)
            {
                case EnemySpeedType.LowSpeed:
                    enemyStep = 3;
                    break;
                case EnemySpeedType.MiddleSpeed:
                    enemyStep = 2;
                    break;
                case EnemySpeedType.HighSpeed:
                    enemyStep = 1;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 开宝箱里的怪物
        /// </summary>
        /// <param name="flag"></param>
        public void InTheBox(bool flag)
        {
                inTheBox = flag;
            // Hiding turns off the Animator and clears the sprite so nothing is drawn. Showing
            // only re-enables the Animator and sets no sprite itself. EnemyMove does nothing while
            // inTheBox is true.
            if (flag)
            {
                GetComponent<Animator>().enabled = false;
                GetComponent<SpriteRenderer>().sprite = null;
            }
            else
            {
                GetComponent<Animator>().enabled = true;
            }

        }
        /// <summary>
        /// Must run after Awake and after pos is set, since it marks pos in the grid and sorts by
        /// pos.y. bossX and bossY matter only for bosses, and high only raises the shown level.
        /// </summary>
        public void Init(bool[,] wall, Player player, int enemyLevel,int level, int bossX = 0, int bossY = 0,int high=0)
        {
            this.bossX = bossX;
            this.bossY = bossY;
            // Keeps a reference to the caller's grid rather than a copy, then marks this enemy's
            // own cell as blocked.
            enemyWall = wall;
            enemyWall[(int)pos.x, (int)pos.y] = true;
            this.player = player;
            enemynameChinese = GameManager.Instance.monsterConfig.name[enemyId];
            if (!GameManager.Instance.itempay)
            {
                // The integer division happens before the 0.3 factor. enemyLevel 10 gives (6 / 2)
                // * 0.3 = 0.9, cast to 0, so the bonus only becomes 1 once enemyLevel reaches 12.
                exp = GameManager.Instance.monsterConfig.exp[enemyId] + (int)(((enemyLevel - 4) / 2) * 0.3f);
            }
            else
            {
                // Here the bonus is computed in float, then the sum is scaled by a per-level
                // PlayerPrefs factor that defaults to 1.2. Example: base 5 at enemyLevel 10 gives
                // (5 + 0) * 1.2 = 6.
                exp = (int)(((GameManager.Instance.monsterConfig.exp[enemyId] + (int)(0.3f * (enemyLevel - 4) / 2)) * (PlayerPrefs.GetFloat("devildom_level_minus" + level, 1.2f))));
                // Boss and special exp is halved, then every enemy on this path gets at least 4.
                if (boss||special)
                {
                    exp /= 2;
                }
                if (exp < 4)
                {
                    exp = 4;
                }
            }
            // Example: level 4 and high 0 show as Lv5.
            showLevel = level+high + 1;
            if (special)
            {
                enemynameChinese += " Lv" + showLevel;
                specialName = GameObject.Find("Canvas").transform.FindChild("ItemDes/SpecialName").gameObject.GetComponent<RectTransform>();
                specialName.GetComponent<Text>().text = enemynameChinese;
                // The label is shown only if the enemy lies within a grid distance of 6.9 plus the
                // torch and sight bonuses from the player.
                if (Vector2.Distance(pos, player.position) <= (5.7f + 1.2f) + GameManager.Instance.torch + GameManager.Instance.sight)
                {
                    specialName.gameObject.SetActive(true);
                }
                else
                {
                    specialName.gameObject.SetActive(false);
                }
                // Places the label above the enemy by converting its world position plus an offset
                // to UI space; Update repeats this every frame.
                specialName.position = UIControl.GetInstance().WorldToUIPoint(this.transform.position + new Vector3(4, 160));
            }
            if (boss)
            {
                // Looks up the shared boss label under the Canvas and hides both skill icons until
                // the boss type below turns them on.
                bossName = GameObject.Find("Canvas").transform.FindChild("ItemDes/BossName").gameObject.GetComponent<RectTransform>();
                BossLv = bossName.FindChild("BossLevel").GetComponent<Text>();
                Skill1 = bossName.FindChild("Skill1").GetComponent<Image>();
                Skill2 = bossName.FindChild("Skill2").GetComponent<Image>();
                Skill1.gameObject.SetActive(false);
                Skill2.gameObject.SetActive(false);
                BossLv.text = "Lv " + showLevel;
                bossName.GetComponent<Text>().text = enemynameChinese;
                if (Vector2.Distance(pos, player.position) <= (5.7f + 1.2f) + GameManager.Instance.torch + GameManager.Instance.sight)
                {
                    bossName.gameObject.SetActive(true);
                }
                else
                {
                    bossName.gameObject.SetActive(false);
                }
                bossName.position = UIControl.GetInstance().WorldToUIPoint(this.transform.position + new Vector3(0, 130));
            }
            // Defaults to 3 (both skills). Only bosses at level 45 or lower read their type from
            // config, indexed by enemyId minus Monster_Num.
            int bossType = 3;
            if (boss&&level<=45)
            {
                bossType = GameManager.Instance.monsterConfig.bossType[enemyId - DataConst.Monster_Num];
            }
            // Type 1 gives hardAttack with the skill6 icon, type 2 gives avoidAttack with skill5,
            // and type 3 gives both; non-bosses get neither.
            if ( boss && bossType == 1)
            {
                Skill1.gameObject.SetActive(true);
                hardAttack = true;
                Skill1.sprite = Resources.Load<GameObject>("devildom/Prefabs/Skill/skill6").GetComponent<Image>().sprite;
            }
            else if (boss&&bossType == 2)
            {
                Skill1.gameObject.SetActive(true);
                avoidAttack = true;
                Skill1.sprite = Resources.Load<GameObject>("devildom/Prefabs/Skill/skill5").GetComponent<Image>().sprite;
            }
            else if (boss && bossType == 3)
            {
                Skill1.gameObject.SetActive(true);
                Skill2.gameObject.SetActive(true);
                hardAttack = true;
                avoidAttack = true;
                Skill1.sprite = Resources.Load<GameObject>("devildom/Prefabs/Skill/skill6").GetComponent<Image>().sprite;
                Skill2.sprite = Resources.Load<GameObject>("devildom/Prefabs/Skill/skill5").GetComponent<Image>().sprite;
            }
            // Each stat is its base constant times config level, enemyLevel and the difficulty
            // factor stored in PlayerPrefs, truncated to int. A missing difficulty key reads as 0
            // and gives 0 stats. hp starts equal to hpTotal.
            hp = (int)(DataConst.Monster_Hp * GameManager.Instance.monsterConfig.level[enemyId] * enemyLevel * PlayerPrefs.GetFloat("devildom_nandu"));
            hpTotal = (int)(DataConst.Monster_Hp * GameManager.Instance.monsterConfig.level[enemyId] * enemyLevel * PlayerPrefs.GetFloat("devildom_nandu"));
            att = (int)(DataConst.Monster_Att * GameManager.Instance.monsterConfig.level[enemyId] * enemyLevel * PlayerPrefs.GetFloat("devildom_nandu"));
            def = (int)(DataConst.Monster_Def * GameManager.Instance.monsterConfig.level[enemyId] * enemyLevel * PlayerPrefs.GetFloat("devildom_nandu"));
            this.level = enemyLevel;
            if (transform.FindChild("weapon") != null)
            {
                weapon = transform.FindChild("weapon").GetComponent<SpriteRenderer>();
            }
            // Random facing: the x scale is negated on about half of spawns.
            if (Random.Range(0, 2) == 1)
            {
                transform.localScale = new Vector3(-scale, scale, 1);
            }
            else
            {
                transform.localScale = new Vector3(scale, scale, 1);
            }
            // Rows with lower y draw in front. Example: y 3 gives order 478 for the body and 479
            // for the weapon, keeping the weapon just above the body.
            GetComponent<SpriteRenderer>().sortingOrder = 500 - (int)pos.y * 10 + 8;
            if (weapon != null)
            {
                weapon.enabled = true;
                weapon.sortingOrder = 500 - (int)pos.y * 10 + 9;
            }
        }
        /// <summary>
        /// Boss or special enemies lose a fifth of hpTotal, rounded up, per bomb unless relive is
        /// true; every other case dies at once. Example: hpTotal 103 loses 21 per hit, so five
        /// bombs from full health always kill.
        /// </summary>
        public void Bomb(bool relive=false)
        {
            GetComponent<Animation>().Play("turnRed");
            // Plays the hit animation on the parent as well as on the sprite itself.
            transform.parent.GetComponent<Animation>().Play("beDamagedFather");
            if ((boss||special) && !relive)
            {
                hp = hp - (int)Mathf.Ceil(hpTotal / 5f);
                
                // Death goes through Die(true), which calls BossDieThrow at once instead of after
                // the delay. The enemy is then removed from the map's list so later turns skip it.
                if (hp <= 0)
                {
                    die = true;
                    Die(true);
                    MapManager.Instance.enemyList.Remove(this);
                    AudioManager.Instance.PlayEffectMusic("die");
                }
            }
            else
            {        
                die = true;
                Die(true);
                MapManager.Instance.enemyList.Remove(this);
                AudioManager.Instance.PlayEffectMusic("die");
            }
        }
        /// <summary>
        /// One enemy turn. Boxed or dead enemies skip it. An enemy at distance exactly 1 from the
        /// cell the player is moving to starts a fight through AddWar instead of moving.
        /// </summary>
        public void EnemyMove()
        {
            if (inTheBox||die)
            {
                return;
            }
            if (Vector2.Distance(pos, player.targetpos) == 1 && !die)
            {
                GameManager.Instance.AddWar(this);
                return;
            }
            // Clears the blocked-direction marks left over from the previous RandomMove call.
            for (int i = 0; i < targetPosFlag.Length; i++)
            {
                targetPosFlag[i] = true;
            }
            // Acts only on player steps divisible by enemyStep, so slower enemies skip turns.
            if (MapManager.Instance.playerStep % enemyStep == 0)
            {
                switch (enemyIQType)
                {
                    case EnemyIQType.LowIQ:
                        RandomMove();
                        break;
                    case EnemyIQType.HighIQ:
                        // Bosses see 5 cells and others use the global enemySight. An enemy
                        // outside that square around the player, or a boss more than 1 from its
                        // home cell, falls back to RandomMove.
                        int sight = boss ? 5 : GameManager.Instance.enemySight;
                        if (pos.x < player.position.x - sight || pos.x > player.position.x + sight || pos.y > player.position.y + sight || pos.y < player.position.y - sight || (boss && Vector2.Distance(new Vector2(bossX, bossY), pos) > 1))
                        {
                            RandomMove();
                        }
                        else
                        {
                            bool wallflag = false;
                            // Chases along the axis with the larger gap to the player's target
                            // cell, with x winning ties. If the next cell on that axis is blocked
                            // it tries one step on the other axis; if that is blocked too, or the
                            // gap there is 0, the enemy stays put. Example: from (5,5) to target
                            // (2,4) the x gap of 3 beats 1, so it tries (4,5) and then (5,4).
                            if (Mathf.Abs(pos.x - player.targetpos.x) >= Mathf.Abs(pos.y - player.targetpos.y))
                            {
                                if ((pos.x - player.targetpos.x) > 0)
                                {
                                    wallflag = enemyWall[(int)pos.x - 1, (int)pos.y];
                                }
                                else
                                {
                                    wallflag = enemyWall[(int)pos.x + 1, (int)pos.y];
                                }
                                if (!wallflag)
                                {
                                    if ((pos.x - player.targetpos.x) > 0)
                                    {
                                        Move(Direction.LEFT, new Vector2(pos.x - 1, pos.y));
                                        // startMove only updates pos on arrival, so pos here is
                                        // still the old cell: this frees it and marks the
                                        // destination.
                                        enemyWall[(int)pos.x, (int)pos.y] = false;
                                        enemyWall[(int)pos.x - 1, (int)pos.y] = true;
                                    }
                                    // pos is unchanged by the move above, so this branch cannot
                                    // also run in the same call.
                                    if ((pos.x - player.targetpos.x) < 0)
                                    {
                                        Move(Direction.RIGHT, new Vector2(pos.x + 1, pos.y));
                                        enemyWall[(int)pos.x, (int)pos.y] = false;
                                        enemyWall[(int)pos.x + 1, (int)pos.y] = true;
                                    }
                                }
                                else
                                {
                                    if ((pos.y - player.targetpos.y) != 0)
                                    {
                                        if (pos.y > player.targetpos.y)
                                        {
                                            // The fallback step updates the grid before calling
                                            // Move; either order gives the same grid because pos
                                            // stays the old cell until arrival.
                                            if (!enemyWall[(int)pos.x, (int)pos.y - 1])
                                            {
                                                enemyWall[(int)pos.x, (int)pos.y] = false;
                                                enemyWall[(int)pos.x, (int)pos.y - 1] = true;
                                                Move(Direction.DOWN, new Vector2(pos.x, pos.y - 1));
                                            }
                                        }
                                        else
                                        {
                                            if (!enemyWall[(int)pos.x, (int)pos.y + 1])
                                            {
                                                enemyWall[(int)pos.x, (int)pos.y] = false;
                                                enemyWall[(int)pos.x, (int)pos.y + 1] = true;
                                                Move(Direction.UP, new Vector2(pos.x, pos.y + 1));
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Same logic with the axes swapped, used when the y gap is larger.
                                if ((pos.y - player.targetpos.y) > 0)
                                {
                                    wallflag = enemyWall[(int)pos.x, (int)pos.y - 1];
                                }
                                else
                                {
                                    wallflag = enemyWall[(int)pos.x, (int)pos.y + 1];
                                }
                                if (!wallflag)
                                {
                                    if ((pos.y - player.targetpos.y) > 0)
                                    {
                                        Move(Direction.DOWN, new Vector2(pos.x, pos.y - 1));
                                        enemyWall[(int)pos.x, (int)pos.y] = false;
                                        enemyWall[(int)pos.x, (int)pos.y - 1] = true;
                                    }
                                    if ((pos.y - player.targetpos.y) < 0)
                                    {
                                        Move(Direction.UP, new Vector2(pos.x, pos.y + 1));
                                        enemyWall[(int)pos.x, (int)pos.y] = false;
                                        enemyWall[(int)pos.x, (int)pos.y + 1] = true;
                                    }
                                }
                                else
                                {
                                    if ((pos.x - player.targetpos.x) != 0)
                                    {
                                        if (pos.x > player.targetpos.x)
                                        {
                                            if (!enemyWall[(int)pos.x - 1, (int)pos.y])
                                            {
                                                enemyWall[(int)pos.x, (int)pos.y] = false;
                                                enemyWall[(int)pos.x - 1, (int)pos.y] = true;
                                                Move(Direction.LEFT, new Vector2(pos.x - 1, pos.y));
                                            }
                                        }
                                        else
                                        {
                                            if (!enemyWall[(int)pos.x + 1, (int)pos.y])
                                            {
                                                enemyWall[(int)pos.x, (int)pos.y] = false;
                                                enemyWall[(int)pos.x + 1, (int)pos.y] = true;
                                                Move(Direction.RIGHT, new Vector2(pos.x + 1, pos.y));
                                            }
                                        }
                                    }
                                }
                            }
                        }                       
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rolls random directions (0 right, 1 left, 2 up, 3 down) until one succeeds, marking
        /// blocked ones false in targetPosFlag. Rolling an already blocked direction just rolls
        /// again, and if all four are blocked the loop ends with no move.
        /// </summary>
        private void RandomMove()
        {
            while ((targetPosFlag[0] || targetPosFlag[1] || targetPosFlag[2] || targetPosFlag[3]))
            {
                tempRandom = Random.Range(0, 4);
                if (tempRandom == 0)
                {
                    if (!targetPosFlag[0])
                    {
                        continue;
                    }
                    // A boss also treats as blocked any step that would leave the square of
                    // bossRange around (bossX, bossY).
                    if (enemyWall[(int)pos.x + 1, (int)pos.y] == true || (pos.x + 1 > bossX + bossRange && boss))
                    {
                        targetPosFlag[0] = false;
                    }
                    else
                    {
                        Move(Direction.RIGHT, new Vector2(pos.x + 1, pos.y));
                        // Marks the new cell and frees the old one; pos is still the old cell
                        // until the move finishes.
                        enemyWall[(int)pos.x + 1, (int)pos.y] = true;
                        enemyWall[(int)pos.x, (int)pos.y] = false;
                        break;
                    }
                }
                else if (tempRandom == 1)
                {
                    if (!targetPosFlag[1])
                    {
                        continue;
                    }
                    if (enemyWall[(int)pos.x - 1, (int)pos.y] == true || (pos.x - 1 < bossX - bossRange && boss))
                    {
                        targetPosFlag[1] = false;
                    }
                    else
                    {
                        Move(Direction.LEFT, new Vector2(pos.x - 1, pos.y));
                        enemyWall[(int)pos.x - 1, (int)pos.y] = true;
                        enemyWall[(int)pos.x, (int)pos.y] = false;
                        break;
                    }
                }
                else if (tempRandom == 2)
                {
                    if (!targetPosFlag[2])
                    {
                        continue;
                    }
                    if (enemyWall[(int)pos.x, (int)pos.y + 1] == true || (pos.y + 1 > bossY + bossRange && boss))
                    {
                        targetPosFlag[2] = false;
                    }
                    else
                    {
                        Move(Direction.UP, new Vector2(pos.x, pos.y + 1));
                        enemyWall[(int)pos.x, (int)pos.y + 1] = true;
                        enemyWall[(int)pos.x, (int)pos.y] = false;
                        break;
                    }
                }
                else if (tempRandom == 3)
                {
                    if (!targetPosFlag[3])
                    {
                        continue;
                    }
                    if (enemyWall[(int)pos.x, (int)pos.y - 1] == true || (pos.y - 1 < bossY - bossRange && boss))
                    {
                        targetPosFlag[3] = false;
                    }
                    else
                    {
                        Move(Direction.DOWN, new Vector2(pos.x, pos.y - 1));
                        enemyWall[(int)pos.x, (int)pos.y - 1] = true;
                        enemyWall[(int)pos.x, (int)pos.y] = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Records the target and direction and faces left or right by flipping the x scale; up and
        /// down keep the current facing. It then starts the slide coroutine. Callers update the
        /// grid themselves.
        /// </summary>
        public void Move(Direction dir, Vector3 targetpos)
        {
            targetPos = targetpos;
            currentdir = dir;
            switch (currentdir)
            {
                case Direction.LEFT:
                    transform.localScale = new Vector3(-scale, scale, 1);
                    break;
                case Direction.RIGHT:
                    transform.localScale = new Vector3(scale, scale, 1);
                    break;
                default:
                    break;
            }

            StartCoroutine(startMove(targetpos));
        }

        /// <summary>
        /// Converts grid to world coordinates: scales both axes by ONE_STEP and lowers y by the
        /// pivot offset, the same formula startMove uses when snapping.
        /// </summary>
        Vector3 unitToWorld(Vector3 unitpos)
        {
            return new Vector3(unitpos.x * DataConst.ONE_STEP, unitpos.y * DataConst.ONE_STEP - DataConst.TUNING_BY_PIVOT);
        }
        /// <summary>
        /// Slides the grandparent transform toward the target at ONE_STEP / 0.24 world units per
        /// second, about 0.24 s per cell, stepping once per fixed update. When the position passes
        /// the target along the move's axis it snaps to the exact world point and only then sets
        /// pos. While it runs, ismoving is true and the run animation plays.
        /// </summary>
        IEnumerator startMove(Vector2 targetpos)
        {
            ismoving = true;
            GetComponent<Animator>().SetBool("run", true);
            while (true)
            {
                // dir is taken from grid pos to the target, so for single-cell moves it is a unit
                // vector along one axis.
                Vector2 dir = (targetpos - pos).normalized;
                if (currentdir == Direction.UP)
                {
                    // Up and down compare against the pivot-adjusted y; left and right compare x
                    // directly, since x has no offset.
                    if (transform.parent.parent.position.y > (targetpos.y * DataConst.ONE_STEP - DataConst.TUNING_BY_PIVOT))
                    {
                        transform.parent.parent.position = targetpos * DataConst.ONE_STEP - new Vector2(0, DataConst.TUNING_BY_PIVOT);
                        pos = targetpos;
                        break;
                    }
                }
                else if (currentdir == Direction.DOWN)
                {
                    if (transform.parent.parent.position.y < (targetpos.y * DataConst.ONE_STEP - DataConst.TUNING_BY_PIVOT))
                    {
                        transform.parent.parent.position = targetpos * DataConst.ONE_STEP - new Vector2(0, DataConst.TUNING_BY_PIVOT);
                        pos = targetpos;
                        break;
                    }
                }
                else if (currentdir == Direction.LEFT)
                {
                    if (transform.parent.parent.position.x < (targetpos.x * DataConst.ONE_STEP))
                    {
                        transform.parent.parent.position = targetpos * DataConst.ONE_STEP - new Vector2(0, DataConst.TUNING_BY_PIVOT);
                        pos = targetpos;
                        break;
                    }
                }
                else if (currentdir == Direction.RIGHT)
                {
                    if (transform.parent.parent.position.x > (targetpos.x * DataConst.ONE_STEP))
                    {
                        transform.parent.parent.position = targetpos * DataConst.ONE_STEP - new Vector2(0, DataConst.TUNING_BY_PIVOT);
                        pos = targetpos;
                        break;
                    }
                }
                transform.parent.parent.position += (Vector3)dir * Time.deltaTime * (float)(DataConst.ONE_STEP / 0.24);
                yield return new WaitForFixedUpdate();
            }
            // Restores the idle state and re-sorts for the new row, as in Init.
            ismoving = false;
            GetComponent<Animator>().SetBool("run", false);
            GetComponent<SpriteRenderer>().sortingOrder = 500 - (int)pos.y * 10 + 8;
            if (weapon != null)
            {
                weapon.enabled = true;
                weapon.sortingOrder = 500 - (int)pos.y * 10 + 9;
            }
        }
        /// <summary>
        /// 怪物死亡行为
        /// </summary>
        public void Die(bool quick=false)
        {
            // StopAllCoroutines comes first so a move in progress halts and pos stays at its last
            // completed cell; BombMoney is started only after it.
            StopAllCoroutines();
            // Boss and special deaths call BossDieThrow at targetPos, at once when quick is true
            // and otherwise after 1.5 s through BombMoney.
            if (boss||special)
            {
                if (quick)
                {
                    MapManager.Instance.BossDieThrow(targetPos);
                }
                else
                {
                    StartCoroutine(BombMoney());
                }
            }
            // Each kind clears its own music flag and hides its label; normal music resumes only
            // when the other flag is also clear.
            if (boss)
            {
                MapManager.Instance.bgm2Flagboss = false;
                bossName.gameObject.SetActive(false);
                if (!MapManager.Instance.bgm2FlagSpecial)
                {
                    AudioManager.Instance.PlayNormalMusic();
                }
            }
            if (special)
            {
                specialName.gameObject.SetActive(false);
                MapManager.Instance.bgm2FlagSpecial = false;
                if (!MapManager.Instance.bgm2Flagboss)
                {
                    AudioManager.Instance.PlayNormalMusic();
                }
            }
            // Frees the cell in the shared grid and swaps in the corpse sprite from prefab
            // enemy{enemyId}.
            enemyWall[(int)pos.x, (int)pos.y] = false;
            GetComponent<Animator>().enabled = false;
            GetComponent<SpriteRenderer>().sprite = Resources.Load<GameObject>("devildom/Prefabs/Die/enemy" + enemyId).GetComponent<Image>().sprite;
            // dieLevel is incremented per corpse, so each later corpse draws above the earlier
            // ones.
            GetComponent<SpriteRenderer>().sortingOrder = MapManager.Instance.dieLevel++;
            die = true;


        }

        /// <summary>
        /// Delayed form of the BossDieThrow call; StopAllCoroutines in a later Die call would
        /// cancel it.
        /// </summary>
        IEnumerator BombMoney()
        {
            yield return new WaitForSeconds(1.5f);
            MapManager.Instance.BossDieThrow(targetPos);
        }

        /// <summary>
        /// Sets the boss or special music flag from visibility; a boss that is also special is
        /// handled only as a boss. Boss music starts only while the player has hp left, and normal
        /// music resumes only if the other flag is clear.
        /// </summary>
        public void RefreshMusic(bool canBeSeen)
        {
            if (boss)
            {
                if (canBeSeen&&!die)
                {
                    MapManager.Instance.bgm2Flagboss = true;
                    if (GameManager.Instance.playerhp > 0)
                    {
                        AudioManager.Instance.PlayBossMusic();
                    }
                }
                else
                {
                    MapManager.Instance.bgm2Flagboss = false;
                    if (!MapManager.Instance.bgm2FlagSpecial&&GameManager.Instance.playerhp > 0)
                    {
                        AudioManager.Instance.PlayNormalMusic();
                    }
                }
            }
            else if (special)
            {
                if (canBeSeen&&!die)
                {
                    MapManager.Instance.bgm2FlagSpecial = true;
                    if (GameManager.Instance.playerhp > 0)
                    {
                        AudioManager.Instance.PlayBossMusic();
                    }
                }
                else
                {
                    MapManager.Instance.bgm2FlagSpecial = false;
                    if (!MapManager.Instance.bgm2Flagboss&&GameManager.Instance.playerhp>0)
                    {
                        AudioManager.Instance.PlayNormalMusic();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the boss and special labels only while the enemy is visible and alive. Unlike
        /// RefreshMusic, an enemy with both flags updates both labels.
        /// </summary>
        public void Refresh(bool canBeSeen)
        {
            if (boss)
            {
                if (canBeSeen&&!die)
                {
                    bossName.gameObject.SetActive(true);
                }
                else
                {
                    bossName.gameObject.SetActive(false);
                }
            }
            if (special)
            {
                if (canBeSeen&&!die)
                {
                    specialName.gameObject.SetActive(true);
                }
                else
                {
                    specialName.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Keeps the labels following the enemy each frame with the same offsets Init uses.
        /// bossName and specialName are set only in Init, so Init must run before the first Update
        /// for those enemies.
        /// </summary>
        void Update()
        {
            if (boss)
            {
                bossName.position = UIControl.GetInstance().WorldToUIPoint(this.transform.position + new Vector3(0, 130));
            }
            if (special)
            {
                specialName.position = UIControl.GetInstance().WorldToUIPoint(this.transform.position + new Vector3(4, 160));
            }
        }
    }
}
