using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GSDKUnityLib;
using Xunit;

namespace Devildom.Tests
{
	// HP 0 → relive offer (pay version, once) → Fail1 (floors) → Fail2 (kills) → the city, with a push offer.
	public class DeathTests
	{
		// A level-1 hero whose best floor is 40: the pay version starts him there, where one fight kills him.
		static void StartOnFloor40(string save = null) {
			Game.StartPastGuide(40, save);
			Game.Play("enter", "wait 2");
			Game.WalkToTower(2);
			Assert.True(GameManager.Instance.isTower);
		}

		// Walks by arrow keys towards the nearest monster (around walls, boxes and other monsters; through boxes when nothing else is left) until done.
		static void FightUntil(System.Func<bool> done) {
			for (int step = 0; step < 120 && !done(); step++) {
				if (Game.Active("Canvas/Battle") || GameManager.Instance.ispause) {
					Host.Run(0.5f);
					continue;
				}
				string move = StepTowardsAMonster(false) ?? StepTowardsAMonster(true);
				Assert.NotNull(move);
				Game.Play(move);
			}
			Assert.True(done());
		}

		// throughBoxes: boxes count as passable (bumping breaks them) and boxed monsters as targets
		static string StepTowardsAMonster(bool throughBoxes) {
			MapManager map = MapManager.Instance;
			int cols = DataConst.COLS, rows = DataConst.ROWS;
			bool[,] blocked = new bool[cols, rows];
			bool[,] goal = new bool[cols, rows];
			for (int x = 0; x < cols; x++) {
				for (int y = 0; y < rows; y++) {
					blocked[x, y] = map.Walls[x, y] == null || map.Walls[x, y].wallType == WallType.OUT_Wall;
				}
			}
			foreach (MapItemFather m in map.inititemlist) {
				if (m != null && m.gameObject.activeSelf && (m.maptype == MapType.Obtical && !throughBoxes || m.maptype == MapType.bomb)) {
					blocked[(int)m.pos.x, (int)m.pos.y] = true;
				}
			}
			foreach (Enemy e in map.enemyList) {
				if (e == null || e.die) {
					continue;
				}
				blocked[(int)e.pos.x, (int)e.pos.y] = true;
				if (!e.inTheBox || throughBoxes) {
					foreach (Vector2 d in new[] { Vector2.up, Vector2.down, Vector2.left, Vector2.right }) {
						Vector2 n = e.pos + d;
						if (n.x >= 0 && n.y >= 0 && n.x < cols && n.y < rows) {
							goal[(int)n.x, (int)n.y] = true;
						}
					}
				}
			}
			Vector2 start = Game.Player.position;
			Dictionary<Vector2, string> first = new Dictionary<Vector2, string> { { start, null } };
			Queue<Vector2> queue = new Queue<Vector2>();
			queue.Enqueue(start);
			string[] names = { "up", "down", "left", "right" };
			Vector2[] dirs = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
			while (queue.Count > 0) {
				Vector2 c = queue.Dequeue();
				if (goal[(int)c.x, (int)c.y] && c != start) {
					return first[c];
				}
				for (int i = 0; i < 4; i++) {
					Vector2 n = c + dirs[i];
					if (n.x < 0 || n.y < 0 || n.x >= cols || n.y >= rows || blocked[(int)n.x, (int)n.y] || first.ContainsKey(n)) {
						continue;
					}
					first[n] = first[c] ?? names[i];
					queue.Enqueue(n);
				}
			}
			// standing next to a monster already: bump into it
			for (int i = 0; i < 4; i++) {
				Vector2 n = start + dirs[i];
				if (map.enemyList.Any(e => e != null && !e.die && !e.inTheBox && e.pos == n)) {
					return names[i];
				}
			}
			return null;
		}

