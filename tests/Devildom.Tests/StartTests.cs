using UnityEngine;
using UnityEngine.UI;
using Devildom;
using Xunit;

namespace Devildom.Tests
{
	public class StartTests
	{
		// The name table of devildomdata.db (Name01 + Name02).
		static readonly string[] Name01 = { "勇敢的", "快乐的", "沉默的", "疯狂的", "可爱的", "机智的", "冷酷的", "迷路的", "无敌的", "害羞的", "贪吃的", "暴躁的", "优雅的", "神秘的", "懒惰的", "幸运的", "孤独的", "热血的", "温柔的", "倔强的" };
		static readonly string[] Name02 = { "骑士", "法师", "猎人", "小猫", "剑客", "少年", "勇者", "旅人", "刺客", "牧师", "小熊", "武士", "浪人", "公主", "巨人", "精灵", "矮人", "兔子", "船长", "书生" };

		static string Head(string path) {
			return Host.At(path).GetComponent<Text>().text;
		}

		static bool IsTableName(string name) {
			foreach (string a in Name01) {
				foreach (string b in Name02) {
					if (name == a + b) {
						return true;
					}
				}
			}
			return false;
		}

		[Fact]
		public void FirstRunStartsAtLevelOneWithCharacterZeroAndKeepsProgress() {
			string save = Game.Start();
			Assert.True(Game.Active("Canvas/Entrance"));
			CharacterConfig c = GameManager.Instance.characterConfig;
			Game.EnterCity();
			Assert.Equal("1", Game.Text("Canvas/PlayData/PlayerHead/Level"));
			Assert.Equal("/ " + c.hp[0], Game.Text("Canvas/PlayData/PlayerHead/HpTotal"));
			Assert.Equal(c.attack[0] + "", Game.Text("Canvas/PlayData/PlayerHead/Attack"));
			Assert.Equal(c.defense[0] + "", Game.Text("Canvas/PlayData/PlayerHead/Defense"));
			Assert.Equal("0", Game.Text("Canvas/Money/Gold"));
			Assert.Equal("0", Game.Text("Canvas/Money/Diomend"));
			string name = Game.Text("Canvas/PlayData/PlayerHead/PlayerName");

			Game.Save.SetGold(1234);
			Game.Save.SetDiomend(56);
			Game.Save.SetExp(7);

			Game.Start(2, save);
			Assert.False(Game.Active("Canvas/namePanel"));
			Assert.True(Game.Active("Canvas/Entrance/Button"));
			Game.EnterCity();
			Assert.Equal("1234", Game.Text("Canvas/Money/Gold"));
			Assert.Equal("56", Game.Text("Canvas/Money/Diomend"));
			Assert.Equal("7", Game.Text("Canvas/PlayData/PlayerHead/ExpCurrent"));
			Assert.Equal(name, Game.Text("Canvas/PlayData/PlayerHead/PlayerName"));
		}

		[Fact]
		public void NicknamePanelOffersARandomNameRerollsAndSavesIt() {
			Game.Start(named: false);
			Assert.True(Game.Active("Canvas/namePanel"));
			Assert.False(Game.Active("Canvas/Entrance/Button"));
			InputField input = Host.At("Canvas/namePanel/Input").GetComponent<InputField>();
			string first = input.text;
			Assert.True(IsTableName(first), first);

			Game.Play("click Canvas/namePanel/randButton");
			Assert.True(IsTableName(input.text), input.text);
			Assert.NotEqual(first, input.text);

			Game.Play("type Canvas/namePanel/Input 小明", "click Canvas/namePanel/Button");
			Assert.False(Game.Active("Canvas/namePanel"));
			Assert.True(Game.Active("Canvas/Entrance/Button"));
			Assert.Equal("小明", PlayerPrefs.GetString("devildomname"));
			Assert.Equal("小明", Head("Canvas/PlayData/PlayerHead/PlayerName"));
			Assert.Equal("小明", Head("Canvas/Battle/PlayerHead/PlayerName"));
		}

		[Fact]
		public void AnEmptyNameIsRefused() {
			Game.Start(named: false);
			Game.Play("type Canvas/namePanel/Input ", "click Canvas/namePanel/Button");
			Assert.True(Game.Shows("昵称不能为空!"));
			Assert.True(Game.Active("Canvas/namePanel"));
			Assert.Equal("", PlayerPrefs.GetString("devildomname"));
		}

		[Fact]
		public void ANameHoldingAWrongNameEntryIsRefused() {
			Game.Start(named: false);
			Game.Play("type Canvas/namePanel/Input 我是GM哦", "click Canvas/namePanel/Button");
			Assert.True(Game.Shows("包含非法字符!"));
			Assert.True(Game.Active("Canvas/namePanel"));
			Assert.Equal("", PlayerPrefs.GetString("devildomname"));
		}

		// A later start rebuilds the stats from the saved character, level and shop bonuses.
		[Fact]
		public void ASavedCharacterLevelAndBonusesComeBackOnTheHeads() {
			string save = Game.Start();
			PlayerPrefs.SetInt("devildom_characterIndex", 1);
			PlayerPrefs.SetInt("devildom_characterHave1", 1);
			PlayerPrefs.SetInt("devildom_lv", 3);
			PlayerPrefs.SetInt("devildom_maxhp", 40);
			PlayerPrefs.SetInt("devildom_att", 4);
			PlayerPrefs.SetInt("devildom_def", 2);
			PlayerPrefs.Save();

			Game.Start(1, save);
			CharacterConfig c = GameManager.Instance.characterConfig;
			Assert.Equal(1, GameManager.Instance.characterIndex);
			Assert.Equal(3, Game.Save.lv);
			Assert.Equal("/ " + (c.hp[1] + 2 * c.hpPotential[1] + 40), Head("Canvas/PlayData/PlayerHead/HpTotal"));
			Assert.Equal((c.attack[1] + 2 * c.attackPotential[1] + 4) + "", Head("Canvas/PlayData/PlayerHead/Attack"));
			Assert.Equal((c.defense[1] + 2 * c.defensePotential[1] + 2) + "", Head("Canvas/PlayData/PlayerHead/Defense"));
			Assert.Equal("3", Head("Canvas/Battle/PlayerHead/Level"));
		}
	}
}
