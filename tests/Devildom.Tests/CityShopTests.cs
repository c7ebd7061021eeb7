using System.Linq;
using UnityEngine;
using Xunit;

namespace Devildom.Tests
{
	// Characters, the gold shop, the leaderboard and pets, all in the main city.
	public class CityShopTests
	{
		// A save past the guide with this best floor, gold and diamonds, started and walked into the city.
		static void StartInCity(int level, int gold, int diamonds, int kills = 0) {
			string save = Game.Start();
			PlayerPrefs.SetInt("devildom_guide", 4);
			PlayerPrefs.SetInt("devildom_level", level);
			PlayerPrefs.SetInt("devildom_gold", gold);
			PlayerPrefs.SetInt("devildom_diomend", diamonds);
			PlayerPrefs.SetInt("devildom_kill", kills);
			PlayerPrefs.Save();
			Game.Start(1, save);
			Game.Play("enter", "wait 2");
		}

		[Fact]
		public void WalkingIntoARoleShowsItAndBuyingItMakesThePlayerThatRole() {
			StartInCity(10, 0, 120);
			Game.Walk("rrr");	// Role1 at (12,6)
			Assert.True(Game.Active("Canvas/CharacterChoose"));
			Assert.Equal("游侠", Game.Text("Canvas/CharacterChoose/RoleName"));
			Assert.Equal("生命 330", Game.Text("Canvas/CharacterChoose/Hp"));
			Assert.Equal("攻击 27", Game.Text("Canvas/CharacterChoose/Attack"));
			Assert.Equal("鹰眼", Game.Text("Canvas/CharacterChoose/Skill"));
			Assert.Equal("100", Game.Text("Canvas/CharacterChoose/Price"));
			Assert.Equal("购 买", Game.Text("Canvas/CharacterChoose/Buy"));

			Game.Play("click Canvas/CharacterChoose/Buy", "wait 1");
			Assert.False(Game.Active("Canvas/CharacterChoose"));
			Assert.Equal(20, Game.Save.diomend);
			Assert.Equal(1, PlayerPrefs.GetInt("devildom_characterHave1"));
			Assert.Equal(1, GameManager.Instance.characterIndex);
			Assert.Equal("/ 330", Game.Text("Canvas/PlayData/PlayerHead/HpTotal"));
			Assert.Equal("27", Game.Text("Canvas/PlayData/PlayerHead/Attack"));
			Assert.Equal(new Vector2(12, 6), Game.Player.position);	// on Role1's spot
			Assert.True(Game.Active("MainCity/Role/Role0"));
			Assert.False(Game.Active("MainCity/Role/Role1"));
			Assert.Equal(2, GameManager.Instance.sight);	// 鹰眼
		}

		// The role screen's branches: locked below its floor, too poor (the diamond offer), and using an owned role.
		[Fact]
		public void RoleScreenIsLockedTooPoorOrUses() {
			StartInCity(4, 0, 99);
			Game.Walk("rrr");
			Assert.Equal("通过第5层可购买", Game.Text("Canvas/CharacterChoose/Unlock"));
			Assert.False(Game.Active("Canvas/CharacterChoose/Buy"));
			Assert.False(Game.Active("Canvas/CharacterChoose/Price"));
			Game.Play("click Canvas/CharacterChoose/Button");

			StartInCity(5, 0, 99);
			Game.Walk("rrr");
			Game.Play("click Canvas/CharacterChoose/Buy");
			Assert.True(Game.Active("Canvas/ShopUI"));
			Assert.StartsWith("钻石不足", Game.Text("Canvas/ShopUI/Des"));
			Assert.Equal(0, PlayerPrefs.GetInt("devildom_characterHave1"));
			Assert.Equal(99, Game.Save.diomend);
			Assert.Equal(0, GameManager.Instance.characterIndex);

			PlayerPrefs.SetInt("devildom_characterHave1", 1);
			Game.Play("click Canvas/ShopUI/CloseBtn", "click Canvas/CharacterChoose/Button", "right");
			Assert.Equal("使 用", Game.Text("Canvas/CharacterChoose/Buy"));
			Assert.False(Game.Active("Canvas/CharacterChoose/Price"));
			Game.Play("click Canvas/CharacterChoose/Buy", "wait 1");
			Assert.Equal(1, GameManager.Instance.characterIndex);
			Assert.Equal(99, Game.Save.diomend);	// using costs nothing
			Assert.Equal(330, Game.Save.hpTotal);
		}