		[Fact]
		public void DeathOffersReliveThenShowsFloorsKillsAndGoesBackToTheCityWithAnOffer() {
			StartOnFloor40();
			FightUntil(() => Game.Active("Canvas/Relive"));
			Assert.Equal("0", Game.Text("Canvas/PlayData/PlayerHead/HpCurrent"));
			Assert.Equal("是否花费4元在原地复活？", Game.Text("Canvas/Relive/Text"));

			Game.Play("click Canvas/Relive/GoOn", "wait 1");	// unpaid: no relive
			Assert.Contains(Host.Logs, l => l.Contains("支付失败"));
			Assert.True(Game.Active("Canvas/Relive"));
			Assert.Equal(0, GameManager.Instance.playerhp);

			Game.Play("click Canvas/Relive/Exit", "wait 2");
			Assert.True(Game.Active("Canvas/Fail1"));
			Assert.Equal("本次层数：40", Game.Text("Canvas/Fail1/Level"));
			Assert.Equal("历史最高：40", Game.Text("Canvas/Fail1/LevelTotal"));
			Assert.Equal("<color=#49FF60FF>17</color>", Game.Text("Canvas/Fail1/grid/row1/num"));	// 40 floors ties Top2's 17th (40)
			Assert.Equal("闪电侠", Game.Text("Canvas/Fail1/grid/row0/name"));

			Game.Play("click Canvas/Fail1/Exit", "wait 1");
			Assert.True(Game.Active("Canvas/Fail2"));
			Assert.False(Game.Active("Canvas/Fail1"));
			Assert.Equal("本次击杀：0", Game.Text("Canvas/Fail2/Monster"));
			Assert.Equal("累计击杀：0", Game.Text("Canvas/Fail2/MonsterTotal"));
			Assert.Equal("<color=#49FF60FF>21</color>", Game.Text("Canvas/Fail2/grid/row2/num"));	// below all 20 of Top2's kills

			Game.Play("click Canvas/Fail2/Exit", "wait 2");
			Assert.True(Game.Active("Canvas/MainCityUI"));
			Assert.False(GameManager.Instance.isTower && Game.Active("Canvas/PlayScene"));
			Assert.Equal(Game.Save.hpTotal, GameManager.Instance.playerhp);
			Assert.True(Game.Active("Canvas/HeroShow") || Game.Active("Canvas/PetShow"));	// the push offer after a death
		}

		// The relive is offered once a run: paid, it brings HP back and the run goes on; the next death goes straight to Fail1.
		[Fact]
		public void PaidReliveRestoresHpOnceThenTheNextDeathSkipsTheOffer() {
			StartOnFloor40();
			FightUntil(() => Game.Active("Canvas/Relive"));
			GSDK.PaidForTests = true;
			Game.Play("click Canvas/Relive/GoOn", "wait 3");
			Assert.False(Game.Active("Canvas/Relive"));
			Assert.Equal(Game.Save.hpTotal, GameManager.Instance.playerhp);
			Assert.True(Game.Active("Canvas/PlayScene"));
			Assert.False(GameManager.Instance.ispause);

			FightUntil(() => Game.Active("Canvas/Fail1"));
			Assert.False(Game.Active("Canvas/Relive"));
			Assert.Equal("本次层数：40", Game.Text("Canvas/Fail1/Level"));
		}

		// With no hero that his best floor unlocks left to buy, the death brings no hero offer.
		[Fact]
		public void NoHeroOfferWhenEveryUnlockedHeroIsOwned() {
			string save = Game.Start();
			for (int i = 1; i <= 14; i++) {
				PlayerPrefs.SetInt("devildom_pet" + i, 1);	// all pets: the pet offer is out, the hero offer always comes
			}
			for (int i = 1; i <= 6; i++) {
				PlayerPrefs.SetInt("devildom_characterHave" + i, 1);	// floor 40 unlocks heroes 1..6
			}
			PlayerPrefs.Save();
			DieAndGoBackToTheCity(save);
			Assert.False(Game.Active("Canvas/HeroShow"));
			Assert.False(Game.Active("Canvas/PetShow"));

			PlayerPrefs.SetInt("devildom_characterHave6", 0);
			PlayerPrefs.Save();
			DieAndGoBackToTheCity(save);
			Assert.True(Game.Active("Canvas/HeroShow"));
			Assert.Equal("狂战士", Game.Text("Canvas/HeroShow/RoleName"));
		}

		static void DieAndGoBackToTheCity(string save) {
			StartOnFloor40(save);
			FightUntil(() => Game.Active("Canvas/Relive"));
			Game.Play("click Canvas/Relive/Exit", "wait 2", "click Canvas/Fail1/Exit", "wait 1", "click Canvas/Fail2/Exit", "wait 2");
			Assert.True(Game.Active("Canvas/MainCityUI"));
		}
	}
}
