using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Devildom.Tests
{
	public class TowerTests
	{
		static MapManager Map {
			get { return MapManager.Instance; }
		}

		static T At<T>(Vector2 cell) where T : MapItemFather {
			return Map.inititemlist.OfType<T>().FirstOrDefault(i => i != null && i.pos == cell);
		}

		// Puts the player on a free floor cell beside `cell` (none of its neighbours a monster) and gives the step that bumps into it.
		static string StandBeside(Vector2 cell) {
			string[] names = { "left", "right", "down", "up" };
			Vector2[] offs = { Vector2.right, Vector2.left, Vector2.up, Vector2.down };
			for (int k = 0; k < 4; k++) {
				Vector2 c = cell + offs[k];
				if (Map.Walls[(int)c.x, (int)c.y].wallType != WallType.FLOOR || Map.enemyWall[(int)c.x, (int)c.y] || Map.inititemlist.Any(i => i != null && i.pos == c)) {
					continue;
				}
				if (Map.enemyList.Any(e => !e.die && !e.inTheBox && Vector2.Distance(e.pos, c) <= 2)) {
					continue;
				}
				Game.Player.Move(c);
				return names[k];
			}
			return null;
		}

		// Builds floors until one has such a thing alone on its cell (no box over it) with a free cell beside it, where the player is put.
		static string FindBeside<T>(Func<T, bool> which, out T found) where T : MapItemFather {
			PlayerPrefs.SetInt("devildom_super_guide", 1);	// god mode known: no guide pauses floor 5
			for (int level = 0; level < 40; level++) {
				Map.LoadLevel(level);
				foreach (T t in Map.inititemlist.OfType<T>().Where(which).Where(t => Map.inititemlist.Count(o => o != null && o.pos == t.pos && !(o is Enemy)) == 1).ToList()) {
					string step = StandBeside(t.pos);
					if (step != null) {
						Host.Frames(60);	// the floor's start pause
						found = t;
						return step;
					}
				}
			}
			throw new Exception("none found");
		}

		[Fact]
		public void CityPortalLeadsToFloorOneWhosePortalLeadsToFloorTwo() {
			FightTests.ToFloorOne();
			Assert.Equal("第 1 层", Game.Text("Canvas/Level"));
			Assert.Single(Map.inititemlist.OfType<Entrance>(), e => e.entranceType == EntranceType.Normal);
			Assert.Equal(0, PlayerPrefs.GetInt("devildom_level"));
			Game.Play("right", "right", "right", "wait 4", "left", "down", "down", "down", "down", "down", "left", "down");
			Game.Play("left", "left", "left", "left", "left", "left", "left", "left", "left", "wait 4", "left", "left", "wait 4");
			Game.Play("left", "left", "left", "wait 4", "left", "left", "left", "left", "wait 3");
			Assert.Equal("第 2 层", Game.Text("Canvas/Level"));
			Assert.Equal(1, PlayerPrefs.GetInt("devildom_level"));
		}

		// The quarters around the cross (column 16, row 11) that hold floor.
		static int FloorQuarters() {
			bool[] q = new bool[4];
			for (int x = 0; x < DataConst.COLS; x++) {
				for (int y = 0; y < DataConst.ROWS; y++) {
					if (x != 16 && y != 11 && Map.Walls[x, y].wallType == WallType.FLOOR) {
						q[(x > 16 ? 1 : 0) + (y > 11 ? 2 : 0)] = true;
					}
				}
			}
			return q.Count(b => b);
		}

		[Fact]
		public void FloorsBuildFourRoomsOnManySeedsWithABossEveryFifthFloorAndSpecialsPastTwenty() {
			string where = "";
			Task run = Task.Run(() => {
				foreach (int seed in new[] { 3, 7, 11 }) {
					FightTests.ToFloorOne(seed);
					for (int level = 0; level < 60; level++) {
						where = "seed " + seed + " floor " + (level + 1);
						Map.LoadLevel(level);
						Assert.Equal("第 " + (level + 1) + " 层", Game.Text("Canvas/Level"));
						Assert.Single(Map.inititemlist.OfType<Entrance>());
						Assert.Equal(level % 5 == 4 ? 1 : 0, Map.enemyList.Count(e => e.boss));
						Assert.True(level >= 20 || !Map.enemyList.Any(e => e.special), where);
						Assert.True(Map.enemyList.Count(e => !e.boss && !e.special) >= 3, where);
						Assert.True(Map.inititemlist.OfType<Obtical>().Count() >= 20, where);
						Assert.Contains(Map.inititemlist.OfType<Item>(), i => i.itemtype == ItemType.Chest);
						Assert.Equal(4, FloorQuarters());	// a room each side of the centre cross
						Vector2 p = Game.Player.position;
						Assert.Equal(WallType.FLOOR, Map.Walls[(int)p.x, (int)p.y].wallType);
					}
				}
			});
			Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "floor generation hangs at " + where);
			Assert.True(run.Exception == null, where + ": " + run.Exception);
			Assert.True(PlayerPrefs.GetInt("devildom_level") == 0);	// floors built, none won
		}

		[Fact]
		public void ChestsOpenInPlaceAndEquipmentIsWorn() {
			FightTests.ToFloorOne();
			Game.Play("right");	// the weapon chest beside the spawn opens where it stands
			Assert.Equal(new Vector2(19, 13), Game.Player.position);
			Item sword = At<Item>(new Vector2(20, 13));
			Assert.Equal(ItemType.WEAPON, sword.itemtype);
			Assert.True(Game.Shows(sword.ChineseName));
			Game.Play("right");
			Assert.True(Game.Shows("获得<color=#3BD5F3FF>" + sword.ChineseName));
			Assert.Equal("26", Game.Text("Canvas/PlayData/PlayerHead/Attack"));	// 25 + 3%
		}

		[Fact]
		public void ATieredChestThrowsItsRolledLootBesideThePlayer() {
			FightTests.ToFloorOne();
			Item chest;
			string step = FindBeside<Item>(i => i.itemtype == ItemType.Chest, out chest);
			int[] rate = GameManager.Instance.itemConfig.chestRate[chest.ChestIndex];
			Assert.InRange(chest.ChestRandom1, rate[0] + 1, rate[6]);
			Vector2 stand = Game.Player.position;
			Game.Play(step);
			Assert.Equal(stand, Game.Player.position);
			Assert.DoesNotContain(chest, Map.inititemlist);
			Item loot = At<Item>(chest.pos);
			Assert.NotNull(loot);
			Assert.NotEqual(ItemType.Chest, loot.itemtype);
		}

		[Fact]
		public void PickupsPayAndNewEquipmentDropsTheOldOne() {
			FightTests.ToFloorOne();
			Game.Play("right", "right");	// wears the chest's sword at (20,13)
			Map.ThrowItem(new Vector2(18, 13), 71);	// torch
			Map.ThrowItem(new Vector2(17, 13), 8);	// diamond
			Map.ThrowItem(new Vector2(19, 13), 20);	// a sword of another kind
			float sight = GameManager.Instance.mask.localScale.x;
			Game.Play("left");
			Assert.Contains(Map.inititemlist.OfType<Item>(), i => i.pos == new Vector2(19, 13) && i.itemtype == ItemType.WEAPON && i.itemIndex % 100 / 10 == 1);
			Game.Play("left", "left");
			Assert.Equal(1, GameManager.Instance.torch);
			Assert.True(GameManager.Instance.mask.localScale.x > sight);
			Assert.True(Game.Save.diomend > 0);
			Assert.Equal(Game.Save.diomend.ToString(), Game.Text("Canvas/Money/Diomend"));
		}

		[Fact]
		public void BumpingABoxBreaksItAfterItsHits() {
			FightTests.ToFloorOne();
			Game.Play("right", "right", "right", "wait 4", "left", "down", "down");
			Vector2 box = new Vector2(20, 11);
			Assert.NotNull(At<Obtical>(box));
			Game.Play("down");
			Assert.Null(At<Obtical>(box));
			Assert.Equal(new Vector2(20, 12), Game.Player.position);
			Game.Play("down");
			Assert.Equal(box, Game.Player.position);
		}

		[Fact]
		public void ABombInABoxCountsDownThenBlastsAFifthOfMaxHp() {
			FightTests.ToFloorOne();
			Obtical box;
			string step = FindBeside<Obtical>(o => o.bomb && o.enemy == null, out box);
			int hp = GameManager.Instance.playerhp;
			Game.Play(step, step);
			Bomb bomb = Map.inititemlist.OfType<Bomb>().Single();
			Assert.Equal("3", bomb.text.text);
			Host.Run(0.9f);
			Assert.Equal("2", bomb.text.text);
			Host.Run(0.8f);
			Assert.Equal("1", bomb.text.text);
			Host.Run(0.8f);
			Assert.Empty(Map.inititemlist.OfType<Bomb>());
			Assert.Equal(hp - Game.Save.hpTotal / 5, GameManager.Instance.playerhp);
		}

		[Fact]
		public void AMonsterInABoxComesOutWhenItBreaks() {
			FightTests.ToFloorOne();
			Obtical box;
			string step = FindBeside<Obtical>(o => o.enemy != null, out box);
			Enemy e = box.enemy;
			Assert.True(e.inTheBox);
			Game.Play(step, step);
			Assert.False(e.inTheBox);
			Assert.Contains(e, Map.enemyList);
		}

		[Fact]
		public void ATrapCostsAFifthOfMaxHp() {
			FightTests.ToFloorOne();
			Trap trap;
			string step = FindBeside<Trap>(t => true, out trap);
			int hp = GameManager.Instance.playerhp;
			Game.Play(step);
			Assert.Equal(trap.pos, Game.Player.position);
			Assert.Equal(hp - Game.Save.hpTotal / 5, GameManager.Instance.playerhp);
			Assert.DoesNotContain(trap, Map.inititemlist);
		}

		[Fact]
		public void TheFirstMysteryPotionIsABuffALaterOneMayDarkenTheSight() {
			FightTests.ToFloorOne();
			Item potion;
			string step = FindBeside<Item>(i => i.itemtype == ItemType.Mystery, out potion);
			int def = Game.Save.def;
			Game.Play(step);
			Assert.True(Game.Shows("防御 <color=#7FFF00>+"));
			Assert.True(Game.Save.def >= def);
			Assert.Equal(1, PlayerPrefs.GetInt("devildom"));

			step = FindBeside<Item>(i => i.itemtype == ItemType.Mystery, out potion);
			potion.RandomNum1 = 1;	// odd: a debuff
			potion.RandomNum2 = 1;	// the sight one
			Game.Play(step);
			Assert.True(GameManager.Instance.cantSeeFlag);
			Assert.True(Game.Shows("视野减少！"));
		}
	}
}