		[Fact]
		public void GoldShopSellsHpAttackAndDefenceForGold() {
			StartInCity(10, 4000, 0);
			Game.Walk("lllllul");	// the gold shop at (3,7)
			Assert.True(Game.Active("Canvas/GoldShop"));
			Assert.Equal("永久增加20点生命", Game.Text("Canvas/GoldShop/Shop1/value"));
			Assert.Equal("1000", Game.Text("Canvas/GoldShop/Shop1/Price/Text"));

			Game.Play("click Canvas/GoldShop/Shop1/Buy");
			Assert.Equal(3000, Game.Save.gold);
			Assert.Equal("生命 320", Game.Text("Canvas/GoldShop/Hp"));
			Assert.Equal("/ 320", Game.Text("Canvas/PlayData/PlayerHead/HpTotal"));
			Assert.True(Game.Shows("购买成功！"));

			Game.Play("click Canvas/GoldShop/Shop2/Buy", "click Canvas/GoldShop/Shop3/Buy");
			Assert.Equal(0, Game.Save.gold);
			Assert.Equal("攻击 27", Game.Text("Canvas/GoldShop/Attack"));
			Assert.Equal("防御 9", Game.Text("Canvas/GoldShop/Defense"));
			Assert.Equal("0", Game.Text("Canvas/Money/Gold"));
			Assert.Equal("1500", Game.Text("Canvas/GoldShop/Shop2/Price/Text"));	// the prices stay

			// kept for the next start
			Assert.Equal(20, PlayerPrefs.GetInt("devildom_maxhp"));
			Assert.Equal(2, PlayerPrefs.GetInt("devildom_att"));
			Assert.Equal(1, PlayerPrefs.GetInt("devildom_def"));
		}

		// Short of gold, a buy changes nothing and offers gold for money; unpaid, no gold comes.
		[Fact]
		public void GoldShopWithoutEnoughGoldOffersGoldAndGrantsNothingUnpaid() {
			StartInCity(10, 1499, 0);
			Game.Walk("lllllul");
			Game.Play("click Canvas/GoldShop/Shop3/Buy");
			Assert.True(Game.Active("Canvas/ShopUI"));
			Assert.Equal("金币不足\n是否花费20元购买", Game.Text("Canvas/ShopUI/Des"));
			Assert.True(Game.Active("Canvas/ShopUI/Gold"));
			Assert.Equal(1499, Game.Save.gold);
			Assert.Equal(8, Game.Save.def);

			Game.Play("click Canvas/ShopUI/Button", "wait 1");
			Assert.Contains(Host.Logs, l => l.Contains("支付失败"));
			Assert.Equal(1499, Game.Save.gold);
			Assert.False(Game.Active("Canvas/ShopUI"));
			Assert.True(Game.Active("Canvas/GoldShop"));
		}

		[Fact]
		public void RankNpcShowsTop2FloorsAndKillsWithThePlayersOwnRank() {
			StartInCity(100, 0, 0, 0);
			Game.Walk("uuuu");	// the rank NPC at (9,10)
			Assert.Equal(new Vector2(9, 9), Game.Player.position);
			Assert.True(Game.Active("Canvas/topPanel"));
			Assert.Equal("魔塔之王", Game.Text("Canvas/topPanel/top01/grid/row0/name"));
			Assert.Equal("120", Game.Text("Canvas/topPanel/top01/grid/row0/score"));
			Assert.Equal(PlayerPrefs.GetString("devildomname"), Game.Text("Canvas/topPanel/top01/grid/row4/name"));
			Assert.Equal("100", Game.Text("Canvas/topPanel/top01/grid/row4/score"));	// 100 floors ties the 5th
			Assert.Equal("大魔导师", Game.Text("Canvas/topPanel/top01/grid/row5/name"));
			Assert.True(Host.At("Canvas/topPanel/top01/MyRank/rank4").GetComponent<UnityEngine.UI.Image>().enabled);
			Assert.Equal("屠龙勇士", Game.Text("Canvas/topPanel/top02/grid/row0/name"));
			Assert.Equal("2500", Game.Text("Canvas/topPanel/top02/grid/row0/score"));
			Assert.True(Game.Active("Canvas/topPanel/notInRank02"));	// no kills: not in the kills rank
			Assert.False(Game.Active("Canvas/topPanel/myInfo02"));

			Game.Play("click Canvas/topPanel/quitbtn", "down");
			Assert.False(Game.Active("Canvas/topPanel"));
			Assert.Equal(new Vector2(9, 8), Game.Player.position);
		}

		// The rank search: inside the top ten the own row replaces that place; below it the own line shows the rank; below all "not in rank".
		[Theory]
		[InlineData(30, 19, false)]
		[InlineData(24, 0, true)]
		public void RankBelowTheTopTenOrBelowAll(int floors, int rank, bool notInRank) {
			StartInCity(floors, 0, 0);
			GameManager.Instance.OpenRank();
			Host.Frames(2);
			Assert.Equal(notInRank, Game.Active("Canvas/topPanel/notInRank"));
			Assert.Equal(!notInRank, Game.Active("Canvas/topPanel/myInfo"));
			if (!notInRank) {
				Assert.Equal(rank + "", Game.Text("Canvas/topPanel/myInfo/num"));
				Assert.Equal(floors + "", Game.Text("Canvas/topPanel/myInfo/score"));
				Assert.True(Host.At("Canvas/topPanel/top01/MyRank/rank10").GetComponent<UnityEngine.UI.Image>().enabled);
			}
			Assert.Equal("火焰骑士", Game.Text("Canvas/topPanel/top01/grid/row9/name"));	// the top ten stay as they are
			Assert.Equal(rank == 0 ? 21 : rank, TopPanel.GetInstance().GetMyRank(floors));
		}

