using System.IO;
using System.Linq;
using UnityEngine;
using GSDKUnityLib;
using Xunit;

namespace Devildom.Tests
{
	// The RMB shop and paid offers, the order check and god mode: every payment goes through the billing stand-in.
	public class PayTests
	{
		// From the city start (9,6) into the RMB shop NPC at (20,2).
		static readonly string[] ToRmbShop = {
			"down", "down", "down", "down",
			"right", "right", "right", "right", "right", "right", "right", "right", "right", "right", "right"
		};

		static bool Logged(string fragment) {
			return Host.Logs.Any(l => l.Contains(fragment));
		}

		static string OrdersSaved() {
			return PlayerPrefs.GetString("check_order_json");
		}

		[Fact]
		public void RmbShopGrantsDiamondsOnlyWhenPaid() {
			Game.Start();
			Game.EnterCity();
			Game.Play(ToRmbShop);
			Assert.True(Game.Active("Canvas/RmbShop"));
			Assert.Equal("5元", Game.Text("Canvas/RmbShop/Shop0/Button/Text"));
			Assert.False(Game.Active("Canvas/RmbShop/BuDanbtn"));	// no order check on this channel

			Game.Play("enter");
			Assert.Equal("是否花费5元购买", Game.Text("Canvas/ShopUI/Des"));
			Game.Play("enter", "wait 1");
			Assert.True(Logged("支付失败"));
			Assert.Equal(0, Game.Save.diomend);
			Assert.False(Game.Active("Canvas/notice"));

			GSDK.PaidForTests = true;
			Game.Play("enter", "enter", "wait 1");
			Assert.Equal(DataConst.Amount_Diomand_Small, Game.Save.diomend);
			Assert.Equal("100", Game.Text("Canvas/Money/Diomend"));
			Assert.Equal("X100", Game.Text("Canvas/notice/Amount"));
		}

		[Fact]
		public void OrderCheckKeepsTheUnpaidOrderAndDeliversItOnceChecked() {
			Game.Start(channel: "miTV");
			Game.EnterCity();
			Game.Play(ToRmbShop);
			Assert.True(Game.Active("Canvas/RmbShop/BuDanbtn"));
			Game.Play("right", "enter", "enter", "wait 1");	// Shop1: 230 diamonds, unpaid
			Assert.Equal(0, Game.Save.diomend);
			Assert.Contains("\"propid\":\"002\",\"count\":0", OrdersSaved());

			GSDK.PaidForTests = true;	// the channel now finds the order paid
			Game.Play("click Canvas/RmbShop/BuDanbtn", "wait 1");
			Assert.Equal(DataConst.Amount_Diomand_Middle, Game.Save.diomend);
			Assert.Equal("X230", Game.Text("Canvas/notice/Amount"));
			Assert.Equal("[]", OrdersSaved());
		}

		[Fact]
		public void FailedOrderChecksCountUpAndDropTheOrderAfterThree() {
			string save = Game.Start();
			PlayerPrefs.SetString("check_order_json", "[{\"orderid\":\"o-1\",\"propid\":\"004\",\"count\":1},{\"orderid\":\"o-2\",\"propid\":\"001\",\"count\":0}]");
			PlayerPrefs.Save();
			Game.Start(1, save, channel: "miTV");

			CheckOrderClass.GetInstance().Budan();
			Host.Frames(5);
			Assert.Equal("[{\"orderid\":\"o-1\",\"propid\":\"004\",\"count\":2},{\"orderid\":\"o-2\",\"propid\":\"001\",\"count\":1}]", OrdersSaved());
			CheckOrderClass.GetInstance().Budan();
			Host.Frames(5);
			Assert.Equal("[{\"orderid\":\"o-2\",\"propid\":\"001\",\"count\":2}]", OrdersSaved());
			Assert.Equal(0, Game.Save.gold);
			Assert.Equal(0, Game.Save.diomend);
		}

		[Fact]
		public void NoOrderIsKeptOnAChannelWithoutOrderCheck() {
			Game.Start();
			Game.EnterCity();
			Game.Play(ToRmbShop);
			Game.Play("enter", "enter", "wait 1");
			Assert.True(Logged("支付失败"));
			Assert.Equal("", OrdersSaved());
		}

		[Fact]
		public void GodModeIsBoughtOnFloorFiveAndMakesThePlayerBigger() {
			Game.StartPastGuide(4, superGuideSeen: true);
			Game.Play("enter", "wait 6");
			Game.WalkToTower(4);
			Assert.Equal("第 5 层", Game.Text("Canvas/Level"));
			Game.Play("enter");
			Assert.Equal("是否花费2元使用天神下凡？", Game.Text("Canvas/SuperMan/Text"));
			Game.Play("enter", "wait 1");
			Assert.True(Logged("支付失败"));
			Assert.False(GameManager.Instance.isSuper);

			GSDK.PaidForTests = true;
			Game.Play("enter", "wait 2");
			Assert.True(GameManager.Instance.isSuper);
			Assert.False(Game.Active("Canvas/SuperMan"));
			Assert.Equal(1.4f, Mathf.Abs(Game.Player.transform.localScale.x), 3);
		}

		[Fact]
		public void GodModeEndsAfterTwoFloorsWithTheDurationGuide() {
			Game.StartPastGuide(4, superGuideSeen: true);
			Game.Play("enter", "wait 6");
			Game.WalkToTower(4);
			GSDK.PaidForTests = true;
			Game.Play("enter", "enter", "wait 2");
			Assert.True(GameManager.Instance.isSuper);

			GameManager.Instance.Win();	// the floor portal: floor 6
			Host.Run(4);
			Assert.True(GameManager.Instance.isSuper);
			GameManager.Instance.Win();	// floor 7
			Host.Run(4);
			Assert.False(GameManager.Instance.isSuper);
			Assert.Contains("只能持续2层", Game.Text("Canvas/guideNotice/Des"));
		}

		[Fact]
		public void FirstVisitToFloorFiveGuidesToAFreeGodMode() {
			string save = Game.Start();
			PlayerPrefs.SetInt("devildom_level_use", 4);
			PlayerPrefs.SetInt("devildom_guide", 4);
			PlayerPrefs.Save();
			Game.Start(1, save);
			Game.Play("enter", "wait 6");
			Game.WalkToTower(4);
			Assert.Contains("天神下凡", Game.Text("Canvas/guideNotice/Des"));
			Game.Play("enter", "wait 1", "enter", "wait 2");
			Assert.True(GameManager.Instance.isSuper);
			Assert.False(Logged("[GSDK stand-in] pay"));
			Assert.Equal(1, PlayerPrefs.GetInt("devildom_super_guide"));
		}
	}
}
