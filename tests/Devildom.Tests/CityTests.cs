using UnityEngine;
using Devildom;
using Xunit;

namespace Devildom.Tests
{
	public class CityTests
	{
		static Vector2 NpcAt(string path) {
			return Host.At(path).GetComponent<Npc>().pos;
		}

		[Fact]
		public void EnterOnTheEntranceOpensTheCityWithPlayerNpcsGuideAndTalk() {
			Game.Start();
			Game.Play("enter");
			Assert.False(Game.Active("Canvas/Entrance"));
			Assert.True(Game.Active("Canvas/MainCityUI"));
			Assert.Equal("进入传送门开始冒险！喵~", Game.Text("MaoMaoTalk"));
			Game.Play("wait 6");
			Assert.Equal("欢迎来到魔界大冒险的世界！赶快<color=#8FA7FCFF>进入传送门开始冒险吧！</color>", Game.Text("Canvas/guideNotice/Des"));
			Game.Play("enter");
			Assert.False(Game.Active("Canvas/guideNotice"));
			Assert.True(Game.Active("GoldTalk"));
			Assert.True(Game.Active("RmbTalk"));

			Assert.Equal(new Vector2(9, 6), Game.Player.position);
			Assert.False(Game.Active("MainCity/Role/Role0"));	// his own role is the player
			Assert.Equal(new Vector2(12, 6), NpcAt("MainCity/Role/Role1"));
			Assert.Equal(new Vector2(17, 3), NpcAt("MainCity/Role/Role7"));
			Assert.Equal(new Vector2(3, 7), NpcAt("MainCity/goldShop"));
			Assert.Equal(new Vector2(9, 10), NpcAt("MainCity/rank"));
			Assert.Equal(new Vector2(3, 4), NpcAt("MainCity/dailyAward"));
			Assert.Equal(new Vector2(20, 2), NpcAt("MainCity/rmbShop0"));
			Assert.Equal(new Vector2(12, 10), NpcAt("MainCity/PetShop0"));
			Assert.False(GameManager.Instance.ispause);
		}

		[Fact]
		public void ArrowsWalkOneCellAndBumpingAnNpcOpensItsScreen() {
			Game.Start();
			Game.EnterCity();
			Game.Play("right");
			Assert.Equal(new Vector2(10, 6), Game.Player.position);
			Game.Play("right", "right");
			Assert.Equal(new Vector2(11, 6), Game.Player.position);	// Role1 stands on (12,6)
			Assert.True(Game.Active("Canvas/CharacterChoose"));
			Assert.Equal("游侠", Game.Text("Canvas/CharacterChoose/RoleName"));
			Game.Play("click Canvas/CharacterChoose/Button", "up");
			Assert.False(Game.Active("Canvas/CharacterChoose"));
			Assert.Equal(new Vector2(11, 7), Game.Player.position);
		}

		[Fact]
		public void WallsBlockTheWay() {
			Game.Start();
			Game.EnterCity();
			Game.Walk("dddd");
			Assert.Equal(new Vector2(9, 2), Game.Player.position);
			Game.Play("down");	// row 1 is the city wall
			Assert.Equal(new Vector2(9, 2), Game.Player.position);
		}

		// Each kind of NPC opens its own screen; the rank NPC also blocks the cells beside it.
		[Theory]
		[InlineData("lllllul", "Canvas/GoldShop", 4, 7)]
		[InlineData("uuuru", "Canvas/topPanel", 10, 9)]
		[InlineData("llllldd" + "l", "Canvas/GiftCodePanel", 4, 4)]
		[InlineData("rrddrrrrrrrrrd", "Canvas/RmbShop", 20, 4)]
		[InlineData("uuurrru", "Canvas/PetShop", 12, 9)]
		public void EachNpcOpensItsScreen(string moves, string screen, int x, int y) {
			Game.Start();
			Game.EnterCity();
			Assert.False(Game.Active(screen));
			Game.Walk(moves);
			Assert.Equal(new Vector2(x, y), Game.Player.position);
			Assert.True(Game.Active(screen));
		}

		[Fact]
		public void ASavedCharacterStartsOnHisOwnSpot() {
			string save = Game.Start();
			PlayerPrefs.SetInt("devildom_characterIndex", 5);
			PlayerPrefs.SetInt("devildom_characterHave5", 1);
			PlayerPrefs.Save();
			Game.Start(1, save);
			Game.EnterCity();
			Assert.Equal(new Vector2(11, 3), Game.Player.position);
			Assert.False(Game.Active("MainCity/Role/Role5"));
			Assert.True(Game.Active("MainCity/Role/Role0"));
			Game.Play("up", "up", "up", "left", "left");
			Assert.Equal(new Vector2(10, 6), Game.Player.position);	// Role0 now blocks (9,6)
		}

		[Fact]
		public void WalkingIntoThePortalEndsGuideStepZero() {
			Game.Start();
			Game.EnterCity();
			Assert.Equal(0, PlayerPrefs.GetInt("devildom_guide"));
			Game.Walk("uuurrrrrru");
			Assert.Equal(1, PlayerPrefs.GetInt("devildom_guide"));
			Assert.True(GameManager.Instance.isTower);
		}

		[Fact]
		public void StepOneSendsToTheGoldShopWhereTheFirstBuyIsFreeAndAdvancesTheGuide() {
			string save = Game.Start();
			PlayerPrefs.SetInt("devildom_guide", 1);
			PlayerPrefs.Save();
			Game.Start(1, save);
			Game.Play("enter", "wait 6");
			Assert.Contains("强化商人", Game.Text("Canvas/guideNotice/Des"));
			Game.Play("enter");
			Game.Walk("lllllul");
			Game.Play("wait 6");
			Assert.Contains("第一次提升是免费的", Game.Text("Canvas/guideNotice/Des"));
			Assert.Equal("免费", Game.Text("Canvas/GoldShop/Shop1/Price/Text"));
			Game.Play("click Canvas/guideNotice/Button", "click Canvas/GoldShop/Shop1/Buy");
			Assert.Equal(2, PlayerPrefs.GetInt("devildom_guide"));
			Assert.Equal(0, Game.Save.gold);
			Assert.Equal(GameManager.Instance.characterConfig.hp[0] + GameManager.Instance.characterConfig.shopAdd[0], Game.Save.hpTotal);
		}

		[Fact]
		public void StepThreeShowsTheLastGuideAndEndsTheGuide() {
			string save = Game.Start();
			PlayerPrefs.SetInt("devildom_guide", 3);
			PlayerPrefs.Save();
			Game.Start(1, save);
			Game.Play("enter", "wait 6");
			Assert.Contains("开始冒险", Game.Text("Canvas/guideNotice/Des"));
			Assert.Equal(4, PlayerPrefs.GetInt("devildom_guide"));
		}
	}
}
