using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Devildom.Tests
{
	public class ControlTests
	{
		static string Focus() {
			TVBtn b = UIControl.NowShowControlUITV != null ? UIControl.NowShowControlUITV.nowBtn : null;
			return b != null ? Host.PathOf(b.transform) : null;
		}

		// The pause button in the tower, go on, give up → Fail1 → Fail2 → city; exit notice: cancel, then quit.
		[Fact]
		public void PauseGoOnGiveUpAndExitNoticeQuit() {
			Game.Start();
			Game.EnterCity();
			Game.WalkToTower(1);
			Assert.True(Game.Active("Canvas/PlayScene"));
			Assert.Equal("第 1 层", Game.Text("Canvas/Level"));

			Game.Play("click Canvas/PlayScene/Exit");
			Assert.True(Game.Active("Canvas/Pause"));
			Assert.Equal(0f, Time.timeScale);
			Vector3 at = Game.Player.transform.position;
			Game.Play("left");	// paused: the player stays
			Assert.Equal(at, Game.Player.transform.position);
			Game.Play("click Canvas/Pause/GoOn");
			Assert.False(Game.Active("Canvas/Pause"));
			Assert.True(Time.timeScale > 0);
			Assert.False(GameManager.Instance.ispause);

			Game.Play("click Canvas/PlayScene/Exit", "click Canvas/Pause/Exit", "wait 1");
			Assert.True(Game.Active("Canvas/Fail1"));
			Assert.Equal("历史最高：0", Game.Text("Canvas/Fail1/LevelTotal"));
			Game.Play("click Canvas/Fail1/Exit", "wait 1");
			Assert.True(Game.Active("Canvas/Fail2"));
			Assert.Equal("本次击杀：0", Game.Text("Canvas/Fail2/Monster"));
			Game.Play("click Canvas/Fail2/Exit", "wait 1");
			Assert.True(Game.Active("Canvas/MainCityUI"));
			Assert.False(Game.Active("Canvas/PlayScene"));

			Game.Play("click Canvas/MainCityUI/Exit");
			Assert.True(Game.Active("Canvas/ExitNotice"));
			Game.Play("click Canvas/ExitNotice/Exit");	// changed his mind
			Assert.False(Game.Active("Canvas/ExitNotice"));
			Assert.False(Host.QuitRequested);
			Game.Play("click Canvas/MainCityUI/Exit", "click Canvas/ExitNotice/Button");
			Assert.True(Host.QuitRequested);
		}

		// Arrows move the focus, Enter clicks it: name panel, entrance, pet shop, my pets (and back by keys), gold shop.
		[Fact]
		public void RemoteKeysMoveFocusAndClickOnTheScreens() {
			Game.Start(named: false);
			Assert.Equal("Canvas/namePanel/Button", Focus());
			string name = Game.Text("Canvas/namePanel/Input");
			Game.Play("up", "right");
			Assert.Equal("Canvas/namePanel/randButton", Focus());
			Game.Play("enter");
			Assert.NotEqual(name, Game.Text("Canvas/namePanel/Input"));
			name = Game.Text("Canvas/namePanel/Input");
			Game.Play("down", "enter");
			Assert.Equal(name, PlayerPrefs.GetString("devildomname"));
			Assert.Equal("Canvas/Entrance/Button", Focus());
			Game.EnterCity();
			Assert.Equal("Canvas/MainCityUI/Exit", Focus());

			Game.Play("up", "up", "up", "right", "right", "right", "up");
			Assert.Equal("Canvas/PetShop/BuyPet", Focus());
			Game.Play("down", "enter");
			Assert.True(Game.Active("Canvas/MyPet"));
			Assert.StartsWith("Canvas/MyPet/PetContent/Content/", Focus());
			Game.Play("right", "down");
			Assert.Equal("Canvas/MyPet/BackButton", Focus());
			Game.Play("enter");
			Assert.False(Game.Active("Canvas/MyPet"));
			Assert.Equal("Canvas/PetShop/MyPet", Focus());
			Game.Play("down", "enter");
			Assert.False(Game.Active("Canvas/PetShop"));
			Assert.Equal("Canvas/MainCityUI/Exit", Focus());

			Game.Play("left", "left", "left", "down", "down", "down", "left", "left", "left", "left", "left", "up", "left");
			Assert.True(Game.Active("Canvas/GoldShop"));
			Game.Play("right", "right", "right");
			Assert.Equal("Canvas/GoldShop/ExitShop", Focus());
		}

		// A panel of plain buttons on top of the screen; each click counts into clicks[i].
		static TVBtn[] Panel(int n, out ControlUITV ui, int[] clicks) {
			GameObject p = new GameObject("TestPanel");
			ui = p.AddComponent<ControlUITV>();
			TVBtn[] b = new TVBtn[n];
			for (int i = 0; i < n; i++) {
				GameObject g = new GameObject("B" + i);
				g.transform.SetParent(p.transform);
				b[i] = g.AddComponent<TVBtn>();
				int k = i;
				g.AddComponent<Button>().onClick.AddListener(() => clicks[k]++);
			}
			ui.buttons = b;
			return b;
		}

		static string Name(ControlUITV ui) {
			return ui.nowBtn != null ? ui.nowBtn.name : null;
		}

		static void Key(KeyCode k) {
			Host.Press(k);
			Host.Frames(2);
		}

		// Order list: Appoint* first (unless that one cannot be chosen), non-choosable and hidden buttons skipped, canEndToEnd wraps.
		[Fact]
		public void ListFocusFollowsAppointSkipsUnchoosableAndWrapsOnlyEndToEnd() {
			Game.Start();
			ControlUITV ui;
			int[] clicks = new int[4];
			TVBtn[] b = Panel(4, out ui, clicks);
			b[0].AppointRightBtn = 2;
			b[2].AppointRightBtn = 1;
			b[1].canchoose = false;
			UIControl.GetInstance().addUI(ui.gameObject);
			Assert.Equal("B0", Name(ui));
			Key(KeyCode.RightArrow);
			Assert.Equal("B2", Name(ui));	// appointed
			Key(KeyCode.RightArrow);
			Assert.Equal("B3", Name(ui));	// appointed B1 cannot be chosen: next in order
			Key(KeyCode.DownArrow);
			Assert.Equal("B3", Name(ui));	// the end, no wrap
			b[3].canEndToEnd = true;
			b[0].gameObject.SetActive(false);
			Key(KeyCode.DownArrow);
			Assert.Equal("B2", Name(ui));	// wraps past hidden B0 and unchoosable B1
			Key(KeyCode.UpArrow);
			Assert.Equal("B2", Name(ui));	// nothing choosable before B2, and B2 itself does not wrap
			Assert.Equal(new[] { 0, 0, 0, 0 }, clicks);
		}

		// Grid: the nearest button that way, in the same row first; canEndToEnd jumps to the far end of the row.
		[Fact]
		public void GridFocusPrefersSameRowAndWrapsInTheRow() {
			Game.Start();
			ControlUITV ui;
			TVBtn[] b = Panel(5, out ui, new int[5]);
			b[0].SetBtnIndex(0, 0, 0);
			b[1].SetBtnIndex(2, 0, 1);
			b[2].SetBtnIndex(1, 1, 2);
			b[3].SetBtnIndex(3, 1, 3);
			b[4].SetBtnIndex(1, 2, 4);
			UIControl.GetInstance().addUI(ui.gameObject);
			Key(KeyCode.RightArrow);
			Assert.Equal("B1", Name(ui));	// same row, though B2 is nearer in x
			Key(KeyCode.DownArrow);
			Assert.Equal("B2", Name(ui));	// row below: B2 and B3 both one column off, B2 first
			Key(KeyCode.DownArrow);
			Assert.Equal("B4", Name(ui));
			Key(KeyCode.RightArrow);
			Assert.Equal("B3", Name(ui));	// nothing right in B4's row: the nearest row that has one (B3 before B1)
			Key(KeyCode.RightArrow);
			Assert.Equal("B3", Name(ui));	// nothing further right: stays
			b[3].canEndToEnd = true;
			Key(KeyCode.RightArrow);
			Assert.Equal("B2", Name(ui));	// far end of row 1
		}

		// Enter clicks the focused button of the panel on top only, and one key acts on one panel only.
		[Fact]
		public void ConfirmClicksOnlyTheShownPanelOnce() {
			Game.Start();
			ControlUITV under, top;
			int[] underClicks = new int[2];
			int[] topClicks = new int[2];
			Panel(2, out under, underClicks);
			TVBtn[] t = Panel(2, out top, topClicks);
			UIControl.GetInstance().addUI(under.gameObject);
			UIControl.GetInstance().addUI(top.gameObject);
			Key(KeyCode.Return);
			Assert.Equal(new[] { 1, 0 }, topClicks);
			Assert.Equal(new[] { 0, 0 }, underClicks);
			UIControl.CanResponseKeyControlUITV = false;
			Key(KeyCode.Return);
			Assert.Equal(new[] { 1, 0 }, topClicks);
			UIControl.CanResponseKeyControlUITV = true;
			UIControl.GetInstance().closeUI(top.gameObject);
			Key(KeyCode.Return);
			Assert.Equal(new[] { 1, 0 }, underClicks);
			UIControl.GetInstance().closeUI(under.gameObject);

			// city: Enter on the exit button opens the exit notice; that same key does not also click the notice
			Game.EnterCity();
			Game.Play("enter");
			Assert.True(Game.Active("Canvas/ExitNotice"));
			Assert.Equal("Canvas/ExitNotice/Exit", Focus());
			Game.Play("enter");	// cancel: closes, and the city's exit button under it does not reopen it
			Assert.False(Game.Active("Canvas/ExitNotice"));
			Assert.False(Host.QuitRequested);
			Game.Play("enter", "right", "enter");
			Assert.True(Host.QuitRequested);
		}

		// MyPet's table is rebuilt on every opening; its own BackButton stays below it, choosable again after the pet guide locked it.
		[Fact]
		public void RebuiltPetTableKeepsTheBackButtonReachable() {
			Game.Start();
			Game.EnterCity();
			Game.Play("up", "up", "up", "right", "right", "right", "up", "down", "enter");
			ControlUITV ui = UIControl.NowShowControlUITV;
			Assert.Equal(15, ui.buttons.Length);
			TVBtn back = ui.buttons[14];
			Assert.Equal("BackButton", back.name);
			Assert.Equal(1, back.IndexY);
			back.canchoose = false;	// as the pet guide leaves it
			Game.Play("click Canvas/MyPet/BackButton", "click Canvas/PetShop/MyPet");
			Assert.Equal(15, ui.buttons.Length);
			Assert.Same(back, ui.buttons[14]);
			Game.Play("right", "right", "down");
			Assert.Equal("Canvas/MyPet/BackButton", Focus());
			Game.Play("up");
			Assert.Equal(0, ui.nowBtn.IndexX);
		}
	}
}
