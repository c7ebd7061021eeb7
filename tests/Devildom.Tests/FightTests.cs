using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Devildom.Tests
{
	public class FightTests
	{
		// Fresh game, walked from the city portal (15,10) onto floor 1.
		public static void ToFloorOne(int seed = 1) {
			Game.Start(seed);
			Game.EnterCity();
			Game.WalkToTower(2);
		}

		static void SetEnemy(Enemy e) {
			typeof(GameManager).GetField("enemy", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameManager.Instance, e);
		}

		static Enemy FirstMonster() {
			return MapManager.Instance.enemyList.First(e => !e.boss && !e.special && !e.inTheBox);
		}

		[Fact]
		public void BumpingAMonsterOpensTheBattleAndTheWinnerGetsExp() {
			ToFloorOne();
			Game.Play("right", "right", "right");	// weapon chest, the sword, then beside the bat
			Assert.True(Game.Active("Canvas/Battle"));
			Assert.Equal("蝙蝠", Game.Text("Canvas/Battle/EnemyHead/enemyname"));
			Game.Play("wait 4");
			Assert.False(Game.Active("Canvas/Battle"));
			Assert.Equal("292", Game.Text("Canvas/PlayData/PlayerHead/HpCurrent"));	// one bite of 16 - 8
			Assert.Equal("4", Game.Text("Canvas/PlayData/PlayerHead/ExpCurrent"));
			Assert.Equal(2, MapManager.Instance.enemyList.Count);
		}

		[Fact]
		public void MonstersMoveAfterThePlayerStepsAndANeighbourStartsAFight() {
			ToFloorOne();
			Vector2[] before = MapManager.Instance.enemyList.Select(e => e.pos).ToArray();
			Game.Play("left", "left", "down");	// slow monsters move on every 3rd step
			Vector2[] after = MapManager.Instance.enemyList.Select(e => e.pos).ToArray();
			Assert.Contains(Enumerable.Range(0, before.Length), i => before[i] != after[i]);
			Assert.All(Enumerable.Range(0, before.Length), i => Assert.True(Vector2.Distance(before[i], after[i]) <= 2));
			Enemy near = MapManager.Instance.enemyList.First(e => !e.inTheBox);
			Vector2 beside = Game.Player.position + new Vector2(1, 1);	// diagonal to the player at (17,12)
			MapManager.Instance.enemyWall[(int)near.pos.x, (int)near.pos.y] = false;
			near.pos = beside;	// the step up puts the player next to it, which starts the fight
			MapManager.Instance.enemyWall[(int)beside.x, (int)beside.y] = true;
			Game.Play("up");
			Assert.True(Game.Active("Canvas/Battle"));
		}

		[Fact]
		public void HighIqMonstersChaseWithinSightAndLowIqOnesWanderAtTheirSpeed() {
			ToFloorOne();
			MapManager map = MapManager.Instance;
			Enemy e = FirstMonster();
			map.enemyWall[(int)e.pos.x, (int)e.pos.y] = false;
			e.pos = new Vector2(17, 13);	// two cells left of the player at (19,13), floor between
			e.transform.parent.parent.position = new Vector2(48 * 17, 48 * 13 - 24);
			map.enemyWall[17, 13] = true;
			e.enemyIQType = EnemyIQType.HighIQ;
			map.playerStep = 0;
			e.EnemyMove();
			Host.Run(0.5f);
			Assert.Equal(new Vector2(18, 13), e.pos);
			e.EnemyMove();	// next to the player: it joins the fight instead of moving
			Assert.Contains(e, GameManager.Instance.enemys);
			Assert.Equal(new Vector2(18, 13), e.pos);

			Enemy slow = map.enemyList.First(m => m != e && !m.inTheBox && GameManager.Instance.monsterConfig.enemySpeedType[m.enemyId] == 0);
			Vector2 at = slow.pos;
			map.playerStep = 1;	// slow monsters move every 3rd step only
			slow.EnemyMove();
			Host.Run(0.5f);
			Assert.Equal(at, slow.pos);
			map.playerStep = 3;
			slow.EnemyMove();
			Host.Run(0.5f);
			Assert.Equal(1f, Vector2.Distance(at, slow.pos));
		}

		[Fact]
		public void DamageIsAttackMinusDefenceAtLeastFiveWithCritsMissesAndLifesteal() {
			ToFloorOne();
			GameManager gm = GameManager.Instance;
			Enemy e = FirstMonster();
			SetEnemy(e);
			e.hp = e.hpTotal = 10000;
			e.def = 4;
			gm.EnemyBeAttack();
			Assert.Equal(10000 - (25 - 4), e.hp);
			e.def = 100;
			gm.EnemyBeAttack();
			Assert.Equal(10000 - 21 - 5, e.hp);

			e.def = 0;
			e.avoidAttack = true;	// boss skill: the monster dodges some blows
			int[] dealt = Enumerable.Range(0, 30).Select(i => { int h = e.hp; gm.EnemyBeAttack(); return h - e.hp; }).ToArray();
			Assert.Contains(0, dealt);
			Assert.Contains(25, dealt);
			Assert.All(dealt, d => Assert.True(d == 0 || d == 25));

			e.att = 30;
			e.hardAttack = true;	// boss skill: the monster lands double blows
			gm.playerhp = 100000;
			int[] taken = Enumerable.Range(0, 30).Select(i => { int h = gm.playerhp; gm.PlayerBeAttack(); return h - gm.playerhp; }).ToArray();
			Assert.Contains(22, taken);
			Assert.Contains(44, taken);
			Assert.All(taken, d => Assert.True(d == 22 || d == 44));

			gm.characterIndex = 7;	// lifesteal on a kill: 15% of the monster's hp at the start of the fight
			typeof(GameManager).GetField("enemyTempHp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gm, 100);
			gm.playerhp = 100;
			e.avoidAttack = false;
			e.hp = 1;
			gm.EnemyBeAttack();
			Assert.True(e.die);
			Assert.Equal(100 + Mathf.CeilToInt(100 * DataConst.Get_Hp), gm.playerhp);
			Assert.DoesNotContain(e, MapManager.Instance.enemyList);
		}

		[Fact]
		public void ExpFillsTheLevelAndLevelUpGivesNewStats() {
			ToFloorOne();
			SaveData save = Game.Save;
			CharacterConfig c = GameManager.Instance.characterConfig;
			save.SetExp(17);
			Assert.Equal(1, save.lv);
			save.SetExp(17 + 4);	// 18 per level at level 1
			Assert.Equal(2, save.lv);
			Assert.Equal(3, save.exp);
			Assert.Equal(c.hp[0] + c.hpPotential[0], save.hpTotal);
			Assert.Equal("2", Game.Text("Canvas/PlayData/PlayerHead/Level"));
			Assert.Equal("/ 36", Game.Text("Canvas/PlayData/PlayerHead/ExpTotal"));
			Assert.True(save.att > 25 && save.def > 8);
		}

		[Fact]
		public void BossesGuardEveryFifthFloorWithTheSkillsOfTheirType() {
			ToFloorOne();
			int chestsDropped = 0;
			foreach (int level in new[] { 4, 9, 14, 49 }) {
				MapManager.Instance.LoadLevel(level);
				Enemy boss = MapManager.Instance.enemyList.Single(m => m.boss);
				int type = level <= 45 ? GameManager.Instance.monsterConfig.bossType[boss.enemyId - DataConst.Monster_Num] : 3;
				Assert.Equal(type == 1 || type == 3, boss.hardAttack);
				Assert.Equal(type == 2 || type == 3, boss.avoidAttack);

				int chests = Chests();
				boss.Die(true);	// it scatters coins, potions and at most one chest round where it stood
				int dropped = Chests() - chests;
				Assert.InRange(dropped, 0, 1);
				chestsDropped += dropped;
			}
			Assert.True(chestsDropped > 0);
		}

		static int Chests() {
			return MapManager.Instance.inititemlist.Count(i => i is Item && ((Item)i).itemtype == ItemType.Chest);
		}
	}
}