		[Fact]
		public void PetMachineDrawsAPetThatTheMyPetsListLetsThePlayerTakeAlong() {
			StartInCity(10, 0, 300);
			Game.Walk("uuurrru");	// PetShop0 at (12,10)
			Assert.True(Game.Active("Canvas/PetShop"));
			Assert.Equal("110", Game.Text("Canvas/PetShop/bg/Price/Text"));

			Game.Play("click Canvas/PetShop/BuyPet", "wait 4.5");
			Assert.Equal(190, Game.Save.diomend);
			int pet = Enumerable.Range(1, 14).Single(i => PlayerPrefs.GetInt("devildom_pet" + i) == 1);
			string name = GameManager.Instance.petConfig.petName[pet - 1];
			Assert.Equal("获得了" + name + " !", Game.Text("Canvas/PetGet/pet/noticeText/text"));

			Game.Play("click Canvas/PetGet/Button", "click Canvas/PetShop/MyPet");
			Assert.True(Game.Active("Canvas/MyPet"));
			var names = Host.Texts().Where(t => t.Key.EndsWith("Pet(Clone)/PetName")).Select(t => t.Value).ToList();
			Assert.Equal(14, names.Count);
			Assert.Equal(name, names[0]);
			Assert.Equal(13, names.Count(n => n == "? ? ?"));
			Assert.Equal("<color=white>点击上阵</color>", Host.Texts().Single(t => t.Key.EndsWith("Pet(Clone)/State")).Value);

			int sightBefore = GameManager.Instance.sight;
			int attBefore = Game.Save.att;
			Game.Play("enter");	// the focused (owned) pet
			Assert.Equal(pet, PlayerPrefs.GetInt("devildom_pet"));
			Assert.Equal(pet, GameManager.Instance.petIndex);
			Assert.Equal("上阵中", Host.Texts().Single(t => t.Key.EndsWith("Pet(Clone)/State")).Value);
			if (pet == 4) {
				Assert.True(Game.Save.att > attBefore);	// 攻击+20%
			}
			if (pet == 10) {
				Assert.Equal(sightBefore + 1, GameManager.Instance.sight);
			}

			Game.Play("click Canvas/MyPet/BackButton", "click Canvas/PetShop/BackButton", "wait 1");
			Assert.True(Game.Active("pet"));
			Assert.Equal(Game.Player.transform.position - new Vector3(48, -8, 0), Host.At("pet").transform.position);	// beside him
			Game.Play("down", "down", "wait 1");
			Vector3 p = Game.Player.transform.position;
			Assert.Equal(new Vector3(p.x, p.y + 48 + 8, 0), Host.At("pet").transform.position);	// followed him, a cell behind
		}

		// Draw outcomes: short of diamonds → the diamond offer; every pet owned → gold instead of a pet.
		[Fact]
		public void PetDrawShortOfDiamondsOffersThemAndWithAllPetsGivesGold() {
			StartInCity(10, 0, 109);
			Game.Walk("uuurrru");
			Game.Play("click Canvas/PetShop/BuyPet");
			Assert.True(Game.Active("Canvas/ShopUI"));
			Assert.StartsWith("钻石不足", Game.Text("Canvas/ShopUI/Des"));
			Assert.Equal(109, Game.Save.diomend);
			Assert.Equal(0, Enumerable.Range(1, 14).Count(i => PlayerPrefs.GetInt("devildom_pet" + i) == 1));

			for (int i = 1; i <= 14; i++) {
				PlayerPrefs.SetInt("devildom_pet" + i, 1);
			}
			Game.Save.SetDiomend(110);
			Game.Play("click Canvas/ShopUI/CloseBtn", "click Canvas/PetShop/BuyPet", "wait 4.5");
			Assert.Equal(0, Game.Save.diomend);
			Assert.False(Game.Active("Canvas/PetGet/pet"));
			Assert.True(Game.Active("Canvas/PetGet/gold"));
			Assert.InRange(Game.Save.gold, DataConst.Get_Gold_Min, DataConst.Get_Gold_Max);
			Assert.Equal("获得了" + Game.Save.gold + "金币 !", Game.Text("Canvas/PetGet/gold/noticeText/text"));
		}
	}
}
